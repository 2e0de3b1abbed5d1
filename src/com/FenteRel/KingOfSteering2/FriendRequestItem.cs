/*
 * One row of the incoming friend-request list, bound by the recycling scroll list through
 * ScrollCellIndex to an entry of PlayerManager's friendRequestList. Accept and reject each show a
 * loading popup and call PlayerManager. Both then hide the popup and refresh the request tab,
 * whatever the result. On a successful accept, the new friend's language code is looked up and a
 * push notification is sent to that player.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FriendRequestItem : MonoBehaviour
    {
        public Text playerIdText;
        public Text playerNameText;
        
        private string playerId;
        private string playerName;

        public void SetPlayerData(PlayerFreind info)
        {
            playerId = info.playerId;
            playerName = info.playerName;
            playerIdText.text = info.playerId;
            // The right-to-left fix is applied to the name only; the id is shown exactly as
            // stored.
            playerNameText.text = LocalizationManager.ApplyRTLfix(info.playerName);
        }

        /// <summary>
        /// Puts the current profile name first in English and last in every other language; with
        /// name N, English gives N, a space, then the translated term.
        /// </summary>
        private string GetFriendRequestAcceptedPushText()
        {
            return LocalizationManager.CurrentLanguageCode.Equals("en") 
                ? ProfileManager.Instance.currentProfile.profileName + " " + LocalizationManager.GetTermTranslation("ACCEPT YOUR FRIEND REQUEST") 
                : LocalizationManager.GetTermTranslation("ACCEPT YOUR FRIEND REQUEST") + " " + ProfileManager.Instance.currentProfile.profileName;
        }

        public void ScrollCellIndex(int idx)
        {
            // idx indexes friendRequestList directly, so it must stay below the list's count,
            // which RefreshList sets as the scroll total.
            SetPlayerData(PlayerManager.instance.friendRequestList[idx]);
        }

        public void OnAcceptFriendRequest()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"), false, 1.5f);
            // playerId is captured when the call starts, because the row may be rebound to another
            // request before the callback runs.
            string requestPlayerId = playerId;
            PlayerManager.instance.AcceptFriendRequest(requestPlayerId, (isSuccess, message) =>
            {
                if (isSuccess)
                {
                    PlayerManager.instance.GetLanguageCodeOfPlayer(requestPlayerId, (isLangSuccess, langCode) =>
                    {
                        OneSignalManager.Instance.SendPushNotificationToUser(requestPlayerId, ProfileManager.Instance.currentProfile.profileName,
                            langCode,  MessageType.AcceptFriendRequest, "ACCEPT YOUR FRIEND REQUEST");
                    });
                }

                // These steps run on success and on failure alike, so the popup closes and the
                // request list reloads after either outcome.
                AdditiveUIManager.instance.loadingPopup.HideView();
                UIManager.Instance.friendView.friendRequestTabView.RefreshList();
                Debug.Log(message);
            });
        }

        public void OnRejectFriendRequest()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"), false, 1.5f);
            PlayerManager.instance.RemoveFriendFromFriendList(playerId, (isSuccess, message) =>
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                UIManager.Instance.friendView.friendRequestTabView.RefreshList();
                Debug.Log(message);
            });
        }

        public void OnPlayerButton()
        {
            UIManager.Instance.playerProfileView.ShowProfilebyId(playerId, playerName);
        }
    }
}
