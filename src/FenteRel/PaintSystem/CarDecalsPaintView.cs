/*
 * Provides the editing controls shown while a chosen decal is being positioned on the car: scale
 * mode toggles, a colour picker, mirror and flip. The panel forwards each action to CarDecalsView,
 * which passes it on to CarPaintManager. OnPaintDecal commits the decal as a layer and returns to
 * the layer list. The scale and colour panels are tracked by two flags that flip on every button
 * press.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.PaintSystem
{
    public partial class CarDecalsPaintView : MonoBehaviour
    {
        public UIMotionTransitionTween scaleTween;
        public ColorSettingsView colorSettingsView;
        public Toggle uniformScaleToggle;
        public Toggle horizontalScaleToggle;
        public Toggle verticalScaleToggle;
        [SerializeField] private GameObject mirrorButton;

        private bool m_ScaleOn;
        private bool m_ColorOn;

        private CarDecalsView m_CarDecalsView;

        /// <summary>
        /// Caches CarDecalsView when the object first starts; OnPaintDecal, OnMirror and OnFlip use
        /// this cached reference, so they depend on Start having already run.
        /// </summary>
        public void Start()
        {
            m_CarDecalsView = UIManager.Instance.carDecalsView;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            ResetToggle();
            colorSettingsView.SetCustomColor(Color.white);
            // The mirror button is available only when the paint camera is in the Front or Right
            // mode.
            mirrorButton.SetActive(CarPaintManager.Instance.PaintCameraModeRaw == PaintCameraMode.Front  || CarPaintManager.Instance.PaintCameraModeRaw == PaintCameraMode.Right);
		}

		/// <summary>
		/// Hiding also returns the scale mode to Uniform through OnUniformScale, so the next decal
		/// does not inherit a horizontal or vertical scale mode.
		/// </summary>
		public void Hide()
        {
            gameObject.SetActive(false);
            if (m_ScaleOn)
            {
                scaleTween.AnimatePanelOut();
            }
            m_ScaleOn = false;
            OnUniformScale();
        }

        void ResetToggle()
        {
            uniformScaleToggle.isOn = true;
        }

        /// <summary>
        /// The order is required: the decal layer is written from the brush cursor before this
        /// panel hides and resets the scale mode, and only then is the layer list shown.
        /// </summary>
        public void OnPaintDecal()
        {
            m_CarDecalsView.SetDecalLayer();
            Hide();
            m_CarDecalsView.ShowView<CarDecalsLayerView>();
        }

        public void OnMirror()
        {
            m_CarDecalsView.MirrorDecal();
        }

        public void OnFlip()
        {
            m_CarDecalsView.FlipDecal();
        }

        public void OnDelete()
        {
        }

        public void OnFreeLook()
        {
        }

        /// <summary>
        /// Opening the scale panel closes the colour picker first, so the two panels do not
        /// overlap; a second press animates the scale panel out.
        /// </summary>
        public void OnScaleButton()
        {
            if (!m_ScaleOn)
            {
                colorSettingsView.HideView();
                scaleTween.AnimatePanelIn();
            }
            else
            {
                scaleTween.AnimatePanelOut();
            }
            m_ScaleOn = !m_ScaleOn;
        }

        public void OnColorButton()
        {
            if (!m_ColorOn)
            {
                scaleTween.AnimatePanelOut();
                colorSettingsView.ShowView(ColorPickerType.Decal);
            }
            else
            {
                colorSettingsView.HideView();
            }
            m_ColorOn = !m_ColorOn;
        }

        public void OnUniformScale()
        {
            UIManager.Instance.carDecalsView.SetScaleMode(ScaleMode.Uniform);
        }

        public void OnHorizontalScale()
        {
            UIManager.Instance.carDecalsView.SetScaleMode(ScaleMode.Horizontal);
        }

        public void OnVerticalScale()
        {
            UIManager.Instance.carDecalsView.SetScaleMode(ScaleMode.Vertical);
        }
    }
}
