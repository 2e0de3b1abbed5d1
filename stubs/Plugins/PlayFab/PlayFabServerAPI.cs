// Stand-in for PlayFab's server API: title-side calls on any player's account in the in-process title server (PlayFabServer).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ServerModels;
using S = PlayFab.PlayFabServer;

namespace PlayFab
{
    public static class PlayFabServerAPI
    {
        static GetUserDataResult Data(GetUserDataRequest r, Func<S.Account, Dictionary<string, string>> store) =>
            new GetUserDataResult { PlayFabId = r.PlayFabId, Data = S.Get(store(S.Find(r.PlayFabId)), r.Keys).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value }) };
        public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> fail) => S.Reply(() => Data(r, a => a.Data), ok, fail);
        public static void GetUserReadOnlyData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> fail) => S.Reply(() => Data(r, a => a.ReadOnly), ok, fail);
        public static void GetUserInternalData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> fail) => S.Reply(() => Data(r, a => a.Internal), ok, fail);

        public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.Update(S.Find(r.PlayFabId).Data, r.Data, r.KeysToRemove); return new UpdateUserDataResult(); }, ok, fail);
        public static void UpdateUserReadOnlyData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.Update(S.Find(r.PlayFabId).ReadOnly, r.Data, r.KeysToRemove); return new UpdateUserDataResult(); }, ok, fail);
        public static void UpdateUserInternalData(UpdateUserInternalDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.Update(S.Find(r.PlayFabId).Internal, r.Data, r.KeysToRemove); return new UpdateUserDataResult(); }, ok, fail);

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest r, Action<EmptyResponse> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.Find(r.PlayFabId).AvatarUrl = r.ImageUrl; S.Save(); return new EmptyResponse(); }, ok, fail);
        public static void SetPlayerSecret(SetPlayerSecretRequest r, Action<SetPlayerSecretResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.Find(r.PlayFabId).Secret = r.PlayerSecret; S.Save(); return new SetPlayerSecretResult(); }, ok, fail);

        /// <summary>
        /// Only GetPlayerProfile and GetUserVirtualCurrency are honoured, and the profile holds
        /// nothing but the avatar URL; PlayFab fills the other requested parts, such as account
        /// info, user data and statistics.
        /// </summary>
        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r, Action<GetPlayerCombinedInfoResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                var a = S.Find(r.PlayFabId);
                var p = r.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                return new GetPlayerCombinedInfoResult
                {
                    PlayFabId = a.Id,
                    InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                    {
                        PlayerProfile = p.GetPlayerProfile ? new PlayerProfileModel { AvatarUrl = a.AvatarUrl } : null,
                        UserVirtualCurrency = p.GetUserVirtualCurrency ? new Dictionary<string, int>(a.Currency) : null
                    }
                };
            }, ok, fail);

        static ModifyUserVirtualCurrencyResult Modify(string id, string code, int change) =>
            new ModifyUserVirtualCurrencyResult { PlayFabId = id, VirtualCurrency = code, BalanceChange = change, Balance = S.AddCurrency(S.Find(id), code, change) };
        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest r, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => Modify(r.PlayFabId, r.VirtualCurrency, r.Amount), ok, fail);
        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest r, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => Modify(r.PlayFabId, r.VirtualCurrency, -r.Amount), ok, fail);

        public static void AddFriend(AddFriendRequest r, Action<EmptyResponse> ok, Action<PlayFabError> fail) =>
            S.Reply(() => { S.AddFriend(S.Find(r.PlayFabId), r.FriendPlayFabId); return new EmptyResponse(); }, ok, fail);
        public static void SetFriendTags(SetFriendTagsRequest r, Action<EmptyResponse> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                var tags = S.FriendTags(S.Find(r.PlayFabId), r.FriendPlayFabId);
                tags.Clear();
                tags.AddRange(r.Tags ?? new List<string>());
                S.Save();
                return new EmptyResponse();
            }, ok, fail);
        public static void RemoveFriend(RemoveFriendRequest r, Action<EmptyResponse> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                var a = S.Find(r.PlayFabId);
                S.FriendTags(a, r.FriendPlayFabId);
                a.Friends.Remove(r.FriendPlayFabId);
                S.Save();
                return new EmptyResponse();
            }, ok, fail);
        public static void GetFriendsList(GetFriendsListRequest r, Action<GetFriendsListResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => new GetFriendsListResult
            {
                Friends = S.Find(r.PlayFabId).Friends.Select(f =>
                {
                    var friend = S.Find(f.Key);
                    return new FriendInfo { FriendPlayFabId = f.Key, TitleDisplayName = friend.DisplayName, Tags = new List<string>(f.Value), Profile = new PlayerProfileModel { AvatarUrl = friend.AvatarUrl } };
                }).ToList()
            }, ok, fail);

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                var a = S.Find(r.PlayFabId);
                foreach (var s in r.Statistics ?? new List<StatisticUpdate>()) S.SetStat(a, s.StatisticName, s.Value);
                S.Save();
                return new UpdatePlayerStatisticsResult();
            }, ok, fail);
        public static void GetPlayerStatistics(GetPlayerStatisticsRequest r, Action<GetPlayerStatisticsResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                var a = S.Find(r.PlayFabId);
                var names = r.StatisticNames?.Count > 0 ? r.StatisticNames : a.Stats.Keys.ToList();
                return new GetPlayerStatisticsResult
                {
                    PlayFabId = a.Id,
                    Statistics = names.Where(n => S.StatOf(a, n) != null).Select(n => new StatisticValue { StatisticName = n, Value = S.StatOf(a, n).Value }).ToList()
                };
            }, ok, fail);
        static List<PlayerLeaderboardEntry> Board(string name, int start, int count) =>
            S.Ranking(name).Select((e, i) => new PlayerLeaderboardEntry { PlayFabId = e.account.Id, DisplayName = e.account.DisplayName, Position = i, StatValue = e.value })
                .Skip(start).Take(count).ToList();
        /// <summary>
        /// The board always begins at position 0, while PlayFab's GetLeaderboard begins at the
        /// request's StartPosition.
        /// </summary>
        public static void GetLeaderboard(GetLeaderboardRequest r, Action<GetLeaderboardResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => new GetLeaderboardResult { Leaderboard = Board(r.StatisticName, 0, r.MaxResultsCount ?? 10) }, ok, fail);
        public static void GetLeaderboardAroundUser(GetLeaderboardAroundUserRequest r, Action<GetLeaderboardAroundUserResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() =>
            {
                S.Find(r.PlayFabId);
                var ranking = S.Ranking(r.StatisticName);
                int count = r.MaxResultsCount ?? 10, at = ranking.FindIndex(e => e.account.Id == r.PlayFabId);
                return new GetLeaderboardAroundUserResult { Leaderboard = Board(r.StatisticName, Math.Max(0, Math.Min(at - count / 2, ranking.Count - count)), count) };
            }, ok, fail);

        public static void GetUserBans(GetUserBansRequest r, Action<GetUserBansResult> ok, Action<PlayFabError> fail) =>
            S.Reply(() => new GetUserBansResult
            {
                BanData = S.Find(r.PlayFabId).Bans.Select(b => new BanInfo { Active = b.Expires == null || b.Expires > S.Now, Created = b.Created, Expires = b.Expires, Reason = b.Reason }).ToList()
            }, ok, fail);
        public static void GetTime(GetTimeRequest r, Action<GetTimeResult> ok, Action<PlayFabError> fail) => S.Reply(() => new GetTimeResult { Time = S.Now }, ok, fail);
        /// <summary>
        /// Every title data key is returned; PlayFab returns only the keys a request names, when it
        /// names any.
        /// </summary>
        public static void GetTitleData(GetTitleDataRequest r, Action<GetTitleDataResult> ok, Action<PlayFabError> fail) => S.Reply(() => new GetTitleDataResult { Data = S.TitleData() }, ok, fail);
    }
}
