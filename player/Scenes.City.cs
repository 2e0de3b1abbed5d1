using Photon.Pun;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The levels: one builder for each level's name; in a room the networked match is built instead.</summary>
        static void City()
        {
            if (PhotonNetwork.InRoom) { Multiplayer(); return; }
        }
    }
}
