/*
 * No-op INetwork used for every source without a backend. Commands do nothing and raise no events,
 * and getters return null. List queries return empty arrays so callers can loop without null
 * checks, and GetCustomRoomListByLevel reports true. Callers of Player or CurrentRoom must handle
 * null.
 */
using System.Collections.Generic;

namespace com.FenteRel.Network
{
    public class NullNetworkController : INetwork 
    {
        public NetworkPlayer Player
        {
            get
            {
                return null;
            }
        }

        public NetworkRoom CurrentRoom
        {
            get
            {
                return null;
            }
        }

        public void Connect(string userId, string version)
        {

        }

        public void JoinLobby()
        {

        }

        public NetworkRoom[] GetRoomList()
        {
            return new NetworkRoom[0];
        }

        public bool GetCustomRoomListByLevel(int levelNumber)
        {
            // Reports success even though no query is made and no room update will follow.
            return true;
        }

        public NetworkPlayer[] GetPlayerList()
        {
            return new NetworkPlayer[0];
        }

        public void CreateRoom(string roomName, byte maxUser , Dictionary<string, int> roomProperty)
        {

        }

        public void JoinRoom(string roomName)
        {

        }

        public void LeaveRoom(string roomName)
        {

        }

        public void StartGame()
        {

        }

        public void Disconnect()
        {
            
        }

        public void UpdateNetwork()
        {
            
        }
    }

}// namespace : com.FenteRel.Network
