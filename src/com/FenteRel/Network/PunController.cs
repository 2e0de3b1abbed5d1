/*
 * Photon implementation of INetwork, attached to the manager's GameObject by NetworkFectory.
 * Commands go straight to PhotonNetwork and return at once; their outcomes arrive later as Photon
 * callbacks that PUNListener turns into NetworkListener events. Player and CurrentRoom wrap
 * Photon's local player and room in reused wrappers that are refreshed on each read. Room
 * creation, custom room queries and lobby joins all name the same SQL lobby, so rooms created here
 * are the ones the level filter finds.
 */
using System.Collections.Generic;

using UnityEngine;

using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using I2.Loc;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network
{
    public class PUNController : MonoBehaviourPunCallbacks, INetwork
    {
        private NetworkPlayer player;
        private NetworkRoom room;

        void Start()
        {
            // With this on, when the master client calls PhotonNetwork.LoadLevel, the other
            // clients in the room load the same scene.
            PhotonNetwork.AutomaticallySyncScene = true;
        }

        void Update()
        {
        }

        private void OnEnable()
        {
            RegisterListeners();
        }

        private void OnDisable()
        {
            DeRegisterListeners();
        }

        #region "INetwork Implementation"
        public NetworkPlayer Player
        {
            get
            {
                if (player == null)
                    player = new NetworkPlayer();

                // Refreshed on every read, so the same wrapper reflects the current nickname and
                // master-client flag.
                player.SetFromPUNPlayer(PhotonNetwork.LocalPlayer);
                
                return player;
            }
        }

        public NetworkRoom CurrentRoom
        {
            get
            {
                // The wrapper is created only after a room has been joined. After leaving, the old
                // instance is dropped and null is returned.
                if (PhotonNetwork.CurrentRoom == null)
                    room = null;
                else if (room == null)
                    room = new NetworkRoom();

                if (room != null)
                {
                    room.SetFromPUNRoom(PhotonNetwork.CurrentRoom);
                }

                return room;
            }
        }

        public void Connect(string userId, string version)
        {
            try
            {
                Debug.Log("Reachability : " + Application.internetReachability);

                // When offline, this fails straight away with "Retry" instead of attempting a
                // connection; exceptions from the connect path take the same route.
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Debug.Log("Connect Request Accepted");

                    PhotonNetwork.LocalPlayer.NickName = userId;
                    // The fixed region comes from the game settings. Success is not known here;
                    // PUNListener.OnConnectedToMaster reports it later.
                    PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = DataManager.Instance.gameSettings.PhotonRegion;
                    PhotonNetwork.ConnectUsingSettings();
                }
                else
                {
                    PhotonNetwork.Disconnect();
                    NetworkListener.RaiseOnConnectionFail("Retry");
                }
            }
            catch (System.Exception)
            {
                PhotonNetwork.Disconnect();
                NetworkListener.RaiseOnConnectionFail("Retry");
            }
        }

        public void JoinLobby()
        {
            TypedLobby lobby = new TypedLobby("KOSLobby", LobbyType.SqlLobby);
            PhotonNetwork.JoinLobby(lobby);
        }

        public void CreateRoom(string roomName, byte maxUser, Dictionary<string, int> roomProperty)
        {
            Hashtable properties = new Hashtable();
            foreach (var item in roomProperty)
            {
                properties.Add(item.Key, item.Value);
            }

            // C0 and C1 are exposed to the lobby so they can be used in SQL filters.
            // GetCustomRoomListByLevel matches on C0, so a room's level must be stored under key
            // C0 to be found.
            RoomOptions roomOptions = new RoomOptions() { MaxPlayers = maxUser, CustomRoomProperties = properties, CustomRoomPropertiesForLobby = new string[] { "C0", "C1" } };
            TypedLobby lobby = new TypedLobby("KOSLobby", LobbyType.SqlLobby);
            PhotonNetwork.CreateRoom(roomName, roomOptions, lobby);
        }

        public void JoinRoom(string roomName)
        {
            PhotonNetwork.JoinRoom(roomName);
        }

        public void LeaveRoom(string roomName)
        {
            PhotonNetwork.LeaveRoom();
        }

        public NetworkRoom[] GetRoomList()
        {
            // Always empty; room data reaches callers through onReceiveRoomUpdate instead.
            return new NetworkRoom[0];
        }

        public bool GetCustomRoomListByLevel(int levelNumber)
        {
            TypedLobby lobby = new TypedLobby("KOSLobby", LobbyType.SqlLobby);
            // For example, level 3 gives the filter "C0 = 3". The result only says whether the
            // request was sent; the rooms arrive via OnRoomListUpdate.
            string lobbyFilter = "C0 = " + levelNumber;
            return PhotonNetwork.GetCustomRoomList(lobby, lobbyFilter);
        }

        public NetworkPlayer[] GetPlayerList()
        {
            // Builds fresh wrappers on each call, so the array is a snapshot of
            // PhotonNetwork.PlayerList at that moment.
            NetworkPlayer[] players = new NetworkPlayer[PhotonNetwork.PlayerList.Length];

            for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
            {
                players[i] = new NetworkPlayer();
                players[i].SetFromPUNPlayer(PhotonNetwork.PlayerList[i]);
            }

            return players;
        }

        public void StartGame()
        {
            AdditiveUIManager.instance.loadingView.ShowView(LocalizationManager.GetTermTranslation("LOADING"));

            // The coroutine waits one second after the loading view is shown, then loads the
            // selected city scene, which AutomaticallySyncScene carries to the other clients.
            StartCoroutine("WaitAndLoadNetworkScene");
        }

        public void Disconnect()
        {
            PhotonNetwork.Disconnect();
        }

        public void UpdateNetwork()
        {
        }

        public void AssignObserver()
        {
            if (this.photonView != null)
            {
                // Sets a fixed ViewID of 1 and observes the controller and its PUNListener;
                // nothing happens when the GameObject has no PhotonView.
                this.photonView.ViewID = 1;
                this.photonView.ObservedComponents = new List<Component>();
                this.photonView.ObservedComponents.Add(this); // PunController
                this.photonView.ObservedComponents.Add(this.GetComponent<PUNListener>());
            }
        }
        #endregion 

        #region "Private Method"

        private void RegisterListeners()
        {
            // Registered in OnEnable and removed in OnDisable, so the static event does not keep
            // calling a disabled or destroyed controller.
            NetworkListener.onStartGame += NetworkListener_onStartGame;
        }

        private void DeRegisterListeners()
        {
            NetworkListener.onStartGame -= NetworkListener_onStartGame;
        }

        private System.Collections.IEnumerator WaitAndLoadNetworkScene()
        {
            yield return new WaitForSeconds(1.0f);

            PhotonNetwork.LoadLevel(SceneController.Instance.SelectedNetworkCityScene);

        }

        #endregion

        #region "Network Callback"

        private void NetworkListener_onStartGame()
        {
            Debug.Log("Load Game Play");

            PhotonNetwork.LoadLevel("Test");
        }

        #endregion
    }
} // namespace : com.FenteRel.Network
