/*
 * Empty Photon callback behaviour that declares no fields or methods.
 */
using UnityEngine;
using Photon.Pun;
using Newtonsoft.Json;
using com.FenteRel.KingOfSteering2;

namespace FenteRel
{
    public class PhotonCarInputSync : MonoBehaviourPunCallbacks
    {
    }
}
