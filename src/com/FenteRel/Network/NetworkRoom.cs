/*
 * Plain data holder for one network room, so the views do not work with Photon room types
 * directly. Both SetFromPUNRoom overloads copy the same fields, from a Photon RoomInfo or a Room.
 * Each uses the room name as both Id and Name, so rooms are identified by name elsewhere;
 * GameListView keys its cache on it.
 */
using System.Collections.Generic;

namespace com.FenteRel.Network {
    public class NetworkRoom {
        private string _id;
        private string _name;
        private bool _visible;
        private bool _open;
        /// <summary>
        /// The room list views read C0 from this dictionary as the scene level and C1 as the
        /// weather.
        /// </summary>
        private Dictionary<object, object> _customProperty;
        private int _maxPlayerCount;
        private int _playerCount;
        private bool _removedFromList;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public bool Open
        {
            get { return _open; }
            set { _open = value; }
        }
        public Dictionary<object, object> CustomProperty
        {
            get { return _customProperty; }
            set { _customProperty = value; }
        }
        public int MaxPlayerCount
        {
            get { return _maxPlayerCount; }
            set { _maxPlayerCount = value; }
        }
        public int PlayerCount
        {
            get { return _playerCount; }
            set { _playerCount = value; }
        }
        public bool RemovedFromList
        {
            get { return _removedFromList; }
            set { _removedFromList = value; }
        }
        public void SetFromPUNRoom(Photon.Realtime.RoomInfo room)
        {
            _id = room.Name;
            _name = room.Name;
            _visible = room.IsVisible;
            _open = room.IsOpen;
            _customProperty = room.CustomProperties;
            _maxPlayerCount = room.MaxPlayers;
            _playerCount = room.PlayerCount;
            // GameListView drops rooms with this flag from its cache.
            _removedFromList = room.RemovedFromList;
        }
        public void SetFromPUNRoom(Photon.Realtime.Room room)
        {
            _id = room.Name;
            _name = room.Name;
            _visible = room.IsVisible;
            _open = room.IsOpen;
            // The Room overload casts to RoomInfo to read CustomProperties and RemovedFromList
            // through the base type.
            _customProperty = ((Photon.Realtime.RoomInfo)room).CustomProperties;
            _maxPlayerCount = room.MaxPlayers;
            _playerCount = room.PlayerCount;
            _removedFromList = ((Photon.Realtime.RoomInfo)room).RemovedFromList;
        }
    }
}
