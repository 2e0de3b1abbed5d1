/*
 * Receives Photon callbacks and relays them to NetworkListener's static events. Photon Player and
 * RoomInfo objects are converted into NetworkPlayer and NetworkRoom wrappers, so subscribers never
 * touch Photon types. Callbacks with no matching event are only logged: region lists,
 * authentication, lobby statistics, friend lists, property updates, master switches and failed
 * random joins. NetworkFectory attaches this beside PUNController for the PUN source, and the
 * StartNewGame RPC is the entry point for the game-start signal.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

namespace com.FenteRel.Network
{
    public class PUNListener : MonoBehaviourPunCallbacks
    {
        private NetworkRoom[] rooms;

        #region "MonoBehaviourPunCallbacks"

        public override void OnConnected()
        {
            Debug.Log("OnConnected");
        }

        public override void OnConnectedToMaster()
        {
            Debug.Log("OnConnectedToMaster");
            // Connection success is reported on reaching the master server, the point where lobby
            // and room operations become possible.
            NetworkListener.RaiseOnConnectionSuccess();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            Debug.Log("OnDisconnected : " + cause);

            // Every disconnect fires both events, including one the client asked for. So
            // onConnectionFail handlers also run after a deliberate Disconnect, with the cause
            // name as text.
            NetworkListener.RaiseOnDisconnectedFromNetwork();
            NetworkListener.RaiseOnConnectionFail(cause.ToString());
        }

        public override void OnRegionListReceived(RegionHandler regionHandler)
        {
            Debug.Log("OnRegionListReceived");
        }

        public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
            Debug.Log("OnCustomAuthenticationResponse");
        }

        public override void OnCustomAuthenticationFailed(string debugMessage)
        {
            Debug.Log("OnCustomAuthenticationFailed");
        }

        #endregion

        #region "MonoBehaviourPunCallbacks : Lobby"
        public override void OnJoinedLobby()
        {
            Debug.Log("OnJoinedLobby");
            NetworkListener.RaiseOnJoinLobby();
        }

        public override void OnLeftLobby()
        {
            Debug.Log("OnLeftLobby");
            NetworkListener.RaiseOnLeftLobby();
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            // A new array per callback, holding exactly the rooms in this update; an empty list
            // yields an empty array, not null.
            rooms = new NetworkRoom[roomList.Count];

            for (int i = 0; i < roomList.Count; i++)
            {
                Debug.Log(roomList[i].Name);

                rooms[i] = new NetworkRoom();
                rooms[i].SetFromPUNRoom(roomList[i]);
            }

            NetworkListener.RaiseOnReceiveRoomUpdate(rooms);
        }

        public override void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics)
        {
            Debug.Log("OnLobbyStatisticsUpdate : " + lobbyStatistics.Count);
        }

        public override void OnFriendListUpdate(List<FriendInfo> friendList)
        {
            Debug.Log("OnFriendListUpdate : " + friendList.Count);
        }
        #endregion

        #region "MonoBehaviourPunCallbacks : RoomCallback"
        public override void OnCreatedRoom()
        {
            Debug.Log("OnCreatedRoom");
            NetworkListener.RaiseOnCreatedRoom();
        }

        public override void OnCreateRoomFailed(short returnCode, string message)
        {
            Debug.Log("OnCreateRoomFailed : " + returnCode + " - " + message);
            // Only the fact of failure is passed on; the return code and message stay in the log.
            NetworkListener.RaiseOnCreateRoomFailed();
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("OnJoinedRoom");
            NetworkListener.RaiseOnJoinedRoom();
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            Debug.Log("OnJoinRoomFailed : " + returnCode + " - " + message);
            // Passes Photon's message but not the return code.
            NetworkListener.RaiseOnJoinRoomFail(message);
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            Debug.Log("OnJoinRandomFailed : " + returnCode + " - " + message);
        }

        public override void OnLeftRoom()
        {
            Debug.Log("OnLeftRoom");
            NetworkListener.RaiseOnLeftRoom();
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            Debug.Log("OnPlayerEnteredRoom");

            // A new wrapper per event, copied from the Photon player at the moment of the
            // callback.
            NetworkPlayer player = new NetworkPlayer();
            player.SetFromPUNPlayer(newPlayer);

            NetworkListener.RaiseOnPlayerConnectedToRoom(player);

        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            Debug.Log("OnPlayerLeftRoom");

            NetworkPlayer player = new NetworkPlayer();
            player.SetFromPUNPlayer(otherPlayer);

            NetworkListener.RaiseOnPlayerDisconnectedToRoom(player);
        }

        public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
        {
            Debug.Log("OnRoomPropertiesUpdate");
        }

        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
            Debug.Log("OnPlayerPropertiesUpdate");
        }

        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            Debug.Log("OnMasterClientSwitched");
        }
        #endregion

        #region "Photon RPC"

        /// <summary>
        /// Callable by name through a PhotonView RPC. Every receiving client raises onStartGame,
        /// which PUNController turns into loading the "Test" scene.
        /// </summary>
        [PunRPC]
        public void StartNewGame()
        {
            Debug.Log("RPC : Start New Game");
            NetworkListener.RaiseOnStartGame();
        }

        #endregion
    }
} // namespace : com.FenteRel.Network;
