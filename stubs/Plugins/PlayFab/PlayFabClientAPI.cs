// Stand-in for PlayFab's client API: the logged-in player's calls to the in-process title server (PlayFabServer).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using S = PlayFab.PlayFabServer;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() => S.session != null;

        /// <summary>
        /// GetPlayerProfile and GetUserReadOnlyData are not read, so the payload never holds a
        /// profile or read-only data as PlayFab's would, and the result carries no session ticket.
        /// </summary>
        static LoginResult Login(string kind, string id, bool? create, GetPlayerCombinedInfoRequestParams p)
        {
            var (a, created) = S.Login(kind, id, create == true);
            return new LoginResult
            {
                PlayFabId = a.Id,
                NewlyCreated = created,
                EntityToken = new EntityTokenResponse { Entity = new EntityKey { Id = a.EntityId, Type = "title_player_account" } },
                InfoResultPayload = p == null ? null : new GetPlayerCombinedInfoResultPayload
                {
                    AccountInfo = p.GetUserAccountInfo ? Info(a) : null,
                    UserData = p.GetUserData ? Records(a.Data) : null,
                    UserVirtualCurrency = p.GetUserVirtualCurrency ? new Dictionary<string, int>(a.Currency) : null,
                    TitleData = p.GetTitleData ? S.TitleData() : null
                }
            };
        }
        static UserAccountInfo Info(S.Account a) => new UserAccountInfo { PlayFabId = a.Id, TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName, LastLogin = a.LastLogin } };
        static Dictionary<string, UserDataRecord> Records(Dictionary<string, string> data) => data.ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => Login("AndroidDevice", r.AndroidDeviceId, r.CreateAccount, r.InfoRequestParameters), ok, fail);
        public static void LoginWithCustomID(LoginWithCustomIDRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => Login("Custom", r.CustomId, r.CreateAccount, r.InfoRequestParameters), ok, fail);
        public static void LoginWithGameCenter(LoginWithGameCenterRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => Login("GameCenter", r.PlayerId, r.CreateAccount, r.InfoRequestParameters), ok, fail);

        /// <summary>A call that needs the client logged in.</summary>
        static void Call<T>(Func<T> work, Action<T> ok, Action<PlayFabError> fail) => S.Reply(() => { _ = S.Me; return work(); }, ok, fail);

        public static void GetAccountInfo(GetAccountInfoRequest r, Action<GetAccountInfoResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetAccountInfoResult { AccountInfo = Info(r.PlayFabId != null ? S.Find(r.PlayFabId) : r.TitleDisplayName != null ? S.ByName(r.TitleDisplayName) : S.Me) }, ok, fail);
        /// <summary>
        /// Only a name that another account already holds is refused; PlayFab also rejects display
        /// names shorter than 3 or longer than 25 characters.
        /// </summary>
        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> fail) =>
            Call(() => { S.SetName(S.Me, r.DisplayName); return new UpdateUserTitleDisplayNameResult { DisplayName = r.DisplayName }; }, ok, fail);
        public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetUserDataResult { Data = Records(S.Me.Data) }, ok, fail);
        public static void GetTime(GetTimeRequest r, Action<GetTimeResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetTimeResult { Time = S.Now }, ok, fail);

        public static void GetPlayFabIDsFromGameCenterIDs(GetPlayFabIDsFromGameCenterIDsRequest r, Action<GetPlayFabIDsFromGameCenterIDsResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetPlayFabIDsFromGameCenterIDsResult { Data = r.GameCenterIDs.Select(id => new GameCenterPlayFabIdPair { GameCenterId = id, PlayFabId = S.Lookup("GameCenter", id) }).Where(p => p.PlayFabId != null).ToList() }, ok, fail);
        public static void GetPlayFabIDsFromGoogleIDs(GetPlayFabIDsFromGoogleIDsRequest r, Action<GetPlayFabIDsFromGoogleIDsResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetPlayFabIDsFromGoogleIDsResult { Data = r.GoogleIDs.Select(id => new GooglePlayFabIdPair { GoogleId = id, PlayFabId = S.Lookup("Google", id) }).Where(p => p.PlayFabId != null).ToList() }, ok, fail);

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest r, Action<LinkGameCenterAccountResult> ok, Action<PlayFabError> fail) =>
            Call(() => { S.Link(S.Me, "GameCenter", r.GameCenterId, r.ForceLink == true); return new LinkGameCenterAccountResult(); }, ok, fail);
        public static void LinkCustomID(LinkCustomIDRequest r, Action<LinkCustomIDResult> ok, Action<PlayFabError> fail) =>
            Call(() => { S.Link(S.Me, "Custom", r.CustomId, r.ForceLink == true); return new LinkCustomIDResult(); }, ok, fail);
        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest r, Action<LinkAndroidDeviceIDResult> ok, Action<PlayFabError> fail) =>
            Call(() => { S.Link(S.Me, "AndroidDevice", r.AndroidDeviceId, r.ForceLink == true); return new LinkAndroidDeviceIDResult(); }, ok, fail);

        // No store can be asked here, so no receipt validates and nothing is granted.
        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r, Action<ValidateGooglePlayPurchaseResult> ok, Action<PlayFabError> fail) =>
            Call<ValidateGooglePlayPurchaseResult>(() => throw new S.Fault(PlayFabErrorCode.InvalidReceipt, "The receipt could not be validated with the store"), ok, fail);
        /// <summary>
        /// Always an empty result with no catalog, where PlayFab returns the title's catalog items.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest r, Action<GetCatalogItemsResult> ok, Action<PlayFabError> fail) =>
            Call(() => new GetCatalogItemsResult(), ok, fail);
    }
}
