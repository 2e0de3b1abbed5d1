/*
 * Static event hub between the network backend and the rest of the game. PUNListener and
 * PUNController call the Raise methods when Photon reports connection, lobby, room and player
 * changes, so any code can subscribe without holding a reference to the backend. Because the
 * events are static they outlive scenes, so subscribers must remove their handlers, as
 * PUNController does in OnDisable, or stay referenced.
 */
using UnityEngine;

namespace com.FenteRel.Network
{
    public class NetworkListener
    {
        public delegate void OnConnectionSuccess();
        public static event OnConnectionSuccess onConnectionSuccess;

        public delegate void OnConnectionFail(string cause);
        /// <summary>
        /// cause is either "Retry" from PUNController.Connect or the name of Photon's
        /// DisconnectCause from PUNListener.
        /// </summary>
        public static event OnConnectionFail onConnectionFail;

        public delegate void OnDisconnectedFromNetwork();
        public static event OnDisconnectedFromNetwork onDisconnectedFromNetwork;

        public delegate void OnJoinLobby();
        public static event OnJoinLobby onJoinLobby;

        public delegate void OnLeftLobby();
        public static event OnLeftLobby onLeftLobby;

        public delegate void OnCreatedRoom();
        public static event OnCreatedRoom onCreatedRoom;

        public delegate void OnCreateRoomFailed ();
        public static event OnCreateRoomFailed onCreateRoomFailed;

        public delegate void OnJoinedRoom();
        public static event OnJoinedRoom onJoinedRoom;

        public delegate void OnLeftRoom();
        public static event OnLeftRoom onLeftRoom;

        public delegate void OnJoinRoomFail(string message);
        public static event OnJoinRoomFail onJoinRoomFail;

        public delegate void OnReceiveRoomUpdate(NetworkRoom[] rooms);
        /// <summary>
        /// Receives the exact array built in PUNListener.OnRoomListUpdate for a single Photon
        /// update; earlier lists are not merged in.
        /// </summary>
        public static event OnReceiveRoomUpdate onReceiveRoomUpdate;

        public delegate void OnPlayerConnectedToRoom(NetworkPlayer player);
        public static event OnPlayerConnectedToRoom onPlayerConnectedToRoom;

        public delegate void OnPlayerDisconnectedFromRoom(NetworkPlayer player);
        public static event OnPlayerDisconnectedFromRoom onPlayerDisconnectedFromRoom;

        public delegate void OnStartGame();
        /// <summary>
        /// Raised by the StartNewGame RPC; PUNController handles it by loading the "Test" scene.
        /// </summary>
        public static event OnStartGame onStartGame;

        #region "Raise Event"

        public static void RaiseOnConnectionSuccess()
        {
            // The null check is needed because invoking an event with no subscribers throws
            // NullReferenceException, and the same guard appears in every Raise method. Handlers
            // run synchronously in subscription order, and one that throws stops the rest and
            // propagates to the caller.
            if (onConnectionSuccess != null)
                onConnectionSuccess();
        }

        public static void RaiseOnConnectionFail(string cause)
        {
            if (onConnectionFail != null)
                onConnectionFail(cause);
        }

        public static void RaiseOnDisconnectedFromNetwork()
        {
            if (onDisconnectedFromNetwork != null)
                onDisconnectedFromNetwork();
        }

        public static void RaiseOnJoinLobby()
        {
            if (onJoinLobby != null)
                onJoinLobby();
        }

        public static void RaiseOnLeftLobby()
        {
            if (onLeftLobby != null)
                onLeftLobby();
        }

        public static void RaiseOnCreatedRoom()
        {
            if (onCreatedRoom != null)
                onCreatedRoom();
        }

        /// <summary>
        /// Carries no reason; PUNListener only logs Photon's return code and message.
        /// </summary>
        public static void RaiseOnCreateRoomFailed ()
        {
            if (onCreateRoomFailed != null)
                onCreateRoomFailed();
        }

        public static void RaiseOnJoinedRoom()
        {
            if (onJoinedRoom != null)
                onJoinedRoom();
        }

        public static void RaiseOnLeftRoom()
        {
            if (onLeftRoom != null)
                onLeftRoom();
        }

        public static void RaiseOnJoinRoomFail(string message)
        {
            if (onJoinRoomFail != null)
                onJoinRoomFail(message);
        }

        public static void RaiseOnReceiveRoomUpdate(NetworkRoom[] rooms)
        {
            if (onReceiveRoomUpdate != null)
                onReceiveRoomUpdate(rooms);
        }

        public static void RaiseOnPlayerConnectedToRoom(NetworkPlayer player)
        {
            if (onPlayerConnectedToRoom != null)
                onPlayerConnectedToRoom(player);
        }

        /// <summary>
        /// Fires onPlayerDisconnectedFromRoom; PUNListener calls it from OnPlayerLeftRoom.
        /// </summary>
        public static void RaiseOnPlayerDisconnectedToRoom(NetworkPlayer player)
        {
            if (onPlayerDisconnectedFromRoom != null)
                onPlayerDisconnectedFromRoom(player);
        }

        public static void RaiseOnStartGame()
        {
            if (onStartGame != null)
                onStartGame();
        }

        #endregion
    }

} // namespace : com.FenteRel.Network;
