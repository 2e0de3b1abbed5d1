/*
 * Persistent front for the network layer. It forwards every call to the INetwork the factory picks
 * in Init and pumps that backend each frame. Init must run before the first Update, since network
 * is unset until then. NetworkInitializer calls it right after AddComponent, by which time Awake
 * has already run.
 */
using System.Collections.Generic;

using UnityEngine;

namespace com.FenteRel.Network
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Instance;

        public NetworkSource networkSource = NetworkSource.UNet;

        private INetwork network;
        private string version;

        public NetworkManager() { }

        public void Awake()
        {
            Instance = this;
            // Surviving scene loads keeps the connection and room alive, and runInBackground keeps
            // updates going while the app is unfocused.
            DontDestroyOnLoad(this);
            Application.runInBackground = true;
        }

        public NetworkPlayer Player
        {
            get
            {
                return network.Player;
            }
        }

        public void Update()
        {
            network.UpdateNetwork();
        }

        public void OnApplicationQuit()
        {
            network.Disconnect();
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void Init(NetworkSource networkSource, string version)
        {
            this.networkSource = networkSource;
            this.version = version;

            InitNetwork();
        }

        public void Connect(string userId)
        {
            network.Connect(userId, version);
        }

        public void Disconnect()
        {
            network.Disconnect();
        }

        public void JoinLobby()
        {
            network.JoinLobby();
        }

        public NetworkRoom[] GetRoomList()
        {
            return network.GetRoomList();
        }

        /// <summary>
        /// Returns whether the query was issued, not the rooms themselves. With PUN, the matching
        /// rooms arrive later through onReceiveRoomUpdate.
        /// </summary>
        public bool GetCustomRoomListByLevel(int levelNumber)
        {
            return network.GetCustomRoomListByLevel(levelNumber);
        }

        public NetworkPlayer[] GetPlayerList()
        {
            return network.GetPlayerList();
        }

        public void CreateRoom(string roomName, byte maxPlayer, Dictionary<string, int> roomProperty)
        {
            network.CreateRoom(roomName, maxPlayer, roomProperty);
        }

        public void JoinRoom(string roomName)
        {
            network.JoinRoom(roomName);
        }

        public void LeaveRoom(string roomName = "")
        {
            network.LeaveRoom(roomName);
        }

        public void StartGame()
        {
            network.StartGame();
        }

        public bool AbleToStartGame()
        {
            // True only when the room is full, for example 4 of 4 players. 3 of 4, no room, or the
            // null backend (whose CurrentRoom is always null) all give false.
            if(network.CurrentRoom != null)
                return network.CurrentRoom.PlayerCount >= network.CurrentRoom.MaxPlayerCount;

            return false;
        }

        private void InitNetwork()
        {
            network = NetworkFectory.GetObject(networkSource, this.gameObject);

            NetworkFectory.SetListener(networkSource, this.gameObject);
        }
    } //NetworkManager
}
