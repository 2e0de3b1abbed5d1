/*
 * Kinds of message sent between players: chat, friend actions, likes, gifts and game invites.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum MessageType
    {
        StringMessage, EmojiMessage, SendFriendRequest, AcceptFriendRequest, SendLike, SendFreeGift, HighwayInvite, CityInvite, TafgerInvite, DeclinePlayWithFriend, RemoveFriend
    }
}
