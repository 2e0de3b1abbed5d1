// Stand-in for PlayFab's title server: accounts with their data, currencies, statistics, friends and bans, kept in playfab-server.json in the data folder; replies come on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabServer
    {
        internal class Account
        {
            public string Id, EntityId, DisplayName, AvatarUrl, Secret;
            public DateTime Created;
            public DateTime? LastLogin;
            public Dictionary<string, string> Links = new Dictionary<string, string>(), Data = new Dictionary<string, string>(),
                ReadOnly = new Dictionary<string, string>(), Internal = new Dictionary<string, string>();
            public Dictionary<string, int> Currency = new Dictionary<string, int> { ["KC"] = 0, ["KK"] = 0 };
            public Dictionary<string, Stat> Stats = new Dictionary<string, Stat>();
            public Dictionary<string, List<string>> Friends = new Dictionary<string, List<string>>();
            public List<BanRecord> Bans = new List<BanRecord>();
        }
        internal class Stat { public int Value; public DateTime Updated; }
        internal class BanRecord { public string Reason; public DateTime Created; public DateTime? Expires; }
        internal class Fault : Exception { public PlayFabErrorCode Code; public Fault(PlayFabErrorCode code, string message) : base(message) { Code = code; } }

        static Dictionary<string, Account> accounts;
        static string path, text;
        /// <summary>The PlayFabId the client API is logged in as.</summary>
        internal static string session;

        internal static DateTime Now => DateTime.UtcNow;

        static Dictionary<string, Account> Accounts
        {
            get
            {
                // Accounts live in a local JSON file in the data folder instead of on a remote
                // service; when that folder changes, the accounts are loaded from the new file and
                // the login session is dropped.
                var p = Path.Combine(Application.persistentDataPath, "playfab-server.json");
                if (p == path) return accounts;
                path = p;
                session = null;
                return Load();
            }
        }
        static Dictionary<string, Account> Load() => accounts = (text = File.Exists(path) ? File.ReadAllText(path) : null) != null
            ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(text) : new Dictionary<string, Account>();
        internal static void Save() => File.WriteAllText(path, text = JsonConvert.SerializeObject(accounts, Formatting.Indented));

        /// <summary>Runs the call now and hands its result or error to the callbacks on the next frame.</summary>
        internal static void Reply<T>(Func<T> work, Action<T> ok, Action<PlayFabError> fail)
        {
            T result = default;
            PlayFabError error = null;
            if (path != null && File.Exists(path) && File.ReadAllText(path) != text) Load(); // another process sharing the file (a second start) wrote it
            // Only a Fault becomes a PlayFabError; any other exception from the work reaches the
            // caller at once and neither callback runs, whereas PlayFab reports failed calls
            // through the error callback.
            try { result = work(); }
            catch (Fault f) { error = new PlayFabError { Error = f.Code, ErrorMessage = f.Message }; }
            EngineHost.Later(() => { if (error != null) fail?.Invoke(error); else ok?.Invoke(result); });
        }

        internal static Account Find(string id) =>
            id != null && Accounts.TryGetValue(id, out var a) ? a : throw new Fault(PlayFabErrorCode.AccountNotFound, "User not found: " + id);
        internal static Account Me => session != null && Accounts.ContainsKey(session) ? Accounts[session] : throw new Fault(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
        internal static string Lookup(string kind, string id) => Accounts.Values.FirstOrDefault(a => a.Links.TryGetValue(kind, out var v) && v == id)?.Id;
        internal static Account ByName(string name) =>
            Accounts.Values.FirstOrDefault(a => a.DisplayName == name) ?? throw new Fault(PlayFabErrorCode.AccountNotFound, "User not found: " + name);
        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();

        /// <summary>Finds the account linked to the id (creating it if asked) and logs the client in as it.</summary>
        internal static (Account account, bool created) Login(string kind, string id, bool create)
        {
            if (string.IsNullOrEmpty(id)) throw new Fault(PlayFabErrorCode.InvalidParams, kind + " id is missing");
            var found = Lookup(kind, id);
            var a = found != null ? Accounts[found] : null;
            if (a == null && !create) throw new Fault(PlayFabErrorCode.AccountNotFound, "User not found");
            if (a == null)
            {
                a = new Account { Id = NewId(), EntityId = NewId(), Created = Now };
                a.Links[kind] = id;
                Accounts[a.Id] = a;
            }
            var ban = a.Bans.FirstOrDefault(b => b.Expires == null || b.Expires > Now);
            if (ban != null) throw new Fault(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned: " + ban.Reason);
            a.LastLogin = Now;
            session = a.Id;
            Save();
            return (a, found == null);
        }

        internal static void Link(Account a, string kind, string id, bool force)
        {
            var other = Lookup(kind, id);
            if (other != null && other != a.Id)
            {
                if (!force) throw new Fault(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "The " + kind + " id is linked to another account");
                Accounts[other].Links.Remove(kind);
            }
            a.Links[kind] = id;
            Save();
        }

        internal static void SetName(Account a, string name)
        {
            if (Accounts.Values.Any(o => o != a && o.DisplayName == name)) throw new Fault(PlayFabErrorCode.NameNotAvailable, "Name not available");
            a.DisplayName = name;
            Save();
        }

        internal static Dictionary<string, string> Get(Dictionary<string, string> store, List<string> keys) =>
            store.Where(p => keys == null || keys.Count == 0 || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
        internal static void Update(Dictionary<string, string> store, Dictionary<string, string> data, List<string> remove)
        {
            foreach (var p in data ?? new Dictionary<string, string>()) if (p.Value == null) store.Remove(p.Key); else store[p.Key] = p.Value;
            foreach (var k in remove ?? new List<string>()) store.Remove(k);
            Save();
        }

        internal static int AddCurrency(Account a, string code, int amount)
        {
            if (code == null || !a.Currency.ContainsKey(code)) throw new Fault(PlayFabErrorCode.InvalidParams, "Unknown virtual currency " + code);
            if (a.Currency[code] + amount < 0) throw new Fault(PlayFabErrorCode.InsufficientFunds, "Insufficient funds of " + code);
            a.Currency[code] += amount;
            Save();
            return a.Currency[code];
        }

        // The title's statistics: likes and play time add up what is sent, the others keep the last value;
        // *_Daily restart each day and *_Weekly each week (from Monday, UTC).
        static long Period(string name, DateTime d) =>
            name.EndsWith("_Daily") ? d.Date.Ticks / TimeSpan.TicksPerDay : name.EndsWith("_Weekly") ? d.Date.Ticks / TimeSpan.TicksPerDay / 7 : 0;
        /// <summary>
        /// A value saved in an earlier period counts as absent and is replaced on the next write;
        /// PlayFab instead starts a new statistic version on reset.
        /// </summary>
        internal static int? StatOf(Account a, string name) =>
            a.Stats.TryGetValue(name, out var s) && Period(name, s.Updated) == Period(name, Now) ? s.Value : (int?)null;
        internal static void SetStat(Account a, string name, int value)
        {
            // Whether a statistic sums or keeps the last value is chosen here by its name; PlayFab
            // takes this from the aggregation method set for the statistic in the title.
            bool sum = name.StartsWith("Like") || name.StartsWith("PlayDuration");
            a.Stats[name] = new Stat { Value = sum ? (StatOf(a, name) ?? 0) + value : value, Updated = Now };
        }
        /// <summary>Players holding the statistic, highest first.</summary>
        internal static List<(Account account, int value)> Ranking(string name) =>
            Accounts.Values.Where(a => StatOf(a, name) != null).Select(a => (a, StatOf(a, name).Value)).OrderByDescending(e => e.Item2).ToList();

        internal static List<string> FriendTags(Account a, string friend) =>
            a.Friends.TryGetValue(friend ?? "", out var tags) ? tags : throw new Fault(PlayFabErrorCode.NotFriends, "Not in the friend list: " + friend);
        internal static void AddFriend(Account a, string friend)
        {
            Find(friend);
            if (friend == a.Id || a.Friends.ContainsKey(friend)) throw new Fault(PlayFabErrorCode.UsersAlreadyFriends, "Already friends or the same player");
            a.Friends[friend] = new List<string>();
            Save();
        }

        internal static Dictionary<string, string> TitleData()
        {
            var text = Resources.Load<TextAsset>("TitleData")?.text;
            return string.IsNullOrEmpty(text) ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
        }

        /// <summary>For tests: bans a player, for the given hours or for good, as the title's admin would.</summary>
        public static void Ban(string playFabId, string reason, double? hours = null)
        {
            Find(playFabId).Bans.Add(new BanRecord { Reason = reason, Created = Now, Expires = hours == null ? (DateTime?)null : Now.AddHours(hours.Value) });
            Save();
        }
    }
}
