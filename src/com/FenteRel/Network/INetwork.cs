/*
 * The contract for a multiplayer backend. It connects with a user id and version, lists lobbies,
 * rooms and players, creates, joins and leaves rooms, and starts games.
 */
using System.Collections.Generic;

namespace com.FenteRel.Network
{
    public interface INetwork
    {
        NetworkPlayer Player { get; }
        NetworkRoom CurrentRoom { get; }
        void Connect(string userId, string version);
        void JoinLobby();
        NetworkRoom[] GetRoomList();
        bool GetCustomRoomListByLevel(int levelNumber);
        NetworkPlayer[] GetPlayerList();
        /// <summary>
        /// Because maxUser is a byte, a room gets at most 255 users this way. Room properties take
        /// int values only.
        /// </summary>
        void CreateRoom(string roomName, byte maxUser, Dictionary<string, int> roomProperty);
        void JoinRoom(string roomName);
        void LeaveRoom(string roomName);
        void StartGame();
        void Disconnect();
        void UpdateNetwork();
    }
}
