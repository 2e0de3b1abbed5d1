/*
 * Reward kinds: likes or coins.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum RewardsTypes
    {
        Likes, Coins
    }
}
