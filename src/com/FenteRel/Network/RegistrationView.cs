/*
 * Guest entry panel for online play. When enabled, it fills the display name from the saved guest
 * nickname, or from the current profile name if none was saved, and subscribes to connection and
 * lobby events. Guest login filters the name and saves it. If Photon is already connected and
 * ready, it opens the create/join panel directly; otherwise it connects first. A successful
 * connection joins the lobby, and joining the lobby opens the create/join panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {
    public class RegistrationView : MonoBehaviour {
        public UIMotionTween panelTween;
        public InputField passwordInput;
        public InputField confirmPasswordInput;
        public Text emailDummyText;
        public Text displayNameDummyText;

        private void OnEnable()
        {
            // A saved nickname takes precedence over the profile name whenever the key exists.
            if(PlayerPrefs.HasKey("GuestNickName"))
                displayNameDummyText.text = PlayerPrefs.GetString("GuestNickName", string.Empty);
            else
                displayNameDummyText.text = ProfileManager.Instance.currentProfile.profileName;
            
            // These handlers are attached only while the panel is enabled, so a connection that
            // completes after it is disabled does not trigger the lobby join from here.
            NetworkListener.onConnectionFail += NetworkListener_onConnectionFail;
            NetworkListener.onConnectionSuccess += NetworkListenerOnOnConnectionSuccess;
            NetworkListener.onJoinLobby += NetworkListener_onJoinLobby;
        }
        private void OnDisable()
        {
            
            NetworkListener.onConnectionFail -= NetworkListener_onConnectionFail;
            NetworkListener.onConnectionSuccess -= NetworkListenerOnOnConnectionSuccess;
            NetworkListener.onJoinLobby -= NetworkListener_onJoinLobby;
        }
        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }
        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }
        public void OnClose()
        {
            // Closing restores the top bar and deactivates the whole network login object instead
            // of animating this panel out.
            AdditiveUIManager.instance.topBarView.ShowPanel();
            UIManager.Instance.networkLoginView.SetActive(false);
        }
        public void OnRegisterClick()
        {
            Debug.Log("On Registration Clicked");
        }
        public void OnGuestLogin()
        {
            if (!displayNameDummyText.text.Equals(string.Empty))
            {
                
               string filteredString= DataManager.Instance.GetBadWordFilteredString(displayNameDummyText.text);
                // The filtered name is saved before connecting, so it fills the field next time
                // even if the connection fails.
                PlayerPrefs.SetString("GuestNickName",filteredString);
                if (!Photon.Pun.PhotonNetwork.IsConnectedAndReady)
                {
                    AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("CONNECTING_TO_NETWORK"), false, 1.5f);
                    // The chain continues in NetworkListenerOnOnConnectionSuccess, which joins the
                    // lobby, and then in NetworkListener_onJoinLobby.
                    NetworkManager.Instance.Connect(filteredString);
                }
                else
                {
                    UIManager.Instance.createJoinGameView.ShowView();
                }

            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("ENTER_NICK_NAME_FOR_GAME"), false, 1.5f);
            }
        }
        /// <summary>
        /// Same rule as LoginView.IsValid: exactly one '@' and a dotted domain whose last part is
        /// non-empty.
        /// </summary>
        private bool IsValid(String emailaddress)
        {
            String[] spliutMail = emailaddress.Split('@');
            if (spliutMail.Length == 2)
            {
                String[] dotSplits = spliutMail[1].Split('.');
                if (dotSplits.Length >= 2)
                {
                    if (dotSplits[dotSplits.Length - 1].Length == 0)
                    {
                        return false;
                    }
                    else return true;
                }
                else return false;

            }
            else
                return false;
        }

        private void NetworkListener_onConnectionFail(string cause)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
             AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("FAILED_TO_CONNECT_NETWORK"), true, 1.5f);
        }
        private void NetworkListenerOnOnConnectionSuccess()
        {
            NetworkManager.Instance.JoinLobby();
        }
        private void NetworkListener_onJoinLobby()
        {
            
            // The popup is hidden only while NetworkManager still exists, and the create/join
            // panel is shown only if UIManager also exists.
            if (NetworkManager.Instance != null)
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                if(UIManager.Instance != null)
                    UIManager.Instance.createJoinGameView.ShowView();
            }
        }
    }
}
