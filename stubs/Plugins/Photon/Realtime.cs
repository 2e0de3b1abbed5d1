// Stand-in for Photon Realtime's data types (players, rooms, lobbies, settings) and ExitGames' Hashtable: plain state kept by the in-process server.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    /// <summary>A dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key] { get => TryGetValue(key, out var v) ? v : null; set => base[key] = value; }
    }

    /// <summary>
    /// Holds only ERROR, with value 0 here; the library's DebugLevel also has OFF, WARNING, INFO
    /// and ALL, with ERROR at 1.
    /// </summary>
    public enum DebugLevel { ERROR }
}

namespace Photon.Realtime
{
    public enum LobbyType { Default, SqlLobby }
    public enum DisconnectCause { DisconnectByClientLogic }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;
        public TypedLobby(string name, LobbyType type) { Name = name ?? ""; Type = type; }
        internal bool Same(TypedLobby other) => Name == (other?.Name ?? "") && Type == (other?.Type ?? LobbyType.Default);
    }
    public class TypedLobbyInfo : TypedLobby { public TypedLobbyInfo() : base("", LobbyType.Default) { } }
    public class RegionHandler { }
    /// <summary>
    /// Carries nothing here; Realtime's FriendInfo gives the friend's user id, online state and
    /// room.
    /// </summary>
    public class FriendInfo { }
    public class AppSettings { public string FixedRegion, AppIdChat = ""; }

    public class Player
    {
        internal Room room;
        internal Player(string nickName, bool isLocal) { NickName = nickName; IsLocal = isLocal; }
        public string NickName { get; set; }
        public int ActorNumber { get; internal set; } = -1;
        public bool IsLocal { get; }
        public bool IsMasterClient => room != null && room.masterActor == ActorNumber;
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public class RoomInfo
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; set; }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool RemovedFromList { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        internal RoomInfo() { }
    }

    /// <summary>A room of the in-process server; the client that is in it sees this same object as its CurrentRoom.</summary>
    public class Room : RoomInfo
    {
        internal readonly SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
        internal int masterActor, nextActor = 1;
        internal TypedLobby lobby;
        internal string[] lobbyProperties = new string[0];
        internal readonly List<(int, string, object[])> buffered = new List<(int, string, object[])>();

        internal Room(string name, RoomOptions options, TypedLobby lobby)
        {
            Name = name;
            this.lobby = lobby ?? new TypedLobby("", LobbyType.Default);
            if (options == null) return;
            MaxPlayers = options.MaxPlayers;
            foreach (var p in options.CustomRoomProperties ?? new Hashtable()) CustomProperties[p.Key] = p.Value;
            lobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
        }

        internal bool Full => MaxPlayers > 0 && PlayerCount >= MaxPlayers;

        internal void Add(Player p)
        {
            p.ActorNumber = nextActor++;
            p.room = this;
            players[p.ActorNumber] = p;
            PlayerCount = players.Count;
            if (masterActor == 0) masterActor = p.ActorNumber;
        }

        internal void Remove(Player p)
        {
            players.Remove(p.ActorNumber);
            PlayerCount = players.Count;
            if (masterActor == p.ActorNumber) masterActor = players.Keys.FirstOrDefault();
            p.room = null;
            p.ActorNumber = -1;
        }

        /// <summary>What a lobby lists of this room: its state and only the properties named for the lobby.</summary>
        internal RoomInfo ListEntry()
        {
            var info = new RoomInfo { Name = Name, PlayerCount = PlayerCount, MaxPlayers = MaxPlayers, IsOpen = IsOpen, IsVisible = IsVisible };
            foreach (var key in lobbyProperties) if (CustomProperties.ContainsKey(key)) info.CustomProperties[key] = CustomProperties[key];
            return info;
        }
    }
}
