/*
 * A serializable event that passes a bool and an EngineState.
 */
using UnityEngine.Events;

namespace com.FenteRel.VehicleInput
{
    [System.Serializable]
    public class EngineStartEvent : UnityEvent<bool, EngineState> { }
}
