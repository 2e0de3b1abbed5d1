/*
 * The engine's condition: ready or stalled.
 */
namespace com.FenteRel.VehicleInput
{
    public enum EngineState
    {
        READY, STALLED
    }
}
