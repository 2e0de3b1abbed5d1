/*
 * Friends screen with three tabs: friend list, requests and search. ShowView selects the list tab
 * and refreshes the badges. If PlayerManager holds no friends yet, it shows a loading popup and
 * loads the list before showing the tab; if the load fails, no tab is shown. ShowSelectedTab is
 * where tabs switch: it resets every button colour, closes the list tab's popup, hides all tabs,
 * then shows and highlights the selected one with its translated title. List rows call
 * UpdateMessageBadgeCounter when their unread count is cleared.
 */
using System;
using I2.Loc;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class FriendView : MonoBehaviour
    {
        /// <summary>
        /// Which tab ShowSelectedTab displays; the tab buttons set it before calling it.
        /// </summary>
        public SelectedFriendTab selectedFriendTab;

        public Text titleText;

        // Tab Views
        [SerializeField] public FriendListTabView friendListTabView;
        [SerializeField] public FriendRequestTabView friendRequestTabView;
        [SerializeField] public FriendSearchTabView friendsearchTabView;
        
        // Tab Buttons
        [SerializeField] public Image friendListButton;
        [SerializeField] public Image friendRequestButton;
        [SerializeField] public Image friendsearchButton;

        [SerializeField] public Color selectedColor;
        [SerializeField] public Color normalColor;
        
        // Message Badge(Counter)
        [SerializeField] public Text totalMessagesCountText;
        [SerializeField] public Text friendRequestCountText;
        [SerializeField] private GameObject messageBadgeObj;
        [SerializeField] private GameObject friendRequestBadgeObj;

        private int _messageCount = 0;
        private int _friendRequestCount = 0;
        /// <summary>
        /// Number shown on the message badge; the badge is visible only above zero.
        /// </summary>
        public int MessageCount
        {
            get => _messageCount;
            set
            {
                _messageCount = value;
                totalMessagesCountText.text = _messageCount.ToString();
                messageBadgeObj.SetActive(_messageCount > 0);
            }
        }
        public int FriendRequestCount
        {
            get => _friendRequestCount;
            set
            {
                _friendRequestCount = value;
                friendRequestCountText.text = _friendRequestCount.ToString();
                friendRequestBadgeObj.SetActive(_friendRequestCount > 0);
            }
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            selectedFriendTab = SelectedFriendTab.FriendList;
            // Badges are refreshed before any loading, from the counts held at that moment.
            UpdateMessageBadgeCounter();
            // The friend list is fetched only when it is empty; a non-empty list is shown as held.
            if (PlayerManager.instance.friendList.Count == 0)
            {
                AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"), false, 1.5f);
                PlayerManager.instance.UpdateFriendList((isSuccess) =>
                {
                    // The loading popup is hidden on both outcomes.
                    AdditiveUIManager.instance.loadingPopup.HideView();
                    if (isSuccess)
                    {
                        ShowSelectedTab();
                    }
                    else
                    {
                        Debug.Log("Failed To Losd Friends");
                    }
                });
            }
            else
            {
                ShowSelectedTab();
            }
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        public void UpdateMessageBadgeCounter()
        {
            // Counts entries in the per-player counter, so this is the number of friends with
            // unread messages, not a message total: two friends with 3 and 5 unread give 2.
            MessageCount = TextChatManager.Instance.privateMessageCounter.Count;
            FriendRequestCount = PlayerManager.instance.friendRequestList.Count;
        }

        void SetAllButtonsDefault()
        {
            friendListButton.color = normalColor;
            friendRequestButton.color = normalColor;
            friendsearchButton.color = normalColor;
        }
        
        void DisablePopup()
        {
            friendListTabView.DisablePopup();
        }

        void ShowSelectedTab()
        {
            SetAllButtonsDefault();
            // Any open popup from the list tab is closed before switching tabs.
            DisablePopup();
            friendListTabView.HideView();
            friendRequestTabView.HideView();
            friendsearchTabView.HideView();
            switch (selectedFriendTab)
            {
                case SelectedFriendTab.FriendList:
                    friendListButton.color = selectedColor;
                    titleText.text = LocalizationManager.GetTermTranslation("FIREND LIST");
                    friendListTabView.ShowView();
                    break;
                case SelectedFriendTab.FriendRequest:
                    // Opening the requests tab clears its badge; the next
                    // UpdateMessageBadgeCounter sets it back to the request list's count.
                    FriendRequestCount = 0;
                    friendRequestButton.color = selectedColor;
                    titleText.text = LocalizationManager.GetTermTranslation("FIREND REQUEST");
                    friendRequestTabView.ShowView();
                    break;
                case SelectedFriendTab.FriendSearch:
                    friendsearchButton.color = selectedColor;
                    titleText.text = LocalizationManager.GetTermTranslation("FIREND SEARCH");
                    friendsearchTabView.ShowView();
                    break;
                default:
                    // Values outside the enum throw after all tabs have already been hidden.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Button Actions
        /// </summary>
        public void OnFriendListButton()
        {
            // Pressing the tab that is already shown does nothing, so the tab is not rebuilt.
            if (selectedFriendTab == SelectedFriendTab.FriendList)
            {
                return;
            }

            selectedFriendTab = SelectedFriendTab.FriendList;
            ShowSelectedTab();
        }

        public void OnFriendRequestButton()
        {
            if (selectedFriendTab == SelectedFriendTab.FriendRequest)
            {
                return;
            }

            selectedFriendTab = SelectedFriendTab.FriendRequest;
            ShowSelectedTab();
        }
        
        public void OnFriendSearchButton()
        {
            if (selectedFriendTab == SelectedFriendTab.FriendSearch)
            {
                return;
            }

            selectedFriendTab = SelectedFriendTab.FriendSearch;
            ShowSelectedTab();
        }

        public void OnCloseButton()
        {
            // Closing also shows the main view.
            HideView();
            UIManager.Instance.mainView.ShowView();
        }
    }
}
