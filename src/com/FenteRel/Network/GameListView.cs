/*
 * Room browser. While enabled it subscribes to room-list, join-success and join-failure events,
 * resets its state and asks NetworkManager for the rooms of the selected scene level. Updates are
 * merged into a cache keyed by room name. The cache feeds CurrentRooms, which in turn feeds
 * filteredNworkRoom, the subset matching the search prefix. GameElementView rows read that subset
 * by index. Typing in the search field reapplies only the filter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {


    public class GameListView : MonoBehaviour {
        public UIMotionTween panelTween;
        public Text playerCountText;
        public Text gameNameDummyText;

        /// <summary>
        /// The visible list is rebuilt from this cache after each update, so a room stays listed
        /// until an update reports it closed, hidden or removed.
        /// </summary>
        Dictionary<string, NetworkRoom> cachedRoomList = new Dictionary<string, NetworkRoom>();

        List<NetworkRoom> _currnetRooms = new List<NetworkRoom>();
        /// <summary>
        /// Subset of CurrentRooms whose names start with the search text; GameElementView rows
        /// index into this list directly.
        /// </summary>
        internal List<NetworkRoom> filteredNworkRoom = new List<NetworkRoom>();
        public LoopScrollRect loopScrollRect;
        internal List<NetworkRoom> CurrentRooms
        {
            get { return _currnetRooms; }
            // Assigning a new list resizes the scroll view to its count and refreshes the cells.
            // The size follows CurrentRooms, not the filtered list, so rows past the filtered
            // count send themselves back to the pool.
            set { _currnetRooms = value;
                loopScrollRect.totalCount = _currnetRooms.Count;
                loopScrollRect.RefreshCells();
            }
        }
        private void OnEnable()
        {
            NetworkListener.onReceiveRoomUpdate += NetworkListener_onReceiveRoomUpdate;
            NetworkListener.onJoinedRoom += NetworkListener_onJoinedRoom;
            NetworkListener.onJoinRoomFail += NetworkListener_onJoinRoomFail;
            // Every enable starts from empty lists, so rooms from an earlier visit disappear until
            // the next update arrives.
            cachedRoomList = new Dictionary<string, NetworkRoom>();
            CurrentRooms = new List<NetworkRoom>();
            filteredNworkRoom = new List<NetworkRoom>();
            // Results arrive later through onReceiveRoomUpdate, not as a return value.
            NetworkManager.Instance.GetCustomRoomListByLevel((int)SceneController.Instance.selectedSceneLevel);
            loopScrollRect.RefreshCells();
            loopScrollRect.RefillCells();
        }
        private void OnDisable()
        {
            NetworkListener.onJoinedRoom -= NetworkListener_onJoinedRoom;
            NetworkListener.onJoinRoomFail -= NetworkListener_onJoinRoomFail;
            NetworkListener.onReceiveRoomUpdate -= NetworkListener_onReceiveRoomUpdate;
        }
        private void Update()
        {
            // Rewritten every frame with Photon's count of all connected players.
            playerCountText.text = I2.Loc.LocalizationManager.GetTermTranslation("ONLINE_PLAYERS") +
                " : " + Photon.Pun.PhotonNetwork.CountOfPlayers;
        }
        public void ShowView()
        {
            gameObject.SetActive(true);
            
        }
        public void HideView()
        {
            gameObject.SetActive(false);
        }
        private List<NetworkRoom> GetFilteredRoomList()
        {
            List<NetworkRoom> templist = new List<NetworkRoom>();
            foreach (NetworkRoom room in CurrentRooms)
            {
                // Case-insensitive prefix match against the text of the dummy label. An empty
                // search text matches every room.
                if(room.Name.ToLower().StartsWith(gameNameDummyText.text.ToLower()))
                {
                    templist.Add(room);
                }
            }
            return templist;
        }
        
        public void OnClose()
        {
            HideView();
        }
        public void OnValueChange(InputField inputField)
        {
            // The RTL-fixed text goes into the dummy label, and GetFilteredRoomList reads that
            // label. The label therefore has to be set before the list is filtered.
            string strSearch = I2.Loc.LocalizationManager.ApplyRTLfix(inputField.text);
            gameNameDummyText.text = strSearch;
            filteredNworkRoom = GetFilteredRoomList();
            
            
            loopScrollRect.RefreshCells();
            loopScrollRect.RefillCells();

        }
        private void UpdateCachedRoomList(NetworkRoom[] rooms)
        {
            foreach (NetworkRoom room in rooms)
            {

                // Closed, hidden or removed rooms are dropped from the cache. Such a room that was
                // never cached is simply skipped.
                if (!room.Open || !room.Visible || room.RemovedFromList)
                {
                    if (cachedRoomList.ContainsKey(room.Name))
                    {
                        cachedRoomList.Remove(room.Name);
                    }
                }
                else
                {
                    // A room is kept only when its C0 property equals the selected scene level.
                    // Rooms without C0, or with no property dictionary, are ignored, and C0 must
                    // be a boxed int for the cast to succeed.
                    if (room.CustomProperty != null && room.CustomProperty.ContainsKey("C0") &&
                        (int)room.CustomProperty["C0"] == (int)SceneController.Instance.selectedSceneLevel)
                    {
                        // A room with the same name replaces the earlier entry, so the latest
                        // update wins.
                        if (cachedRoomList.ContainsKey(room.Name))
                        {
                            cachedRoomList[room.Name] = room;
                        }
                        else
                        {
                            cachedRoomList.Add(room.Name, room);
                        }
                    }
                    
                }
                
            }
            // The setter resizes the scroll view, and the filter is reapplied so the current
            // search text still applies to the new rooms.
            CurrentRooms = cachedRoomList.Values.ToList();
            filteredNworkRoom = GetFilteredRoomList();
            loopScrollRect.RefreshCells();
        }
        private void NetworkListener_onReceiveRoomUpdate(NetworkRoom[] rooms)
        {
            Debug.Log("NetworkListener_onReceiveRoomUpdate : " + rooms.Length);
            UpdateCachedRoomList(rooms);
        }
        private void NetworkListener_onJoinedRoom()
        {
            // Each manager is null-checked separately before use.
            if (AdditiveUIManager.instance != null)
            {
                AdditiveUIManager.instance.loadingView.HideView();
            }
            if (UIManager.Instance != null)
            {
                UIManager.Instance.gameStatView.ShowView();
            }
        }
        private void NetworkListener_onJoinRoomFail(string message)
        {
            Debug.Log("room join failed");
            AdditiveUIManager.instance.loadingView.HideView();
            // Shows the failure message from the network layer for 3 seconds.
            AdditiveUIManager.instance.messageView.ShowView(message,true,3f);
        }
    }
}
