/*
 * Shows a social-follow panel and pays a one-time coin reward for each network once the social
 * manager reports a finished follow. The four button handlers only ask SMManager.Instance.Follow
 * to start a follow. The reward is paid later, in the onSocialFollowDone handler. This component
 * subscribes to that handler in OnEnable and removes it in OnDisable, so a follow that finishes
 * while the panel is inactive pays nothing here. Each network's reward is guarded by a stored
 * ObscuredPrefs key that is written before the coins are added.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FollowView : MonoBehaviour
    {
        public UIScaleTween viewTween;
        public Text followTextTitle;

        private void OnEnable()
        {
            SetFollowInstruction();
            SMManager.onSocialFollowDone += SMManager_onSocialFollowDone;
        }

        private void OnDisable()
        {
            SMManager.onSocialFollowDone -= SMManager_onSocialFollowDone;
        }

        private bool IsALLFolowRewarded()
        {
            bool b;
            if (!ObscuredPrefs.HasKey("_FBFollowed") || !ObscuredPrefs.HasKey("_TWIFollowed") || !ObscuredPrefs.HasKey("_INSTAFollowed"))
            {
                b = false;
            }
            else
            {
                b = true;
            }
            return b;
        }

        private void SetFollowInstruction()
        {
        }

        /// <summary>
        /// Every case follows the same pattern. If the network's key is missing, the handler writes
        /// it and takes the reward amount. If the key already exists, coinToReward stays 0, and a
        /// media value outside the four cases also leaves it at 0.
        /// </summary>
        private void SMManager_onSocialFollowDone(SocialMedia media, string message)
        {
            int coinToReward = 0;
            switch (media)
            {
                case SocialMedia.YOUTUBE:
                    {
                        if (!ObscuredPrefs.HasKey("_YOUTUBEFollowed"))
                        {
                            ObscuredPrefs.SetBool("_YOUTUBEFollowed", true);
                            // The reward is cast to int, so a socialFollowReward of 50 pays 50
                            // coins. Because the key is written first, a second callback for the
                            // same network finds HasKey true and pays nothing.
                            coinToReward = (int)SMManager.Instance.socialFollowReward;
                        }
                        break;
                    }
                case SocialMedia.FACEBOOK:
                    {
                        if (!ObscuredPrefs.HasKey("_FBFollowed"))
                        {
                            ObscuredPrefs.SetBool("_FBFollowed", true);
                            coinToReward = (int)SMManager.Instance.socialFollowReward;
                        }
                        break;
                    }
                case SocialMedia.TWITTER:
                    {
                        if (!ObscuredPrefs.HasKey("_TWIFollowed"))
                        {
                            ObscuredPrefs.SetBool("_TWIFollowed", true);
                            coinToReward = (int)SMManager.Instance.socialFollowReward;
                        }
                        break;
                    }
                case SocialMedia.INSTAGRAM:
                    {
                        if (!ObscuredPrefs.HasKey("_INSTAFollowed"))
                        {
                            ObscuredPrefs.SetBool("_INSTAFollowed", true);
                            coinToReward = (int)SMManager.Instance.socialFollowReward;
                        }
                        break;
                    }
                default:
                    break;
            }
            // This guard skips the currency call both for repeat follows and for a reward that
            // casts to zero or less.
            if (coinToReward > 0)
            {
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, coinToReward, (bool isSuccess, int updatedAmount) => { }, true);
            }
            SetFollowInstruction();
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            viewTween.AnimatePanelIn();
        }

        public void HideView()
        {
            // This only starts the out-animation and does not call SetActive(false) itself.
            viewTween.AnimatePanelOut();
        }

        public void OnYoutube()
        {
            // Follow gets an empty message, and its result is not used here. Any outcome reaches
            // this view only through the onSocialFollowDone handler.
            SMManager.Instance.Follow(SocialMedia.YOUTUBE, string.Empty);
        }

        public void OnFaceBook()
        {
            SMManager.Instance.Follow(SocialMedia.FACEBOOK, string.Empty);
        }

        public void OnTwitter()
        {
            SMManager.Instance.Follow(SocialMedia.TWITTER, string.Empty);
        }

        public void OnInsta()
        {
            SMManager.Instance.Follow(SocialMedia.INSTAGRAM, string.Empty);
        }
    }
}
