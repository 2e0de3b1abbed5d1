/*
 * Scene hub for shared popups and views. The static instance points to the last manager to wake,
 * and its fields hold the views so other code can reach them through that instance. A static event
 * lets any listener refresh when the language changes.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class AdditiveUIManager : MonoBehaviour
    {
        public static AdditiveUIManager instance;

        public delegate void OnLanguageChange();
        public static event OnLanguageChange onLanguageChange;
        /// <summary>
        /// Static, so callers raise it without an instance; the null check skips invoking an event
        /// with no subscribers.
        /// </summary>
        public static void RaiseOnLanguageChange()
        {
            if (onLanguageChange != null)
            {
                onLanguageChange();
            }
        }

        /// <summary>
        /// Assigned in the inspector; every field is public.
        /// </summary>
        public LoadingView loadingView;
        public MessageView messageView;
        public TopBarView topBarView;
        public LoadingPopup loadingPopup;
        public ConfirmationView confirmationView;
        public InformationView informationView;
        public AccountLinkPopupView accountLinkPopupView;
        public CameraFlashView cameraFlashView;
        public InAppView iapView;
        public GameSettingView gameSettingView;
        public GameLoginView gameLoginView;
        public ShareView shareView;
        public TermsAndConditionView termsAndConditionView;
        public PromoRewardClaimView promoRewardClaimView;
        public FriendChatPopupView friendChatPopupView;
        public FriendChallengePopupView friendChallengePopupView;
        public PromoView promoView;
        public FollowView followView;
        public ForceUpdateGameView forceUpdateGameView;

        void Awake()
        {
            instance = this;
        }
    }
}
