using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Keeps track of the character's health and handles applying damage to the character.
    /// </summary>
    public class CharacterHealth : Opsive.ThirdPersonController.CharacterHealth
    {
    }
}
