// Stand-in for PlayFab's server request and result models: the members the game sets and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ServerModels
{
    /// <summary>
    /// The profile holds only AvatarUrl, while PlayFab's PlayerProfileModel also carries
    /// DisplayName, Locations, LinkedAccounts and more. The Show flags of the view constraints
    /// therefore ask for fields that nothing here can receive.
    /// </summary>
    public class PlayerProfileViewConstraints { public bool ShowDisplayName, ShowAvatarUrl, ShowLocations, ShowLinkedAccounts; }
    public class PlayerProfileModel { public string AvatarUrl; }
    /// <summary>
    /// Only Value is kept here, while PlayFab's UserDataRecord also has LastUpdated and Permission.
    /// </summary>
    public class UserDataRecord { public string Value; }
    public class EmptyResponse { }

    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public string PlayFabId; public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public string PlayFabId; public Dictionary<string, string> Data; public List<string> KeysToRemove; }
    public class UpdateUserInternalDataRequest { public string PlayFabId; public Dictionary<string, string> Data; public List<string> KeysToRemove; }
    public class UpdateUserDataResult { }
    public class UpdateAvatarUrlRequest { public string PlayFabId, ImageUrl; }
    public class SetPlayerSecretRequest { public string PlayFabId, PlayerSecret; }
    public class SetPlayerSecretResult { }

    public class GetPlayerCombinedInfoRequestParams { public bool GetUserVirtualCurrency, GetPlayerProfile; public PlayerProfileViewConstraints ProfileConstraints; }
    public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResultPayload { public PlayerProfileModel PlayerProfile; public Dictionary<string, int> UserVirtualCurrency; }
    public class GetPlayerCombinedInfoResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class AddUserVirtualCurrencyRequest { public string PlayFabId, VirtualCurrency; public int Amount; }
    public class SubtractUserVirtualCurrencyRequest { public string PlayFabId, VirtualCurrency; public int Amount; }
    public class ModifyUserVirtualCurrencyResult { public string PlayFabId, VirtualCurrency; public int BalanceChange, Balance; }

    public class AddFriendRequest { public string PlayFabId, FriendPlayFabId; }
    public class RemoveFriendRequest { public string PlayFabId, FriendPlayFabId; }
    public class SetFriendTagsRequest { public string PlayFabId, FriendPlayFabId; public List<string> Tags; }
    public class GetFriendsListRequest { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }
    public class FriendInfo { public string FriendPlayFabId, TitleDisplayName; public List<string> Tags; public PlayerProfileModel Profile; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }

    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public string PlayFabId; public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetPlayerStatisticsRequest { public string PlayFabId; public List<string> StatisticNames; }
    public class GetPlayerStatisticsResult { public string PlayFabId; public List<StatisticValue> Statistics; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int Position, StatValue; }
    public class GetLeaderboardRequest { public string StatisticName; public int? MaxResultsCount; public PlayerProfileViewConstraints ProfileConstraints; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundUserRequest { public string PlayFabId, StatisticName; public int? MaxResultsCount; public PlayerProfileViewConstraints ProfileConstraints; }
    public class GetLeaderboardAroundUserResult { public List<PlayerLeaderboardEntry> Leaderboard; }

    public class GetUserBansRequest { public string PlayFabId; }
    public class BanInfo { public bool Active; public DateTime? Created, Expires; public string Reason; }
    public class GetUserBansResult { public List<BanInfo> BanData; }
    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }
    public class GetTitleDataRequest { }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
}
