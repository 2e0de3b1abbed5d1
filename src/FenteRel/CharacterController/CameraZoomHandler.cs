/*
 * Drives a camera zoom state from the zoom input button, either as press-to-toggle or as
 * hold-to-zoom depending on toggleZoom. OnEnable starts Init, a coroutine that waits frame by
 * frame until the CameraController on the same object has a Character, then takes that character's
 * PlayerInput and looks up the named camera state. Update does nothing while that state is unset,
 * so ProcessZoom never reads input before Init has finished. m_lastZoom records whether zoom is
 * believed active and chooses between ZoomIn and ZoomOut.
 */
using System.Collections;
using System.Collections.Generic;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.UI;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Abilities.Items;

namespace FenteRel.CharacterController
{
    public class CameraZoomHandler : MonoBehaviour
    {
        [Tooltip("The camera zoom toggle state. Set to null if the camera should not be able to zoom")]
        [SerializeField] protected string m_ZoomStateName = "ZoomToggle";

        /// <summary>
        /// When true each press flips the zoom; when false the zoom follows the button and ends on
        /// release.
        /// </summary>
        public bool toggleZoom;

        private CameraController m_cameraController;
        private PlayerInput m_input;

        private CameraState m_ZoomState;
        private bool m_lastZoom;
        /// <summary>
        /// Remembers that the button is already down in toggle mode, so holding it toggles once
        /// instead of every frame until it is released.
        /// </summary>
        private bool m_zoomInputTrigger;

        private void OnEnable()
        {
            m_cameraController = GetComponent<CameraController>();
            if (m_cameraController.Character == null || m_input == null)
            {
                StartCoroutine(Init());
            }
        }

        IEnumerator Init()
        {
            while (m_cameraController.Character == null)
            {
                yield return 0;
            }

            m_input = m_cameraController.Character.GetComponent<PlayerInput>();
         
            if (!string.IsNullOrEmpty(m_ZoomStateName))
            {
                m_ZoomState = m_cameraController.StateWithName(m_ZoomStateName);
                m_lastZoom = false;
            }
        }
        private void Update()
        {
            if (m_ZoomState == null)
            {
                return;
            }

            ProcessZoom();
        }

        private void ProcessZoom()
        {
            var aiming = m_input.GetButton(
                Constants.ZoomInputName );

            if (toggleZoom)
            {

                if (aiming)
                {
                    if (!m_zoomInputTrigger)
                    {
                        m_zoomInputTrigger = true;

                        ToggleZoom();
                        m_lastZoom = !m_lastZoom;
                    }
                }
                else
                {
                    if (m_zoomInputTrigger)
                    {
                        m_zoomInputTrigger = false;
                    }
                }       
            }
            else
            {
                // Hold mode: pressing while m_lastZoom is false calls ToggleZoom, which zooms in,
                // then sets m_lastZoom true; releasing makes the two differ again and zooms out.
                if (aiming != m_lastZoom)
                {
                    ToggleZoom();
                    m_lastZoom = aiming;
                }
            }
        }






        public void ToggleZoom()
        {
            if (m_lastZoom == false)
            {
                ZoomIn();
            }
            else
            {
                ZoomOut();
            }
        }

        public void ZoomIn()
        {
            Debug.Log("Zoom In");
            m_cameraController.ChangeState(m_ZoomState, true);
        }


        public void ZoomOut()
        {
            Debug.Log("Zoom Out");
            m_cameraController.ChangeState(m_ZoomState, false);
        }
    }
}
