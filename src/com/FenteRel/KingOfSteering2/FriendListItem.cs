/*
 * One row of the friend list, filled by SetPlayerData or by ScrollCellIndex from an index into
 * PlayerManager's current friends list. It shows the id, the name, a status colour, the
 * play-with-friend button, and an unread badge read from TextChatManager's per-player counter.
 * While enabled, status-change events from TextChatManager recolour the row. Buttons open the
 * chat, the profile or a menu, or remove the friend and then refresh the list tab.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
namespace com.FenteRel.KingOfSteering2
{
    public partial class FriendListItem : MonoBehaviour
    {
        [SerializeField] public Text playerIdText;
        [SerializeField] public Text playerNameText;
        [SerializeField] public Image friendStatImage;
        [SerializeField] public Text totalMessagesCountText;
        [SerializeField] private GameObject messageBadgeObj;
        [SerializeField] private GameObject playWtihFriendButton;

        private PlayerFreind thisFriendInfo;

        // Message Badge(Counter)
        private int _messageCount = 0;
        /// <summary>
        /// Setting the count updates the badge text and visibility. Setting zero also drops this
        /// friend's entry from the shared counter and has FriendView recount its badges, so
        /// thisFriendInfo must already be set.
        /// </summary>
        public int MessageCount
        {
            get => _messageCount;
            set
            {
                _messageCount = value;
                totalMessagesCountText.text = _messageCount.ToString();
                messageBadgeObj.SetActive(_messageCount > 0);
                if (_messageCount == 0)
                {
                    if (TextChatManager.Instance.privateMessageCounter.ContainsKey(thisFriendInfo.playerId))
                    {
                        TextChatManager.Instance.privateMessageCounter.Remove(thisFriendInfo.playerId);
                    }
                    UIManager.Instance.friendView.UpdateMessageBadgeCounter();
                }
            }
        }
        
        Color friendStatOnlineColor = Color.green;
        Color friendStatOfflineColor = Color.red;
        Color friendStatIngameColor = Color.yellow;

        private void OnEnable()
        {
            TextChatManager.onFriendStatusChanged += TextChatManagerOnOnFriendStatusChanged;
        }

        private void OnDisable()
        {
            TextChatManager.onFriendStatusChanged -= TextChatManagerOnOnFriendStatusChanged;
        }

        private void TextChatManagerOnOnFriendStatusChanged(string friendid)
        {
            // The event can arrive before SetPlayerData has run, while thisFriendInfo is still
            // null.
            if (thisFriendInfo != null)
            {
                if (thisFriendInfo.playerId.Equals(friendid))
                {
                    SetFriendStatus();
                }
            }
        }

        public void SetPlayerData(PlayerFreind info)
        {
            // Stored before MessageCount is assigned below, since the setter reads the player id.
            thisFriendInfo = info;
            playerIdText.text = info.playerId;
            playerNameText.text = LocalizationManager.ApplyRTLfix(info.playerName);
            SetFriendStatus();
            MessageCount = TextChatManager.Instance.privateMessageCounter.ContainsKey(thisFriendInfo.playerId)
                ? TextChatManager.Instance.privateMessageCounter[thisFriendInfo.playerId]
                : 0;
        }

        void SetFriendStatus()
        {
            // Only online friends get the play-with-friend button; status values outside the enum
            // throw.
            switch (thisFriendInfo.status)
            {
                case FriendStatus.Offline:
                    friendStatImage.color = friendStatOfflineColor;
                    playWtihFriendButton.SetActive(false);
                    break;
                case FriendStatus.Online:
                    friendStatImage.color = friendStatOnlineColor;
                    playWtihFriendButton.SetActive(true);
                    break;
                case FriendStatus.InGame:
                    friendStatImage.color = friendStatIngameColor;
                    playWtihFriendButton.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ScrollCellIndex(int idx)
        {
            // idx must be a valid index into currentsfriendsList.
            SetPlayerData(PlayerManager.instance.currentsfriendsList[idx]);
        }

        public void OnMessageButton()
        {
            // Clearing the count removes this friend's unread entry before the chat opens.
            MessageCount = 0;
            UIManager.Instance.friendChatChatView.ShowView(thisFriendInfo.playerId, thisFriendInfo.playerName );
        }
        
        public void OnRemoveButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING"), false, 1.5f);
            // The callback always hides the loading popup and refreshes the list. Only on success
            // is the removed friend sent a RemoveFriend private message.
            PlayerManager.instance.RemoveFriendFromFriendList(thisFriendInfo.playerId,
            (isSuccess, message) =>
            {
                if (isSuccess)
                {
                    TextChatManager.Instance.SendPrivateMessageToUpdatePlayerData(thisFriendInfo.playerId, MessageType.RemoveFriend, string.Empty);
                }
                Debug.Log(message);
                AdditiveUIManager.instance.loadingPopup.HideView();
                UIManager.Instance.friendView.friendListTabView.RefreshList();
            });
        }

        public void OnMenuButton()
        {
            UIManager.Instance.friendView.friendListTabView.ShowMenuPopupForPlayerId(thisFriendInfo);
        }
        
        
        public void OnPlayerButton()
        {
            UIManager.Instance.playerProfileView.ShowProfilebyId(thisFriendInfo.playerId, thisFriendInfo.playerName, null);
        }
    }
}
