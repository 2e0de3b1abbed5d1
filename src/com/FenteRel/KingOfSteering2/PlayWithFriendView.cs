/*
 * Runs the lobby panel for a private game: the sender creates a Photon room and invites a friend,
 * and the invited player joins that room by name. Both entry methods store the scene, weather and
 * game type globally, then call ShowView, which connects first or goes straight to creating or
 * joining. Network events drive the rest: connect leads to lobby, lobby to create or join, a
 * created room sends the invite, and joins or leaves update pooled player rows and the start
 * button. Failures hide the loading popup, show a message and close the panel.
 */
using System;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2.DataApi;
using com.FenteRel.Network;
using I2.Loc;
using Newtonsoft.Json;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PlayWithFriendView : MonoBehaviour
    {
        public UIMotionTween panelTween;
        public Transform content;
        [SerializeField] private GameObject playerListObject, startGameBtnObj, messageObj;

        /// <summary>
        /// True when this client sends the request; ConnectInRoom uses it to choose creating over
        /// joining.
        /// </summary>
        private bool isRequestSender;
        /// <summary>
        /// Holds the room name: generated in CreateRoom for the sender, or received from the invite
        /// for the joiner.
        /// </summary>
        private string _roomName;
        private string _friendId;
        /// <summary>
        /// Pool of player rows: rows are hidden rather than destroyed, and AddPlayer reuses them.
        /// </summary>
        private List<PlayerView> playerElements = new List<PlayerView>();

        private void OnEnable()
        {
            // Handlers are attached only while the panel is enabled, and OnDisable removes the
            // same nine, so a disabled panel reacts to no network events.
            NetworkListener.onConnectionFail += NetworkListener_onConnectionFail;
            NetworkListener.onConnectionSuccess += NetworkListenerOnOnConnectionSuccess;
            NetworkListener.onJoinLobby += NetworkListener_onJoinLobby;
            NetworkListener.onPlayerConnectedToRoom += NetworkListener_onPlayerConnectedToRoom;
            NetworkListener.onPlayerDisconnectedFromRoom += NetworkListener_onPlayerDisconnectedFromRoom;
            NetworkListener.onCreatedRoom += NetworkListener_onCreatedRoom;
            NetworkListener.onCreateRoomFailed += NetworkListener_onCreateRoomFailed;
            NetworkListener.onJoinedRoom += NetworkListener_onJoinedRoom;
            NetworkListener.onJoinRoomFail += NetworkListener_onJoinRoomFail;
        }

        private void OnDisable()
        {
            NetworkListener.onConnectionFail -= NetworkListener_onConnectionFail;
            NetworkListener.onConnectionSuccess -= NetworkListenerOnOnConnectionSuccess;
            NetworkListener.onJoinLobby -= NetworkListener_onJoinLobby;
            NetworkListener.onPlayerConnectedToRoom -= NetworkListener_onPlayerConnectedToRoom;
            NetworkListener.onPlayerDisconnectedFromRoom -= NetworkListener_onPlayerDisconnectedFromRoom;
            NetworkListener.onCreatedRoom -= NetworkListener_onCreatedRoom;
            NetworkListener.onCreateRoomFailed -= NetworkListener_onCreateRoomFailed;
            NetworkListener.onJoinedRoom -= NetworkListener_onJoinedRoom;
            NetworkListener.onJoinRoomFail -= NetworkListener_onJoinRoomFail;
        }

        private void NetworkListener_onConnectionFail(string cause)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(
                LocalizationManager.GetTermTranslation("FAILED_TO_CONNECT_NETWORK"), true, 1.5f);
            HideView();
        }

        private void NetworkListenerOnOnConnectionSuccess()
        {
            // Connection success leads to the lobby, and only the lobby event then creates or
            // joins the room.
            NetworkManager.Instance.JoinLobby();
        }

        private void NetworkListener_onJoinLobby()
        {
            ConnectInRoom();
        }

        private void NetworkListener_onPlayerConnectedToRoom(NetworkPlayer player)
        {
            AddPlayer(player);
            SetStat();
        }

        private void NetworkListener_onPlayerDisconnectedFromRoom(NetworkPlayer player)
        {
            RemovePlayer(player);
            SetStat();
        }

        private void NetworkListener_onCreateRoomFailed()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(
                LocalizationManager.GetTermTranslation("FAILED_TO_CONNECT_NETWORK"), true, 1.5f);
            HideView();
        }

        private void NetworkListener_onCreatedRoom()
        {
            PlayWithFriendData playdata = new PlayWithFriendData()
            {
                roomName = _roomName,
                weatherIndex = DataManager.Instance.SelectedWeather,
            };

            MessageType messageType = MessageType.HighwayInvite;

            // Picks the invite type from the scene: City and Tafger have their own, Highway and
            // Main both send HighwayInvite, and any other scene throws
            // ArgumentOutOfRangeException.
            switch (SceneController.Instance.selectedSceneLevel)
            {
                case GameLevelScene.Main:
                {
                    break;
                }
                case GameLevelScene.City:
                {
                    messageType = MessageType.CityInvite;
                    break;
                }
                case GameLevelScene.Highway:
                {
                    messageType = MessageType.HighwayInvite;
                    break;
                }
                case GameLevelScene.Tafger:
                {
                    messageType = MessageType.TafgerInvite;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }


            // The invite carries playdata serialized with Json.NET, giving the friend the room
            // name and weather to join with.
            TextChatManager.Instance.SendPrivateMessageToUpdatePlayerData(_friendId, messageType, JsonConvert.SerializeObject(playdata));
            AdditiveUIManager.instance.loadingPopup.HideView();
        }

        private void NetworkListener_onJoinedRoom()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            // A joiner fills the list from the players already in the room; later arrivals come
            // through the player-connected event.
            AddPlayers(NetworkManager.Instance.GetPlayerList());
            SetStat();
        }

        private void NetworkListener_onJoinRoomFail(string message)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(message, true, 3f);
            HideView();
        }

        public void ShowPlayWithFriendViewForCreateRoom(string friendId, GameLevelScene gameScene, WeatherTypes selectedWeather)
        {
            // No room name is set here; CreateRoom generates it once the room step starts.
            _friendId = friendId; 
            isRequestSender = true;
            DataManager.Instance.gameType = DataManager.GameTye.Multiplayer;
            // Scene and weather are stored globally before ShowView, because CreateRoom and the
            // created-room handler read them back from there.
            SceneController.Instance.selectedSceneLevel = gameScene;
            DataManager.Instance.SelectedWeather = selectedWeather;
            ShowView();
        }

        public void ShowPlayWithFriendViewForJoinRoom(string roomName, WeatherTypes selectedWeather, GameLevelScene gameScene)
        {
            isRequestSender = false;
            _roomName = roomName;
            DataManager.Instance.gameType = DataManager.GameTye.Multiplayer;
            SceneController.Instance.selectedSceneLevel = gameScene;
            DataManager.Instance.SelectedWeather = selectedWeather;
            ShowView();
        }

        public void HideView()
        {
            // Every close requests leaving the room, including after a failed connect or join.
            NetworkManager.Instance.LeaveRoom(string.Empty);
            panelTween.AnimatePanelOut();
        }

        public void OnDeclinePlayWithFriend(string friendId)
        {
            TextChatManager.Instance.SendPrivateMessageToUpdatePlayerData(friendId, MessageType.DeclinePlayWithFriend, String.Empty);
        }

        void ShowView()
        {
            DataApiManager.instance.UploadCarPaintTexture();
            // The panel is activated before any network call, so OnEnable has attached the
            // handlers before connection or room events can arrive.
            gameObject.SetActive(true);
            ClearPlayerList();
            panelTween.AnimatePanelIn();
            Debug.Log("PhotonNetwork.connected : " + PhotonNetwork.IsConnectedAndReady);
            // When not connected and ready, the handlers continue the chain after Connect;
            // otherwise the room step starts at once.
            if (!PhotonNetwork.IsConnectedAndReady)
            {
                AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("CONNECTING_TO_NETWORK"), false, 1.5f);
                NetworkManager.Instance.Connect(ProfileManager.Instance.currentProfile.profileName);
            }
            else
            {
                ConnectInRoom();
            }
        }

        private void ConnectInRoom()
        {
            if (isRequestSender)
            {
                CreateRoom();
            }
            else
            {
                JoinRoom();
            }
        }

        private void CreateRoom()
        {
            var keyVal = new Dictionary<string, int>();
            // The room's custom properties hold the scene under "C0" and the weather under "C1",
            // both as integers.
            keyVal.Add("C0", (int) SceneController.Instance.selectedSceneLevel);
            keyVal.Add("C1", (int)DataManager.Instance.SelectedWeather);
            
            // The room name is the PlayFab id followed by a random number from 0 to 99999; id
            // "AB12" with 345 gives "AB12345".
            _roomName = PlayfabManager.Instance.PlayfabID + Random.Range(0, 100000);
            // Tafger rooms use their own player limit from game settings, and every other scene
            // uses MaxRoomPlayers; both are cast to byte.
            if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
            {
                NetworkManager.Instance.CreateRoom(_roomName, (byte)DataManager.Instance.gameSettings.TafgerMaxRoomPlayers, keyVal);
            }
            else
            {
                NetworkManager.Instance.CreateRoom(_roomName, (byte)DataManager.Instance.gameSettings.MaxRoomPlayers, keyVal);
            }
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("CREATING_NEW_GAME"), false, 1.5f);
        }

        private void JoinRoom()
        {
            Debug.Log("Joining in room : " + _roomName);
            NetworkManager.Instance.JoinRoom(_roomName);
            AdditiveUIManager.instance.loadingPopup.ShowView(GetJoiningInRoomString(), false, 1.5f);
        }

        string GetJoiningInRoomString()
        {
            // In English the room name follows the translated term and ends with "..."; in other
            // languages the order is reversed and "... " leads.
            return LocalizationManager.CurrentLanguage.Equals("English") ?  LocalizationManager.GetTermTranslation("JOINING_TO") + " " +_roomName + "..." :
                "... " + _roomName + " " + LocalizationManager.GetTermTranslation("JOINING_TO");
        }

        private void ClearPlayerList()
        {
            // Called on each ShowView, so a reopened panel starts with no visible rows.
            for (int i = 0; i < playerElements.Count; i++)
            {
                playerElements[i].gameObject.SetActive(false);
            }
        }

        private void AddPlayers(NetworkPlayer[] players)
        {
            for (int i = 0; i < players.Length; i++)
            {
                AddPlayer(players[i]);
            }
        }

        private void AddPlayer(NetworkPlayer player)
        {
            // The first hidden row is reused. A new row is instantiated only when every row is
            // visible, and only that path renumbers the list.
            for (int i = 0; i < playerElements.Count; i++)
            {
                if (!playerElements[i].gameObject.activeSelf)
                {
                    playerElements[i].SetPlayer(player);
                    return;
                }
            }
            CreateElement(player);
            SetListIndex();
        }

        private void RemovePlayer(NetworkPlayer player)
        {
            for (int i = 0; i < playerElements.Count; i++)
            {
                // Rows are matched by player id and only the first match is hidden; if none
                // matches, nothing is hidden and the list is just renumbered.
                if (playerElements[i].playerId == player.Id)
                {
                    playerElements[i].gameObject.SetActive(false);
                    break;
                }
            }

            SetListIndex();
        }

        private void SetListIndex()
        {
            // Numbers only visible rows, counting from 1 and skipping hidden ones: rows A, B
            // hidden, C give A "1." and C "2.".
            int number = 1;
            
            for (int i = 0; i < playerElements.Count; i++)
            {
                if (playerElements[i].gameObject.activeSelf)
                {
                    playerElements[i].listNumber.text = number + ".";
                    number++;
                }
            }
        }

        private void CreateElement(NetworkPlayer player)
        {
            var gameobj = Instantiate(playerListObject, content);
            playerElements.Add(gameobj.GetComponent<PlayerView>());
            playerElements[playerElements.Count - 1].SetPlayer(player);
        }

        private void SetStat()
        {
            // The master client sees the start button; every other client sees messageObj instead.
            if (NetworkManager.Instance.Player.IsMaster)
            {
                startGameBtnObj.SetActive(true);
                messageObj.SetActive(false);
                // The button works only with at least two players: a master alone in the room
                // (count 1) sees it but cannot press it.
                startGameBtnObj.GetComponent<Button>().interactable = PhotonNetwork.CurrentRoom.PlayerCount >= 2;
            }
            else
            {
                messageObj.SetActive(true);
                startGameBtnObj.SetActive(false);
            }
        }

        public void OnClose()
        {
            HideView();
        }

        public void OnStartGame()
        {
            NetworkManager.Instance.StartGame();
        }
    }
}
