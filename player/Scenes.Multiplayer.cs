using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A level as a networked match builds it.</summary>
        static void Multiplayer()
        {
        }
    }
}
