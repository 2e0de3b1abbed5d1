// Stand-in for PlayFab's client request and result models: the members the game sets and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class PlayerProfileViewConstraints { public bool ShowLinkedAccounts, ShowDisplayName, ShowAvatarUrl; }
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerProfile, GetUserAccountInfo, GetTitleData, GetUserData, GetUserReadOnlyData, GetUserVirtualCurrency;
        public PlayerProfileViewConstraints ProfileConstraints;
    }
    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, string> TitleData;
    }
    public class UserDataRecord { public string Value; }
    public class UserTitleInfo { public string DisplayName; public DateTime? LastLogin; }
    public class UserAccountInfo { public string PlayFabId; public UserTitleInfo TitleInfo; }
    public class EntityKey { public string Id, Type; }
    public class EntityTokenResponse { public EntityKey Entity; }

    public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithGameCenterRequest { public string PlayerId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public EntityTokenResponse EntityToken;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetAccountInfoRequest { public string PlayFabId, TitleDisplayName; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    /// <summary>
    /// Carries no Keys or PlayFabId, so a client GetUserData always returns all of the caller's own
    /// data; PlayFab's request can name keys and another player.
    /// </summary>
    public class GetUserDataRequest { }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }

    public class GetPlayFabIDsFromGameCenterIDsRequest { public List<string> GameCenterIDs; }
    public class GameCenterPlayFabIdPair { public string GameCenterId, PlayFabId; }
    public class GetPlayFabIDsFromGameCenterIDsResult { public List<GameCenterPlayFabIdPair> Data; }
    public class GetPlayFabIDsFromGoogleIDsRequest { public List<string> GoogleIDs; }
    public class GooglePlayFabIdPair { public string GoogleId, PlayFabId; }
    public class GetPlayFabIDsFromGoogleIDsResult { public List<GooglePlayFabIdPair> Data; }

    public class LinkGameCenterAccountRequest { public bool? ForceLink; public string GameCenterId; }
    public class LinkGameCenterAccountResult { }
    public class LinkCustomIDRequest { public bool? ForceLink; public string CustomId; }
    public class LinkCustomIDResult { }
    public class LinkAndroidDeviceIDRequest { public bool? ForceLink; public string AndroidDeviceId, OS; }
    public class LinkAndroidDeviceIDResult { }

    public class ValidateGooglePlayPurchaseRequest { public string CurrencyCode, ReceiptJson, Signature; public uint? PurchasePrice; }
    public class ValidateGooglePlayPurchaseResult { }
    public class GetCatalogItemsRequest { }
    public class GetCatalogItemsResult { }
}
