/*
 * Reveal panel for a newly found car. It plays a white flash, takes a one-frame snapshot from the
 * game camera and shows it in a RawImage, then brings in tweens, a badge and lens flares.
 * AnimationInHelper waits for CamFlash to finish and take the photo before animating the rest.
 * HidePanel reverses the tweens and flares and then deactivates the object. When no camera is
 * assigned, it is taken from GameManager's raccCamera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PanelNewCarFound : MonoBehaviour
    {
        public BadgeAnimator badgeAnimator;
        public UIMotionTween[] motionTweens;
        public UIScaleTween[] scaleTweens;
        public LensFlare[] flares;
        public Text titleText;
        public Text descText;
        public Image whiteImage;
        public AnimationCurve flashAnimationCurve;
        public RawImage rawImage;
        public RenderTexture photoRT;
        public Camera cam;
        [SerializeField] private GameObject photoObj;
        [SerializeField] private GameObject[] goToActivate;

        public delegate void OnFoundCarSentToGarage();
        public delegate void OnFoundCarDrive();

        public static event OnFoundCarSentToGarage onFoundCarSentToGarage;
        public static event OnFoundCarDrive onFoundCarDrive;

        /// <summary>
        /// The null check avoids invoking a static event with no subscribers, which would throw.
        /// </summary>
        public static void RaiseOnFoundCarSentToGarage()
        {
            if (onFoundCarSentToGarage != null)
                onFoundCarSentToGarage();
        }

        public static void RaiseOnFoundCarDrive()
        {
            if (onFoundCarDrive != null)
                onFoundCarDrive();
        }

        public void ShowPanel(string title, string desc)
        {
            AdditiveUIManager.instance.topBarView.ShowPanel();
            AdManager.Instance.CloseGoogleBannerAd();
            if (this.cam == null)
                cam = GameManager.Instance.raccCamera.attachedCamera;
            titleText.text = title;
            descText.text = desc;
            gameObject.SetActive(true);
            StartCoroutine(AnimationInHelper());
        }

        public void HidePanel()
        {
            AdditiveUIManager.instance.topBarView.HidePanel();
            AdManager.Instance.ShowGoogleBannerAd();
            StartCoroutine(AnimationOutHelper());
        }

        void TakePhoto()
        {
            if (this.cam == null)
                cam = GameManager.Instance.raccCamera.attachedCamera;

            // Each photo gets a new screen-sized RenderTexture with a 24-bit depth buffer,
            // replacing the reference held in photoRT.
            this.photoRT = new RenderTexture(Screen.width, Screen.height, 24);

            // assign the render texture to a camera
            this.cam.targetTexture = this.photoRT;

            // render the camera
            this.cam.Render();

            // now assign the camera’s output to a texture
            this.rawImage.texture = this.photoRT;
            this.photoObj.SetActive(true);
            // Clearing the target after the single Render sends the camera's output back to the
            // screen, while the RawImage keeps the captured frame.
            this.cam.targetTexture = null;
        }

        IEnumerator AnimationInHelper()
        {
            // Yielding the started coroutine waits until CamFlash, including TakePhoto, has
            // finished. It is started by string name, so renaming CamFlash breaks this without a
            // compile error.
            yield return this.StartCoroutine("CamFlash");
            // Every object in goToActivate is deactivated once the photo has been taken.
            for (int index = 0; index < goToActivate.Length; ++index)
                goToActivate[index].SetActive(false);

            for (int index = 0; index < this.motionTweens.Length; ++index)
                this.motionTweens[index].AnimatePanelIn();
            for (int index = 0; index < this.scaleTweens.Length; ++index)
                this.scaleTweens[index].AnimatePanelIn();

            this.badgeAnimator.AnimateIn(1f);
            // This wait uses scaled time, unlike the unscaled loops around it. The flares then
            // rise from 0 to full brightness at 2 per second, taking about 0.5 seconds.
            yield return new WaitForSeconds(0.5f);
            float rate = 2f;
            float iter = 0.0f;
            while (iter < 1.0f)
            {
                iter += rate * Time.unscaledDeltaTime;
                for (int index = 0; index < this.flares.Length; ++index)
                    this.flares[index].brightness = Mathf.Lerp(0.0f, 1f, iter);
                yield return 0;
            }
        }

        IEnumerator AnimationOutHelper()
        {
            for (int index = 0; index < this.motionTweens.Length; ++index)
                this.motionTweens[index].AnimatePanelOut();
            for (int index = 0; index < this.scaleTweens.Length; ++index)
                this.scaleTweens[index].AnimatePanelOut();
            this.badgeAnimator.AnimateOut(1f);
            float rate = 2f;
            float iter = 0.0f;
            while (iter < 1.0f)
            {
                iter += rate * Time.unscaledDeltaTime;
                for (int index = 0; index < this.flares.Length; ++index)
                    this.flares[index].brightness = Mathf.Lerp(1f, 0.0f, iter);
                yield return 0;
            }
            // The flares fade out over about 0.5 unscaled seconds, then another 0.5 scaled seconds
            // pass before deactivation.
            yield return new WaitForSeconds(0.5f);
            this.gameObject.SetActive(false);
        }

        IEnumerator CamFlash()
        {
            float rate = 4f;
            float iter = 0.0f;
            // Color is a struct, so the copy is edited and assigned back to whiteImage.color on
            // each frame.
            Color whiteImageColor = this.whiteImage.color;
            // The flash rises over about 0.25 seconds (rate 4) and falls over about 0.15 seconds
            // (rate 20/3), both shaped by flashAnimationCurve. The photo is taken only after the
            // second loop ends.
            while (iter < 1.0f)
            {
                iter += rate * Time.unscaledDeltaTime;
                whiteImageColor.a = Mathf.Lerp(0.0f, 1f, this.flashAnimationCurve.Evaluate(iter));
                this.whiteImage.color = whiteImageColor;
                yield return 0;
            }

            rate = 20f / 3f;
            iter = 0.0f;
            while (iter < 1.0f)
            {
                iter += rate * Time.unscaledDeltaTime;
                whiteImageColor.a = Mathf.Lerp(1f, 0.0f, this.flashAnimationCurve.Evaluate(iter));
                this.whiteImage.color = whiteImageColor;
                yield return 0;
            }
            TakePhoto();
        }

        public void OnDriveNow()
        {
        }

        public void OnWatchAd()
        {
        }

        public void ToGarage()
        {
            this.photoObj.SetActive(false);
            HidePanel();
            RaiseOnFoundCarSentToGarage();
        }
    }
}
