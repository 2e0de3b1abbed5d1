/*
 * The four social networks the game names.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum SocialMedia
    {
        FACEBOOK, TWITTER, INSTAGRAM, YOUTUBE
    }
}
