/*
 * Game-over panel with a timed revive offer that can be paid for in coins or by watching a video
 * ad. ShowPanel stops gameplay, picks a random cost, fills the texts and runs AnimationInHelper,
 * which starts ReviveTimer when the revive panel is showing. Either the timer running out or
 * OnCancelRevive swaps to the final game state panel. Both revive paths stop running coroutines,
 * hide the panel, call the stored reviveAction, and restore time scale and gameplay. AdManager's
 * static events are subscribed only while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace com.FenteRel.KingOfSteering2
{
    public class PanelGameOver : MonoBehaviour
    {
        public UIMotionTween[] motionTweens;
        public UIScaleTween[] reviveStateTweens;
        public UIScaleTween bannerTween;
        public Text titleText;
        public Text playTimeText;
        public Text earnCoinsText;
        public Text reviveDescText;
        public Image reviveTimerImage;
        public Text timerText;
        public UIScaleTween gameStatePanel;
        public UIScaleTween reviveStatePanel;

        /// <summary>
        /// Callback run when a revive happens. It is set by both ShowPanel overloads and read by
        /// both revive handlers.
        /// </summary>
        private System.Action reviveAction;
        private int reviveCost;
        /// <summary>
        /// Revive window in seconds. ReviveTimer derives its fill rate from this value.
        /// </summary>
        private float reviveTime = 10;

        void OnEnable()
        {
            AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish += AdManager_onVideoAdFinish;
        }

        /// <summary>
        /// The ad event is static and carries a purpose, so only POLICE_INVADE ads, the kind
        /// OnWatchAdAndRevive requests, trigger a revive.
        /// </summary>
        void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            if (adPurpose == VideoAdPurpose.POLICE_INVADE)
            {
                OnWatchVideoRevive();
            }
        }

        void AdManager_onNoVideoAdAvailable()
        {
            AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"));
        }

        /// <summary>
        /// Removing the handlers pairs with OnEnable. Without it, each re-enable would add another
        /// copy of them, and a hidden panel would still react to ads.
        /// </summary>
        void OnDisable()
        {
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;
        }

        public void ShowPanel(string title, System.Action reviveAction = null, bool forceGameover = false)
        {
            GameManager.Instance.isGameRunning = false;
            AdditiveUIManager.instance.topBarView.ShowPanel();

            AdManager.Instance.CloseGoogleBannerAd();
            // Random.Range with int arguments excludes the upper bound, so the cost is between 400
            // and 1499 coins.
            this.reviveCost = Random.Range(400, 1500);
            this.reviveDescText.text = GetPayMoneyString(reviveCost);

            this.gameObject.SetActive(true);
            titleText.text = title;

            // Elapsed time is the raw float seconds since gamePlayStartTime in default formatting,
            // e.g. 73.5 seconds shows as "73.5".
            playTimeText.text = GetPlayTimeString((Time.time - GameManager.Instance.gamePlayStartTime).ToString());
            earnCoinsText.text = GetCoinString(GameManager.Instance.earnBounty.ToString());
            // A null reviveAction is stored as given; both revive paths skip it when null.
            this.reviveAction = reviveAction;
            // forceGameover skips the revive offer entirely. ReviveTimer starts later only if
            // reviveStatePanel is active.
            if (!forceGameover)
            {
                reviveStatePanel.gameObject.SetActive(true);
                gameStatePanel.gameObject.SetActive(false);
            }
            else
            {
                reviveStatePanel.gameObject.SetActive(false);
                gameStatePanel.gameObject.SetActive(true);
            }
            StartCoroutine(AnimationInHelper());
        }

        /// <summary>
        /// Overload for callers that already have the texts. It clears reviveAction, so a revive
        /// from this panel only hides it and resumes play.
        /// </summary>
        public void ShowPanel(string title, string playTime, string earnedCoins, bool forceGameover = false)
        {
            GameManager.Instance.isGameRunning = false;


            AdditiveUIManager.instance.topBarView.ShowPanel();

            AdManager.Instance.CloseGoogleBannerAd();
            this.reviveCost = UnityEngine.Random.Range(400, 1500);
            this.reviveAction = null;

            reviveDescText.text = GetPayMoneyString(reviveCost);

            this.gameObject.SetActive(true);
            if (!forceGameover)
            {
                this.reviveStatePanel.gameObject.SetActive(true);
                this.gameStatePanel.gameObject.SetActive(false);
            }
            else
            {
                this.reviveStatePanel.gameObject.SetActive(false);
                this.gameStatePanel.gameObject.SetActive(true);
            }
            this.playTimeText.text = this.GetPlayTimeString(playTime);
            this.earnCoinsText.text = this.GetCoinString(earnedCoins);
            StartCoroutine(AnimationInHelper());
        }

        public void HidePanel()
        {
            StartCoroutine(AnimationOutHelper());
            AdditiveUIManager.instance.topBarView.HidePanel();
        }

        string GetPayMoneyString(int money)
        {
            // Only the exact language name "English" gets the English sentence. Every other
            // language gets fixed Arabic fragments passed through ArabicFixer.Fix, in the order
            // second fragment, amount, first fragment.
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return "pay " + money + " gold to return in game";
            }
            else
            {
                string yuohab = ArabicSupport.ArabicFixer.Fix("ادفع");
                string lelorode = ArabicSupport.ArabicFixer.Fix("للعودة للعبة");
                return lelorode + " " + money + " " + yuohab;
            }
        }

        string GetPlayTimeString(string playTime)
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return "play time : " + playTime;
            }
            else
                return playTime + " : " + ArabicSupport.ArabicFixer.Fix("وقت اللعب");
        }


        string GetCoinString(string coinAmount)
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return "coin collected : " + coinAmount;

            }
            else
                return coinAmount + " : " + ArabicSupport.ArabicFixer.Fix("عملة تم جمعها");

        }

        /// <summary>
        /// Realtime waits keep this running even when Time.timeScale is zero. With animationTime
        /// 0.4 and delayTime 0.2, for example, the revive tweens start 1.1 seconds after the
        /// banner.
        /// </summary>
        IEnumerator AnimationInHelper()
        {
            bannerTween.AnimatePanelIn();
            yield return new WaitForSecondsRealtime(this.bannerTween.animationTime + this.bannerTween.delayTime + 0.5f);
            foreach (UIScaleTween tween in this.reviveStateTweens)
                tween.AnimatePanelIn();
            if (this.reviveStatePanel.gameObject.activeSelf)
                StartCoroutine(ReviveTimer());
            yield return new WaitForSecondsRealtime(0.1f);
        }

        IEnumerator AnimationOutHelper()
        {
            foreach (UIMotionTween motionTween in this.motionTweens)
                motionTween.AnimatePanelOut();
            yield return new WaitForSecondsRealtime(0.5f);
            this.gameObject.SetActive(false);
        }

        IEnumerator ReviveTimer()
        {
            // fillAmount rises by 1/10 per unscaled second while the label counts down from 10 to
            // 0. At iter 0.33 the label shows Lerp(10, 0, 0.33) = 6.7, rounded to "7 s". When time
            // runs out, it performs the same panel swap as OnCancelRevive.
            float rate = 1f / this.reviveTime;
            float iter = 0.0f;
            while (iter < 1.0f)
            {
                iter += rate * Time.unscaledDeltaTime;
                this.reviveTimerImage.fillAmount = iter;
                this.timerText.text = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Lerp(this.reviveTime, 0.0f, iter)).ToString() + " s";
                yield return 0;
            }
            this.reviveStatePanel.AnimatePanelOut();
            this.gameStatePanel.AnimatePanelIn();
        }

        public void OnWatchAdAndRevive()
        {
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.POLICE_INVADE);
        }

        public void OnWatchVideoRevive()
        {
            // StopAllCoroutines must come before HidePanel, or it would also stop the
            // AnimationOutHelper that HidePanel starts. It also ends ReviveTimer, so the timer
            // cannot swap panels afterwards.
            this.StopAllCoroutines();
            HidePanel();
            if (this.reviveAction != null) this.reviveAction();
            AdManager.Instance.ShowGoogleBannerAd();
            Time.timeScale = 1f;
            GameManager.Instance.isGameRunning = true;
        }

        public void OnCancelRevive()
        {
            this.StopAllCoroutines();
            this.reviveStatePanel.AnimatePanelOut();
            this.gameStatePanel.AnimatePanelIn();
        }

        public void OnRevive()
        {
            // The balance is checked locally first. The revive itself runs in the subtraction
            // callback, so nothing resumes until DataManager reports back.
            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= this.reviveCost)
            {
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, this.reviveCost, (isSuccess, updatedAmount) =>
                {
                    this.StopAllCoroutines();
                    HidePanel();
                    if (this.reviveAction != null) this.reviveAction();
                    AdManager.Instance.ShowGoogleBannerAd();
                    Time.timeScale = 1f;
                    GameManager.Instance.isGameRunning = true;
                });
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("NO_ENOUGH_GOLD_WATCH_AD"));
            }

        }

        public void OnMainMenu()
        {
            GameManager.Instance.BackToGarage();
            HidePanel();
        }
    }
}
