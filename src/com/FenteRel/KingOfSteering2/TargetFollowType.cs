/*
 * What is followed: the camera or the player.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum TargetFollowType
    {
        Camera, Player
    }
}
