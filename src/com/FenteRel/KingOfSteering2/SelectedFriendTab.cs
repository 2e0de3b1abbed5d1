/*
 * The open tab of the friends panel: the list, the requests, or search.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum SelectedFriendTab
    {
        FriendList, FriendRequest, FriendSearch
    }
}
