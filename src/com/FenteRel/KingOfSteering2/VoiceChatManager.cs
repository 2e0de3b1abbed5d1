/*
 * Declares a MonoBehaviour component type with no fields or behaviour.
 */
using Photon.Pun.UtilityScripts;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class VoiceChatManager : MonoBehaviour
    {
    }
}
