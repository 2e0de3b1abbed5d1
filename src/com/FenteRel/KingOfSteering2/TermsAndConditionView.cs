/*
 * Shows and hides a terms screen with tweens, swapping in right-to-left fixed Arabic text when the
 * language code is "ar" and then sizing the scroll content to the visible text. ShowView activates
 * the object, animates its panels in and calls SetArabicText, which starts
 * WaitAndSetContentHeight. HideView animates the panels out, and AnimateOutHelper deactivates the
 * object once the longest tween has finished. OnContinueButton records that the terms were shown,
 * opens the login view when there is no usable profile, and then hides this view.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using FenteRel.KOS.Profiles;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// This is TermsAndCondition View class,Manages the TremsAndCondition View
    /// </summary>
    public partial class TermsAndConditionView : MonoBehaviour
    {
        // Total tweens in this screen
        public UIMotionTween[] tweens;

        // String show in Arabic
        [TextArea]
        public string arabicString;

        // Reference of Arabic Text
        public Text arabicText;
        // Reference of English Text
        public Text englishText;
        [SerializeField] private GameObject englishMoreInfoRect;

        public RectTransform contentRect;
        //Show the TermsAndCondition View
        public void ShowView()
        {
            Debug.Log("Show Update View");
            // Tweens animate in only when the view was inactive; if it is already showing, only
            // the text and height are refreshed.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }

            // Runs on every call, so a language change is picked up the next time the view is
            // shown.
            SetArabicText();
        }

        // Method call on Hide the TermsAndCondition View
        public void HideView()
        {
            // Hiding an inactive view does nothing, which also matters because StartCoroutine
            // needs an active GameObject.
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelOut();
                }

                StartCoroutine(AnimateOutHelper());
            }
        }

        //Method call on Show the arabic text
        private void SetArabicText()
        {
            // For any other language code the English and Arabic objects are left exactly as they
            // are.
            if (LocalizationManager.CurrentLanguageCode.Equals("ar"))
            {
                englishMoreInfoRect.SetActive(false);
                englishText.gameObject.SetActive(false);

                var fixArabiString = LocalizationManager.ApplyRTLfix(arabicString);

                arabicText.gameObject.SetActive(true);

                // A fixed Arabic sentence is RTL-fixed and wrapped in red rich-text colour tags,
                // then appended after the main Arabic text.
                var arabicMoreInfo =
                    "<color=red>" + LocalizationManager.ApplyRTLfix("يمكن التحقق من شروط الاستخدام من خلال الرابط أضغط هنا") +
                    "</color>";
                
                fixArabiString += arabicMoreInfo;
                arabicText.text = fixArabiString;
            }
            // The height step is started by name, so it runs one second later rather than right
            // away.
            StartCoroutine("WaitAndSetContentHeight");
        }

        // Method call on OnClick continue button
        public void OnContinueButton()
        {
            ProfileManager.Instance.IsTermsViewShown = true;
            // The login view opens when there is no current profile or the profile's type is None;
            // HideView runs in both cases.
            if (ProfileManager.Instance.currentProfile == null ||
                ProfileManager.Instance.currentProfile.ProfileType == ProfileType.None)
            {
                //show game login 
                AdditiveUIManager.instance.gameLoginView.ShowView();
            }

            HideView();
        }

        //Open the Privacy policy
        public void OpenPrivacyPolicy()
        {
            Application.OpenURL("https://game-maker.example/en/privacy-policy");
        }

        //Open the ContactUs
        public void OpenContactUS()
        {
            Application.OpenURL("https://game-maker.example/en#contact-us");

        }

        //Open the TermsAndCondition
        public void OpenTermsAndCondition()
        {
            Application.OpenURL("https://game-maker.example/terms-condition");
        }

        //Method call on AnimateOutHelper
        IEnumerator AnimateOutHelper()
        {
           // Waits for the longest animationTime plus delayTime among the tweens; for example,
           // tweens of 0.3+0.1 and 0.5+0 give a 0.5 second wait, and an empty array gives no wait
           // at all.
           float time = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (time < (tweens[i].animationTime + tweens[i].delayTime))
                {
                    time = tweens[i].animationTime + tweens[i].delayTime;
                }
            }

            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }

        private IEnumerator WaitAndSetContentHeight()
        {
            // Reads the text height only after a fixed one second delay, so it uses whatever
            // height layout has given the text by then.
            yield return new WaitForSeconds(1f);
            if (LocalizationManager.CurrentLanguageCode.Equals("ar"))
            {
                // The content height becomes the visible text's height plus 350 while the width is
                // kept; a 600-unit text height gives 950.
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, arabicText.rectTransform.rect.height+350);
            }
            else
            {
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, englishText.rectTransform.rect.height+350);
            }
        }
    }
}
