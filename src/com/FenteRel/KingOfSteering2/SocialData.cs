/*
 * A player's social account names and Twitter user id, all kept as strings.
 */
namespace com.FenteRel.KingOfSteering2
{
    public class SocialData
    {
        public string youtubeUserName;
        public string twitterUserID;
        public string twitterUserName;
        public string instaGramUserName;
    }
}
