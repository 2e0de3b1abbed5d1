/*
 * An empty MonoBehaviour component that declares no fields or behavior.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace com.FenteRel.KingOfSteering2
{
    public class RemoteSettingsManager : MonoBehaviour
    {
    }
}
