/*
 * Chooses and connects the player's sign-in profile, then hands the resulting identity to
 * PlayfabManager either to log in or to link a guest account. The chosen ProfileType is persisted
 * in ObscuredPrefs. On Start, a saved None shows the terms view, and any other saved type selects
 * its entry from profiles, which Awake has already initialized. A profile that is not yet
 * connected is asked to Connect with a success and a failure callback. Success saves the type and
 * calls the matching PlayfabManager login; failure offers a retry or a guest fallback. A separate
 * link path connects a game-service profile and links it to the current guest account.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using com.FenteRel.KingOfSteering2;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using FenteRel.KOS.Profiles;


namespace com.FenteRel.KingOfSteering2
{
    public class ProfileManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Persisted in ObscuredPrefs under "ProfileType"; None is the default when nothing is
        /// stored and means no sign-in choice has been made, which makes CheckProfile show the
        /// terms view.
        /// </summary>
        public ProfileType SelectedProfileType
        {
            get { return (ProfileType) ObscuredPrefs.GetInt("ProfileType", (int) ProfileType.None);}
            set{ObscuredPrefs.SetInt("ProfileType",(int)value);}
        }

        public bool IsTermsViewShown
        {
            get { return ObscuredPrefs.GetBool("IsTermsViewShown", false);}
            set{ObscuredPrefs.SetBool("IsTermsViewShown",value);}
        }

        /// <summary>
        /// Set in Awake; the last ProfileManager to wake overwrites it.
        /// </summary>
        public static ProfileManager Instance;
        /// <summary>
        /// Nothing in this class adds entries, so it is filled through Odin serialization;
        /// CheckProfile and LoginWithGuest index it directly and throw KeyNotFoundException if the
        /// needed type is absent.
        /// </summary>
        public Dictionary<ProfileType, Profile> profiles = new Dictionary<ProfileType, Profile>();
        public Profile currentProfile;

        /// <summary>
        /// Runs before Start, so every profile in the dictionary has had Init called before
        /// CheckProfile picks one.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            InitializeAllProfiles();
        }

        private void Start()
        {
            CheckProfile(SelectedProfileType);
        }

        private void InitializeAllProfiles()
        {
            foreach (var p in profiles)
            {
                p.Value.Init();
            }
        }


        /// <summary>
        /// Resumes a saved choice: None hides the loading view and shows terms instead of
        /// connecting, and any other type must be a key in profiles.
        /// </summary>
        public void CheckProfile(ProfileType type)
        {
            if(type == ProfileType.None)
            {
                AdditiveUIManager.instance.loadingView.HideView();
                AdditiveUIManager.instance.termsAndConditionView.ShowView();
                return; 
            }
            else SetProfile(profiles[type]);
        }

        /// <summary>
        /// Makes the profile current first, because both connection callbacks read currentProfile;
        /// an already connected profile skips Connect and goes straight to OnProfileConnected.
        /// </summary>
        private void SetProfile(Profile profile)
        {
            currentProfile = profile;
            if(!currentProfile.isConnected)
            {
                currentProfile.Connect(OnProfileConnected, OnProfileConnectionFailed);
            }
            else
            {
                OnProfileConnected();
            }
        }

        /// <summary>
        /// Uses a freshly built GameServiceProfile rather than the entry in profiles, so
        /// InitializeAllProfiles has not run Init on it; the outcome flows through the same
        /// callbacks as SetProfile.
        /// </summary>
        public void LoginWithGameCenterOrGameService()
        {
            currentProfile = new GameServiceProfile();
            Debug.Log("Login With Profile  : " + currentProfile.ProfileType);
            if (!currentProfile.isConnected)
            {
                currentProfile.Connect(OnProfileConnected, OnProfileConnectionFailed);
            }
            else
            {
                OnProfileConnected();
            }
        }

        /// <summary>
        /// Same connection step as LoginWithGameCenterOrGameService, but success links the platform
        /// identity to the current guest PlayFab account instead of logging in with it.
        /// </summary>
        public void LinkGuestUserToGameCenterOrGameService()
        {
            currentProfile = new GameServiceProfile();
            Debug.Log("Login With Profile  : " + currentProfile.ProfileType);
            if (!currentProfile.isConnected)
            {
                currentProfile.Connect(OnLinkedProfileConnected, OnLinkedProfileConnectionFailed);
            }
            else
            {
                OnLinkedProfileConnected();
            }
        }

        private void OnLinkedProfileConnected()
        {
            Debug.Log("Profile Name : " + currentProfile.profileName + " : " + currentProfile.profileID);
            // The selected type is saved only once linking succeeds; a guest profile is saved at once.
            if (currentProfile.ProfileType == ProfileType.Guest) SelectedProfileType = ProfileType.Guest;
            // Guest falls back to a normal guest login; each platform type passes its profileID to
            // the matching PlayFab link call, and all of those calls answer through
            // InGameGuestUserLinkAccountResponce.
            switch (currentProfile.ProfileType)
            {
                case ProfileType.None:
                    break;
                case ProfileType.Guest:

                    PlayfabManager.Instance.LoginGuest();
                    break;
                case ProfileType.GameService:
                    PlayfabManager.Instance.LinkGuestUserAccountToGameService(currentProfile.profileID,InGameGuestUserLinkAccountResponce);
                    break;
                case ProfileType.GameCenter:
                    PlayfabManager.Instance.LinkGuestUserAccountToGameCenter(currentProfile.profileID,InGameGuestUserLinkAccountResponce);
                    break;
                case ProfileType.Editor:
                    PlayfabManager.Instance.LinkGuestUserAccountToEditor(currentProfile.profileID,InGameGuestUserLinkAccountResponce);
                    break;
            }
        }

        /// <summary>
        /// On success the profile type becomes the saved choice, the PlayFab display name is set to
        /// profileName and the settings view closes; on failure only a log line is written and the
        /// previously saved choice stays.
        /// </summary>
        private void InGameGuestUserLinkAccountResponce(bool isSuccess,string message)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            if (isSuccess)
            {
                SelectedProfileType = currentProfile.ProfileType;
                PlayfabManager.Instance.UpdateDisplayNameToLatestName(currentProfile.profileName);
                AdditiveUIManager.instance.messageView.ShowView(message.GetTermTranslation(),false,1.5f);
                AdditiveUIManager.instance.gameSettingView.HideView();
                Debug.Log("Account link success");
            }
            else
            {
                Debug.Log("Account link failed");
            }
        }

        /// <summary>
        /// Hides the loading popup and shows a translated connection-failure message for 1.5
        /// seconds; unlike the login path, no retry dialog is offered.
        /// </summary>
        private void OnLinkedProfileConnectionFailed()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            Debug.Log("Profile Connection Failed");

            AdditiveUIManager.instance.messageView.ShowView("LOGIN FAILED!!! MAKE SURE YOU HAVE ACTIVE INTERNET CONNECTION".GetTermTranslation(),false,1.5f);
        }

        private void OnRetryLinkedProfile()
        {
            AdditiveUIManager.instance.gameLoginView.ShowView();
        }
        
        
        /// <summary>
        /// Takes the stored guest profile and skips Connect entirely; also serves as the No action
        /// of the retry dialog in OnProfileConnectionFailed.
        /// </summary>
        public void LoginWithGuest()
        {
            currentProfile = profiles[ProfileType.Guest];
            OnProfileConnected();
        }

        /// <summary>
        /// Saves the type before logging in, so the next Start resumes with it even if the PlayFab
        /// login that follows fails; None does nothing.
        /// </summary>
        private void OnProfileConnected()
        {
            Debug.Log("Profile Name : " + currentProfile.profileName + " : " + currentProfile.profileID);
            SelectedProfileType = currentProfile.ProfileType;
            switch (SelectedProfileType)
            {
                case ProfileType.None:
                    break;
                case ProfileType.Guest:
                    
                    PlayfabManager.Instance.LoginGuest();
                    break;
                case ProfileType.GameService:
                    PlayfabManager.Instance.LoginGameService(currentProfile.profileID);
                    break;
                case ProfileType.GameCenter:
                    PlayfabManager.Instance.LoginGameCenter(currentProfile.profileID);
                    break;
                case ProfileType.Editor:
                    PlayfabManager.Instance.LoginEditor(currentProfile.profileID);
                    break;
            }
        }

        /// <summary>
        /// Closes the loading popup, the login view and the loading view; only platform profiles
        /// get a retry dialog, whose Yes reopens the login view and whose No falls back to
        /// LoginWithGuest.
        /// </summary>
        private void OnProfileConnectionFailed()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.gameLoginView.HideView();
            AdditiveUIManager.instance.loadingView.HideView();
            Debug.Log("Profile Connection Failed");
            if (currentProfile.ProfileType != ProfileType.Guest && currentProfile.ProfileType != ProfileType.None)
            {
                AdditiveUIManager.instance.confirmationView.ShowView("LOGIN FAILED!!! DO YOU WANTS TO RETRY?".GetTermTranslation(), OnRetryLogin, LoginWithGuest, ConfirmationDialogType.YesNo);
            }
        }

        private void OnRetryLogin()
        {
            AdditiveUIManager.instance.gameLoginView.ShowView();
        }
    }


}
