/*
 * Shows the player's friends in a recycling scroll list, with a per-friend menu popup for starting
 * a private game. RefreshList sizes the list from PlayerManager's current friend list and then
 * rebuilds its cells. ShowMenuPopupForPlayerId remembers the chosen friend. The Highway, City and
 * Tafger handlers then pass that friend's id to the play-with-friend view.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class FriendListTabView : MonoBehaviour
    {
        public LoopScrollRect loopableFriendListScrollRect;
        /// <summary>
        /// Set only by ShowMenuPopupForPlayerId, and the play handlers read its playerId, so a menu
        /// must be opened for a friend before any play button is used.
        /// </summary>
        private PlayerFreind selectedPlyerInfo;
        [SerializeField] private GameObject friendListMenuPopup;
        private List<GameObject> friendListItemList = new List<GameObject>();
        

        public void ShowView()
        {
            gameObject.SetActive(true);
            RefreshList();
        }
        public void RefreshList()
        {
            // The count is set before the cells are rebuilt, so the list binds exactly one cell
            // per friend; an empty friend list gives zero cells.
            loopableFriendListScrollRect.totalCount = PlayerManager.instance.currentsfriendsList.Count;
            FillCategory();
        }
        public void HideView()
        {
            gameObject.SetActive(false);
        }

        public void DisablePopup()
        {
            friendListMenuPopup.SetActive(false);
        }

        public void ShowMenuPopupForPlayerId(PlayerFreind playerId)
        {
            selectedPlyerInfo = playerId;
            friendListMenuPopup.SetActive(true);
        }
        void FillCategory()
        {
            loopableFriendListScrollRect.RefreshCells();
            loopableFriendListScrollRect.RefillCells(0);

        }
        void ClearFriendList()
        {
            for (int i = 0; i < friendListItemList.Count; i++)
            {
                Destroy(friendListItemList[i]);
            }
        }
        public void HideMenuPopupForPlayerId()
        {
            friendListMenuPopup.SetActive(false);
        }

        public void OnPlaywithFriendInHighway()
        {
            HideMenuPopupForPlayerId();
            UIManager.Instance.playWithFriendView.ShowPlayWithFriendViewForCreateRoom(selectedPlyerInfo.playerId, GameLevelScene.Highway, DataManager.Instance.SelectedWeather);
        }

        public void OnPlaywithFriendInCity()
        {
            HideMenuPopupForPlayerId();
            UIManager.Instance.playWithFriendView.ShowPlayWithFriendViewForCreateRoom(selectedPlyerInfo.playerId, GameLevelScene.City, DataManager.Instance.SelectedWeather);
        }

        public void OnPlaywithFriendInTafger()
        {
            HideMenuPopupForPlayerId();
            // If the selected car is in Tafger's excluded set, a translated message shows for 1.5
            // seconds and no room is requested.
            if (DataManager.Instance.tafgerCarData.IsCarExcluded(DataManager.Instance.CarConfig.SelectedCarName))
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_IS_NOT_AVAILABLE_FOR_THIS_LEVEL"), false, 1.5f);
                Debug.Log("This car in not available for this level");
                return;
            }
            // Tafger always forces Night weather, stored globally before the room view reads it
            // back.
            DataManager.Instance.SelectedWeather = WeatherTypes.Night;
            UIManager.Instance.playWithFriendView.ShowPlayWithFriendViewForCreateRoom(selectedPlyerInfo.playerId, GameLevelScene.Tafger,  DataManager.Instance.SelectedWeather);
        }
    }
}
