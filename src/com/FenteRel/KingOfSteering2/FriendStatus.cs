/*
 * A friend's presence: offline, online, or in a game.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum FriendStatus
    {
        Offline, Online, InGame
    }
}
