/*
 * Ad placements: play button, create/join screen, drift mode.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum AdPlacementView
    {
        PLAY_BUTTON, CREATE_JOIN, DRIFT_MODE
    }
}
