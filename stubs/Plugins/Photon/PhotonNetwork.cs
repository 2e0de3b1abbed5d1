// Stand-in for Photon PUN's PhotonNetwork: an in-process server for one local client (connect, lobby, room list, rooms, scene loads, network instantiation); replies and callbacks arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public class ServerSettings { public AppSettings AppSettings = new AppSettings(); }

    public static class PhotonNetwork
    {
        internal static readonly List<Room> rooms = new List<Room>();
        internal static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        static readonly List<GameObject> instantiated = new List<GameObject>();
        static bool connecting, connected;
        static TypedLobby lobby;
        static int lastViewId;
        static PhotonHandler handler;

        public static ServerSettings PhotonServerSettings = new ServerSettings();
        public static bool AutomaticallySyncScene { get; set; }
        /// <summary>
        /// It is stored but never read here, while in PUN it sets how many times a second outgoing
        /// packages are sent.
        /// </summary>
        public static int SendRate { get; set; } = 30;
        public static int SerializationRate { get; set; } = 10;
        public static Player LocalPlayer { get; private set; } = new Player("", true);
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsConnectedAndReady => connected;
        public static Room CurrentRoom => LocalPlayer.room;
        public static bool InRoom => CurrentRoom != null;
        public static bool IsMasterClient => LocalPlayer.IsMasterClient;
        public static Player MasterClient => CurrentRoom != null && CurrentRoom.players.TryGetValue(CurrentRoom.masterActor, out var p) ? p : null;
        public static Player[] PlayerList => CurrentRoom?.players.Values.ToArray() ?? new Player[0];
        /// <summary>Players in rooms and on the master server.</summary>
        public static int CountOfPlayers => rooms.Sum(r => r.PlayerCount) + (connected && !InRoom ? 1 : 0);
        /// <summary>Every reply of the in-process server arrives on the next frame.</summary>
        public static int GetPing() => (int)(Time.unscaledDeltaTime * 1000);

        internal static void Later(Action work) => EngineHost.Later(work);
        internal static void Each(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (var t in targets.ToArray())
                if (t) try { call(t); } catch (Exception e) { Debug.LogException(e); }
        }
        static bool Refuse(string what)
        {
            Debug.LogError("PhotonNetwork: " + what + " can't be done now: " + (InRoom ? "in a room." : connected ? "not in a room." : "not connected."));
            return false;
        }

        public static bool ConnectUsingSettings()
        {
            // PhotonServerSettings are not read, so no AppId or region is needed to connect.
            if (connected || connecting) return Refuse("ConnectUsingSettings");
            connecting = true;
            Later(() =>
            {
                if (!connecting) return;
                connecting = false;
                connected = true;
                Each(t => t.OnConnected());
                Each(t => t.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (!connected && !connecting) return;
            connecting = false;
            Later(() =>
            {
                if (InRoom) Leave();
                connected = false;
                lobby = null;
                Each(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby(TypedLobby typedLobby)
        {
            if (!connected || InRoom) return Refuse("JoinLobby");
            Later(() =>
            {
                if (!connected || InRoom) return;
                lobby = typedLobby ?? new TypedLobby("", LobbyType.Default);
                Each(t => t.OnJoinedLobby());
                var list = Listed(lobby, null);
                // Each call sends the full listed set, and a closed room simply drops out. PUN
                // sends only changed entries after the first list and flags removed rooms with
                // RemovedFromList.
                Each(t => t.OnRoomListUpdate(list));
            });
            return true;
        }

        /// <summary>Rooms of an SQL lobby whose listed properties match a filter of the form "C0 = 1 AND C1 = 2".</summary>
        public static bool GetCustomRoomList(TypedLobby typedLobby, string sqlLobbyFilter)
        {
            if (!connected || InRoom || typedLobby == null || typedLobby.Type != LobbyType.SqlLobby) return Refuse("GetCustomRoomList");
            var terms = new Dictionary<string, string>();
            foreach (var term in Regex.Split(sqlLobbyFilter ?? "", @"\s+AND\s+", RegexOptions.IgnoreCase).Where(s => s.Trim() != ""))
            {
                // Only name = value terms joined by AND parse here. Comparisons such as < or >, OR
                // and parentheses, which Photon's SQL lobby filters accept, make this call fail.
                var m = Regex.Match(term, @"^\s*(\w+)\s*=\s*'?([^']*?)'?\s*$");
                if (!m.Success) { Debug.LogError("PhotonNetwork.GetCustomRoomList: unsupported filter '" + term + "'"); return false; }
                terms[m.Groups[1].Value] = m.Groups[2].Value;
            }
            Later(() =>
            {
                var list = Listed(typedLobby, terms);
                Each(t => t.OnRoomListUpdate(list));
            });
            return true;
        }

        static List<RoomInfo> Listed(TypedLobby inLobby, Dictionary<string, string> terms) => rooms
            .Where(r => r.IsVisible && r.lobby.Same(inLobby)).Select(r => r.ListEntry())
            .Where(info => terms == null || terms.All(t => Convert.ToString(info.CustomProperties[t.Key]) == t.Value)).ToList();

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            if (!connected || InRoom) return Refuse("CreateRoom");
            Later(() =>
            {
                roomName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
                if (rooms.Any(r => r.Name == roomName))
                {
                    Each(t => t.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
                    return;
                }
                var room = new Room(roomName, roomOptions, typedLobby);
                rooms.Add(room);
                Enter(room);
                Each(t => t.OnCreatedRoom());
                Each(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!connected || InRoom) return Refuse("JoinRoom");
            Later(() =>
            {
                var room = rooms.FirstOrDefault(r => r.Name == roomName);
                var (code, why) = room == null ? ((short)32758, "Game does not exist") : !room.IsOpen ? ((short)32764, "Game closed") : room.Full ? ((short)32765, "Game full") : ((short)0, null);
                if (why != null) { Each(t => t.OnJoinRoomFailed(code, why)); return; }
                Enter(room);
                Each(t => t.OnJoinedRoom());
            });
            return true;
        }

        static void Enter(Room room)
        {
            lobby = null;
            room.Add(LocalPlayer);
            if (!handler)
            {
                var go = new GameObject("PhotonMono");
                Object.DontDestroyOnLoad(go);
                handler = go.AddComponent<PhotonHandler>();
            }
        }

        public static bool LeaveRoom()
        {
            if (!InRoom) return Refuse("LeaveRoom");
            Later(() =>
            {
                if (!InRoom) return;
                Leave();
                // Back on the master server after a reconnection, which takes a moment.
                EngineHost.After(0.5f, () => { if (connected && !InRoom) Each(t => t.OnConnectedToMaster()); });
            });
            return true;
        }

        /// <summary>Leaves the room (an empty room closes) and destroys what this client instantiated in it.</summary>
        static void Leave()
        {
            var room = CurrentRoom;
            room.Remove(LocalPlayer);
            if (room.PlayerCount == 0) rooms.Remove(room);
            // Objects that PhotonServer.Instantiate made for other players stay, whereas PUN
            // destroys every networked object locally on leaving a room.
            foreach (var go in instantiated) if (go) Object.Destroy(go);
            instantiated.Clear();
            Each(t => t.OnLeftRoom());
        }

        /// <summary>
        /// The level loads only locally: AutomaticallySyncScene is ignored and the message queue is
        /// not paused. PUN passes the master client's level to the room.
        /// </summary>
        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

        /// <summary>Instantiates a prefab from Resources; its PhotonViews get new view ids and this client as owner before they wake.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            // The group argument is ignored, so interest groups have no effect.
            if (!InRoom) { Refuse("Instantiate"); return null; }
            var go = Instantiate(LocalPlayer, prefabName, position, rotation, data);
            if (go) instantiated.Add(go);
            return go;
        }

        internal static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
        {
            var prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab '" + prefabName + "' in Resources."); return null; }
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            var go = Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(wasActive);
            foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = owner.ActorNumber * 1000 + ++lastViewId;
                view.owner = owner;
                view.InstantiationData = data;
            }
            go.SetActive(wasActive);
            return go;
        }

        public static void Destroy(GameObject targetGo)
        {
            // No ownership check is made and nothing is sent to others. PUN refuses, with an
            // error, to destroy a networked object for a client that is neither its owner nor the
            // master client.
            instantiated.Remove(targetGo);
            Object.Destroy(targetGo);
        }

        /// <summary>Calls OnPhotonSerializeView with a writing stream on the observed components of this client's views, SerializationRate times a second.</summary>
        internal static void Serialize()
        {
            foreach (var view in Object.FindObjectsOfType<PhotonView>())
            {
                if (!view.IsMine || view.Synchronization == ViewSynchronization.Off) continue;
                // The written stream is discarded, since no other client reads it.
                var stream = new PhotonStream(true);
                var info = new PhotonMessageInfo(LocalPlayer, view);
                var observed = view.ObservedComponents?.Count > 0 ? view.ObservedComponents.ToArray() : view.GetComponents<Component>();
                foreach (var c in observed)
                    if (c && c is IPunObservable o) try { o.OnPhotonSerializeView(stream, info); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            if (InRoom) CurrentRoom.Remove(LocalPlayer);
            rooms.Clear();
            instantiated.Clear();
            connecting = connected = false;
            lobby = null;
        }
    }

    class PhotonHandler : MonoBehaviour
    {
        float next;
        void Update()
        {
            if (!PhotonNetwork.InRoom || Time.time < next) return;
            next = Time.time + 1f / Math.Max(1, PhotonNetwork.SerializationRate);
            PhotonNetwork.Serialize();
        }
    }

    /// <summary>Test surface of the in-process server: what other clients would do to it.</summary>
    public static class PhotonServer
    {
        /// <summary>A room that another player made and is in.</summary>
        public static Room AddRoom(string name, string ownerNickName, RoomOptions options, TypedLobby lobby)
        {
            var room = new Room(name, options, lobby);
            room.Add(new Player(ownerNickName, false));
            PhotonNetwork.rooms.Add(room);
            return room;
        }

        /// <summary>Another player enters the room; the local client, when in it, hears of it on the next frame.</summary>
        public static Player Join(Room room, string nickName)
        {
            var player = new Player(nickName, false);
            room.Add(player);
            if (PhotonNetwork.CurrentRoom == room) PhotonNetwork.Later(() => PhotonNetwork.Each(t => t.OnPlayerEnteredRoom(player)));
            return player;
        }

        /// <summary>What another player in the local client's room instantiates: this client's copy, owned by that player.</summary>
        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation) =>
            PhotonNetwork.Instantiate(owner, prefabName, position, rotation, null);

        /// <summary>An RPC that another player's copy of a view sends to this client.</summary>
        public static void RPC(PhotonView view, string methodName, params object[] parameters) => view.Run(methodName, parameters);

        /// <summary>The RPCs this client left buffered in a room for players who join later: view id, method, parameters.</summary>
        public static List<(int viewId, string method, object[] parameters)> Buffered(Room room) => room.buffered;

        /// <summary>Forgets every room and connection state, and the chat server's, for a new start.</summary>
        public static void Reset()
        {
            PhotonNetwork.Reset();
            Photon.Chat.ChatClient.Reset();
        }
    }
}
