/*
 * Parent wheel menu that switches between four sub-panels: rim list, suspension, tyre settings and
 * tyre list. It tracks the current one to colour four buttons, place the showcase camera and show
 * or hide the colour picker. ShowPanel activates itself and its tweens, fades in, and switches
 * three sub-panels off outright before selecting RIMS. Each selection handler shows one sub-panel,
 * calls HidePanel on the other three, and records the choice. Resetting tyres is only broadcast
 * through the static onResetTyreConfig event.
 */
namespace TorveVel.Templates.CarConfigurations.UI
{

    using System.Collections;
    using com.FenteRel.KingOfSteering2;
    using FenteRel;
    using FenteRel.PaintSystem;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelWheelConfig : MonoBehaviour
    {
        public UIMotionTween[] allTweensRect;
        public PanelRimList rimListView;
        public PanelSuspensionConfig suspensionView;
        public PanelTireSettings tireSettingsView;
        public PanelTyreList tyreListView;

        public Image rimsButtonImage,
                     suspensionButtonImage,
                     wheelsButtonImage,
                     tyresButtonImage;
        /// <summary>
        /// The suspension panel reads these two colours through
        /// UIManager.Instance.wheelConfigPanel.
        /// </summary>
        public Color selectedColor;
        public Color disabledColor;
        public ColorSettingsView colorPicker;

        /// <summary>
        /// Chooses which buttons, camera view and picker state SetSubViewButtonsState applies.
        /// </summary>
        WheelSubView currentSelectedSubView;

        public delegate void OnResetTyreConfig ();
        public static event OnResetTyreConfig onResetTyreConfig;

        void RaiseOnResetTyreConfig ()
        {
            if (onResetTyreConfig != null) onResetTyreConfig ();
        }

        public void ShowPanel ()
        {
            gameObject.SetActive (true);

            for (int i = 0; i < allTweensRect.Length; i++)
            {
                allTweensRect [i].gameObject.SetActive (true);
            }

            StopAllCoroutines ();
            StartCoroutine (AnimateIn ());

            // These are switched off instantly, skipping their fades; rimListView is left in
            // whatever state it had.
            suspensionView.gameObject.SetActive (false);
            tireSettingsView.gameObject.SetActive (false);
            tyreListView.gameObject.SetActive (false);

            currentSelectedSubView = WheelSubView.RIMS;
            SetSubViewButtonsState ();
        }

        /// <summary>
        /// Camera motion is re-enabled at once, while AnimateOut plays the tweens out and fades.
        /// </summary>
        public void HidePanel ()
        {
            StartCoroutine (AnimateOut ());
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled (true);
        }

        /// <summary>
        /// Element 0 is never resized because the loop starts at 1. Example: index 2 widens element
        /// 2 to 400 and sets elements 1 and 3 to 300; index 0 sets all of them to 300.
        /// </summary>
        public void AnimateButtonTween (int index)
        {
            for (int i = 1; i < allTweensRect.Length; i++)
            {
                allTweensRect [i].AnimateToManualWidth (i == index ? 400.0f : 300.0f);
            }
        }

        /// <summary>
        /// Only RIMS and TYRETEXTURES move the camera here, both to view 0; the colour picker stays
        /// open only for RIMS.
        /// </summary>
        void SetSubViewButtonsState ()
        {
            switch (currentSelectedSubView)
            {
                case WheelSubView.RIMS:
                    rimsButtonImage.color = selectedColor;
                    suspensionButtonImage.color = disabledColor;
                    wheelsButtonImage.color = disabledColor;
                    tyresButtonImage.color = disabledColor;
                    Transform camTransform = UIManager.Instance.SelectedCar.carWheelCameraView [0];
                    UIManager.Instance.carShowcaseCamera.SetCameraToSpecificView (camTransform.position, camTransform.rotation);
                    // The picker is shown for the rims first, so it opens on the stored rim
                    // colour without painting it on the part it was set to before.
                    colorPicker.ShowView (ColorPickerType.Rims);
                    colorPicker.SetCustomColor (DataManager.Instance.CarConfig.RimColor);
                    break;

                case WheelSubView.SUSPENSION:
                    rimsButtonImage.color = disabledColor;
                    suspensionButtonImage.color = selectedColor;
                    wheelsButtonImage.color = disabledColor;
                    tyresButtonImage.color = disabledColor;
                    colorPicker.HideView ();
                    break;

                case WheelSubView.TIRECONFIG:
                    wheelsButtonImage.color = selectedColor;
                    rimsButtonImage.color = disabledColor;
                    suspensionButtonImage.color = disabledColor;
                    tyresButtonImage.color = disabledColor;
                    colorPicker.HideView ();
                    break;

                case WheelSubView.TYRETEXTURES:
                    wheelsButtonImage.color = disabledColor;
                    rimsButtonImage.color = disabledColor;
                    suspensionButtonImage.color = disabledColor;
                    tyresButtonImage.color = selectedColor;
                    Transform camTransform1 = UIManager.Instance.SelectedCar.carWheelCameraView [0];
                    UIManager.Instance.carShowcaseCamera.SetCameraToSpecificView (camTransform1.position, camTransform1.rotation);

                    colorPicker.HideView ();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Alpha climbs by 1/0.3 per second, a fade-in of about 0.3 s.
        /// </summary>
        IEnumerator AnimateIn ()
        {
            float rate = 1.0f / 0.3f;
            float i = 0;
            CanvasGroup panel = GetComponent<CanvasGroup> ();
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
        }

        /// <summary>
        /// The tweens are sent out first, then alpha falls for about 0.7 s before the object is
        /// deactivated.
        /// </summary>
        IEnumerator AnimateOut ()
        {
            float rate = 1.0f / 0.7f;
            float i = 1;
            CanvasGroup panel = GetComponent<CanvasGroup> ();
            for (int i1 = 0; i1 < allTweensRect.Length; i1++)
            {
                allTweensRect [i1].AnimatePanelOut ();
            }

            while (i > 0f)
            {
                i -= rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
            gameObject.SetActive (false);
        }

        public void OnRimsSelected ()
        {
            rimListView.ShowPanel ();
            tireSettingsView.HidePanel ();
            suspensionView.HidePanel ();
            tyreListView.HidePanel ();

            currentSelectedSubView = WheelSubView.RIMS;
            SetSubViewButtonsState ();
        }

        public void OnTyreListSelected ()
        {
            tyreListView.ShowPanel ();
            rimListView.HidePanel ();
            tireSettingsView.HidePanel ();
            suspensionView.HidePanel ();
            currentSelectedSubView = WheelSubView.TYRETEXTURES;
            SetSubViewButtonsState ();
        }

        /// <summary>
        /// Showing the suspension panel also switches off its camera movement layer and resets it
        /// to the front axle.
        /// </summary>
        public void OnSupsensionSelected ()
        {
            suspensionView.ShowPanel ();
            rimListView.HidePanel ();
            tireSettingsView.HidePanel ();
            tyreListView.HidePanel ();
            currentSelectedSubView = WheelSubView.SUSPENSION;
            SetSubViewButtonsState ();
        }

        public void OnWheelSettingsSelected ()
        {
            suspensionView.HidePanel ();
            rimListView.HidePanel ();
            tireSettingsView.ShowPanel ();
            tyreListView.HidePanel ();
            currentSelectedSubView = WheelSubView.TIRECONFIG;
            SetSubViewButtonsState ();
        }

        /// <summary>
        /// The int is cast straight to PaintCameraMode, so a button's index must match the enum's
        /// underlying values.
        /// </summary>
        public void SetCameraView (int viewIndex)
        {
            PaintCameraMode mode = (PaintCameraMode) viewIndex;
            UIManager.Instance.carShowcaseCamera.SetCameraToSpecificCarSideForPaint (mode);
        }

        /// <summary>
        /// Nothing is reset here; subscribers to onResetTyreConfig do the work.
        /// </summary>
        public void OnResetTyreConfigSelected ()
        {
            RaiseOnResetTyreConfig ();
        }

        /// <summary>
        /// Default value is RIMS, the first member.
        /// </summary>
        enum WheelSubView
        {
            RIMS,
            SUSPENSION,
            TIRECONFIG,
            TYRETEXTURES
        }
    }
}
