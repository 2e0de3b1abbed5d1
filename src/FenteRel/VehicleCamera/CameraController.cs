/*
 * Keeps a list of camera mode assets and runs the current one in LateUpdate on the target. SetMode
 * pairs each OnEnableMode with an OnDisableMode and resets the mode on entry. It also records the
 * chosen index while the controller is inactive, and OnEnable then resumes that mode.
 * SetTargetConfig passes the car's camera points to every mode and restarts the active one.
 */
using UnityEngine;

namespace FenteRel.VehicleCamera
{
    // The car camera: runs one of its camera modes on the target each frame.
    public class CameraController : MonoBehaviour
    {
        public Transform target;
        public Camera attachedCamera;
        public VehicleCameraMode[] cameraModes;
        public int startMode;

        public Transform ViewTarget { get; set; }

        /// <summary>
        /// -1 means no mode chosen yet; OnEnable then falls back to startMode.
        /// </summary>
        private int m_CurrentMode = -1;
        /// <summary>
        /// True only between a mode's OnEnableMode and its OnDisableMode, so DisableMode never
        /// disables twice.
        /// </summary>
        private bool m_ModeEnabled;

        public string CurrentCameraName { get { return m_CurrentMode < 0 ? "" : cameraModes[m_CurrentMode].name; } }

        void Awake()
        {
            // Every mode is initialized once, including modes never used.
            for (int i = 0; i < cameraModes.Length; i++)
            {
                cameraModes[i].Initialize(transform);
            }
        }

        void OnEnable()
        {
            // Restarts the current mode, or the start mode on first enable, with a forced reset.
            SetMode(m_CurrentMode < 0 ? startMode : m_CurrentMode, true);
        }

        void OnDisable()
        {
            DisableMode();
        }

        void LateUpdate()
        {
            if (m_CurrentMode >= 0)
            {
                // Runs in LateUpdate, after the target has moved in Update.
                cameraModes[m_CurrentMode].UpdateMode(transform, target);
            }
        }

        public void SetTargetConfig(CameraTargetSetup targetConfig)
        {
            // A null setup leaves the modes' existing configs in place.
            if (targetConfig == null)
            {
                return;
            }
            for (int i = 0; i < cameraModes.Length; i++)
            {
                cameraModes[i].SetTargetConfig(targetConfig);
            }
            // The enabled mode takes up its new view point at once.
            if (enabled && gameObject.activeInHierarchy && m_CurrentMode >= 0)
            {
                SetMode(m_CurrentMode, true);
            }
        }

        public void EnableCameraMode(string modeName)
        {
            for (int i = 0; i < cameraModes.Length; i++)
            {
                // Modes are matched by asset name and the first match wins; an unknown name
                // changes nothing.
                if (cameraModes[i].name == modeName)
                {
                    SetMode(i, false);
                    return;
                }
            }
        }

        public void NextCameraMode()
        {
            if (cameraModes.Length > 0)
            {
                // Wraps around: with 3 modes, mode 2 goes to 0, and -1 (none) also goes to 0.
                SetMode((m_CurrentMode + 1) % cameraModes.Length, false);
            }
        }

        void SetMode(int index, bool restart)
        {
            // Out-of-range indexes are ignored, and so is re-selecting the current mode unless
            // restart is set.
            if (index < 0 || index >= cameraModes.Length || (index == m_CurrentMode && !restart))
            {
                return;
            }
            // Runs before the index changes, because DisableMode disables the mode at
            // m_CurrentMode.
            DisableMode();
            m_CurrentMode = index;
            // While inactive only the index is kept; OnEnable enables it later.
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            m_ModeEnabled = true;
            // Enable comes before reset, so the mode is set up before it snaps to the target.
            cameraModes[index].OnEnableMode(transform);
            cameraModes[index].ResetMode(transform, target);
        }

        void DisableMode()
        {
            if (m_ModeEnabled)
            {
                m_ModeEnabled = false;
                cameraModes[m_CurrentMode].OnDisableMode(transform);
            }
        }
    }
}
