/*
 * A serializable event that carries an EngineState.
 */
using UnityEngine.Events;

namespace com.FenteRel.VehicleInput
{
    [System.Serializable]
    public class EngineStateChangeEvent : UnityEvent<EngineState> { }
}
