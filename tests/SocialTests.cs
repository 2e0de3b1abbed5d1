/*
 * Drives the game's social features end to end: global chat with its word filter and daily limit,
 * friend search and requests, private chat, invitations to play, likes, gifts, leaderboards and
 * avatar upload. Each test scripts the UI through Play.Run and then checks the shown output and
 * the title server's JSON file. Each player gets a temp data folder, and later folders link to the
 * first folder's playfab-server.json, so every player writes to one server file. A test switches
 * player by reopening an earlier device without logging in, and Friend acts as the other chat
 * party inside this process.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.FenteRel.KingOfSteering2;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Photon.Chat;
using Photon.Pun;
using PlayFab;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        /// <summary>A player on a device of their own (a data folder) against the one title server (its file shared by a link).</summary>
        static string Device(string serverDevice = null)
        {
            // CreateTempSubdirectory gives a new, unique folder on every call, so devices never
            // share local state except through the link below.
            var dir = Directory.CreateTempSubdirectory("game-test-").FullName;
            // The link is made only when a server device is named, and it points at that folder's
            // playfab-server.json path even if the file does not exist yet.
            if (serverDevice != null) File.CreateSymbolicLink(Path.Combine(dir, "playfab-server.json"), Path.Combine(serverDevice, "playfab-server.json"));
            return dir;
        }

        /// <summary>Starts the game on the device (a first start logs in as a new guest) and gives the player's PlayFab id.</summary>
        static string Open(string device, bool first = true)
        {
            // PhotonServer.Reset runs before every start, including when a device is reopened
            // within the same test.
            PhotonServer.Reset();
            Play.Start(device);
            // With first set to false no login command runs, so the game starts from what the
            // device folder already holds; tests use this to switch back to an earlier player.
            if (first) Play.Login();
            // The five-second wait lets startup finish before the id is read from the
            // PlayfabManager singleton of the game just started.
            Play.Run("wait 5");
            return PlayfabManager.Instance.PlayfabID;
        }

        /// <summary>The other side of a chat: a chat client of its own in this process.</summary>
        class Friend : IChatClientListener
        {
            readonly ChatClient Client;
            /// <summary>
            /// Filled only by OnPrivateMessage, which the chat client calls from inside Service.
            /// </summary>
            readonly List<PrivateChatData> got = new List<PrivateChatData>();
            /// <summary>
            /// Connects under the given user id with empty app id and version, then waits a second
            /// and services the client so the connection is processed before the caller sends
            /// anything.
            /// </summary>
            public Friend(string id) { Client = new ChatClient(this); Client.Connect("", "", new AuthenticationValues(id)); Play.Run("wait 1"); Client.Service(); }
            /// <summary>
            /// Reading Got is what pulls pending messages, because Service runs first and delivers
            /// them into the list.
            /// </summary>
            public List<PrivateChatData> Got { get { Client.Service(); return got; } }
            /// <summary>
            /// Wraps the text in a PrivateChatData with id "ME" and the game's current time, and
            /// returns the result of SendPrivateMessage.
            /// </summary>
            public bool Send(string to, MessageType type, string text) =>
                Client.SendPrivateMessage(to, JsonConvert.SerializeObject(new PrivateChatData { id = "ME", type = type, message = text, dateTime = PlayfabManager.Now }));
            /// <summary>
            /// Subscribes to the same global channel the game uses, then waits and services so the
            /// subscription is in place before Publish.
            /// </summary>
            public void Subscribe() { Client.Subscribe(new[] { TextChatManager.GlobalChatChannel }); Play.Run("wait 1"); Client.Service(); }
            /// <summary>
            /// Posts a plain string message under the name "Other" and this client's own user id.
            /// </summary>
            public void Publish(string text) => Client.PublishMessage(TextChatManager.GlobalChatChannel,
                JsonConvert.SerializeObject(new PublicChatData { pId = Client.UserId, pName = "Other", type = MessageType.StringMessage, message = text, dateTime = PlayfabManager.Now }));
            /// <summary>
            /// Messages whose sender is this client's own id are dropped, so Got holds only what
            /// other players sent.
            /// </summary>
            public void OnPrivateMessage(string sender, object message, string channelName) { if (sender != Client.UserId) got.Add(JsonConvert.DeserializeObject<PrivateChatData>(message.ToString())); }
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnDisconnected() { }
            public void OnConnected() { }
            public void OnChatStateChange(ChatState state) { }
            public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
            public void OnSubscribed(string[] channels, bool[] results) { }
            public void OnUnsubscribed(string[] channels) { }
            public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
            public void OnUserSubscribed(string channel, string user) { }
            public void OnUserUnsubscribed(string channel, string user) { }
        }

        /// <summary>A player's account as the title server keeps it.</summary>
        static JToken Account(string id) => JObject.Parse(File.ReadAllText(Path.Combine(Play.DataDir, "playfab-server.json")))[id];

        /// <summary>
        /// Account rereads the server file on every call, so each check sees the latest writes. The
        /// null-conditional returns null when the friend entry is gone, which the removal and
        /// rejection tests rely on.
        /// </summary>
        static List<string> Tags(string of, string friend) => Account(of)["Friends"][friend]?.ToObject<List<string>>();

        /// <summary>
        /// Each repetition types the text and presses send, so Say("hi", 2) yields four commands:
        /// type, press, type, press.
        /// </summary>
        static string[] Say(string text, int times) => Enumerable.Repeat(new[] { "type messageInputField " + text, "press GlobalChatView.OnSendChat" }, times).SelectMany(c => c).ToArray();

        [Fact]
        public void J38GlobalChatFiltersBadWordsAndSellsUnlimitedDaysPastTheDailyLimit()
        {
            var device = Device();
            var me = Open(device);
            // The server grant runs with no callbacks. The reopen below gives it time to land, and
            // the game then loads the 5000 KC balance.
            PlayFabServerAPI.AddUserVirtualCurrency(new PlayFab.ServerModels.AddUserVirtualCurrencyRequest { PlayFabId = me, VirtualCurrency = "KC", Amount = 5000 }, null, null);
            Open(device, false);
            var other = new Friend("other");
            other.Subscribe();
            other.Publish("hello all");
            // The preview is active half a second after the public message and inactive after two
            // seconds in all.
            Assert.Matches("chatObj \\(active\\)(.|\n)*chatObj \\(inactive\\)", Play.Run("wait 0.5", "show chatObj", "wait 1.5", "show chatObj")); // the main view's preview, for 1.5 s
            // Six sends of the same text: five are shown filtered, and the sixth reaches the daily
            // limit and brings up the purchase offer.
            var output = Play.Run(new[] { "press MainView.OnGlobalChatButton" }.Concat(Say("you idiot", 6)).Concat(new[] { "show globalChatView", "show confirmationView" }).ToArray());
            Assert.Contains("chatMessageText: hello all", output);
            Assert.Equal(5, Regex.Matches(output, "chatMessageText: you \\*\\*\\*\\*\\*").Count);
            Assert.Contains("DAILY CHAT LIMIT REACHED. GET UNLIMITED CHAT FOR 5 DAYS BY 5000 COINS", output);
            // Accepting the offer, closing the message and sending once more checks that sending
            // works again after the purchase.
            output = Play.Run(new[] { "press ConfirmationView.OnPossitiveReply", "wait 1", "press MessageView.HideView", "wait 1" }.Concat(Say("still here", 1)).Append("show globalChatView").ToArray());
            Assert.Contains("chatMessageText: still here", output);
            // The full 5000 KC is spent, leaving 0.
            Assert.Equal(0, (int)Account(me)["Currency"]["KC"]);
            // UnlimitedTextChatDays is stored as a JSON string inside user data, so it is parsed a
            // second time.
            Assert.Equal(5, (int)JObject.Parse((string)Account(me)["Data"]["UnlimitedTextChatDays"])["unlimitedTextChatDays"]);
        }

        /// <summary>The title's admin makes two players friends (or a request from a to b).</summary>
        static void Befriend(string a, string b, string tagA = "F", string tagB = "F")
        {
            // Runs once in each direction. SetFriendTags is chained in AddFriend's success
            // callback, so the tag is set only after the friend entry exists. Errors have no
            // handler.
            foreach (var (x, y, tag) in new[] { (a, b, tagA), (b, a, tagB) })
                PlayFabServerAPI.AddFriend(new PlayFab.ServerModels.AddFriendRequest { PlayFabId = x, FriendPlayFabId = y }, _ =>
                    PlayFabServerAPI.SetFriendTags(new PlayFab.ServerModels.SetFriendTagsRequest { PlayFabId = x, FriendPlayFabId = y, Tags = new List<string> { tag } }, null, null), null);
            // The wait lets the chained server calls finish before the test goes on.
            Play.Run("wait 1");
        }

        [Fact]
        public void J37PlayWithAFriendInviteDeclineAndAccept()
        {
            // B opens first on a device of its own; A's device links to B's server file, and A's
            // game is the one left running.
            string deviceB = Device(), b = Open(deviceB), deviceA = Device(deviceB), a = Open(deviceA);
            Befriend(a, b);
            var friendB = new Friend(b);
            var output = Play.Run("press MainView.OnFriendButton", "wait 1", "press FriendListItem.OnMenuButton",
                "press FriendListTabView.OnPlaywithFriendInCity", "wait 2", "show playWithFriendView");
            // Single fails the test unless B received exactly one message.
            var invite = friendB.Got.Single();
            Assert.Equal(MessageType.CityInvite, invite.type);
            var room = JsonConvert.DeserializeObject<PlayWithFriendData>(invite.message).roomName;
            // The invite names the room A is already in.
            Assert.Equal(room, PhotonNetwork.CurrentRoom.Name);

            friendB.Send(a, MessageType.DeclinePlayWithFriend, "");
            output = Play.Run("wait 1", "show friendChatPopupView");
            Assert.Contains("NOT ABLE TO PLAY WITH YOU RIGHT NOW", output);
            // After the decline A has left the room.
            Assert.False(PhotonNetwork.InRoom);

            // A room owned by "B" with ten places, for A to join from the highway invite.
            PhotonServer.AddRoom("B's room", "B", new Photon.Realtime.RoomOptions { MaxPlayers = 10 }, null);
            friendB.Send(a, MessageType.HighwayInvite, JsonConvert.SerializeObject(new PlayWithFriendData { roomName = "B's room", weatherIndex = WeatherTypes.Night }));
            output = Play.Run("wait 1", "show friendChallengePopupView", "press FriendChallengePopupView.OnAcceptChallenge", "wait 2", "show playWithFriendView");
            Assert.Contains("INVITES YOU IN HIGHWAY", output);
            Assert.Equal("B's room", PhotonNetwork.CurrentRoom.Name);
            // Accepting the highway invite both joins B's room and selects the highway level.
            Assert.Equal(GameLevelScene.Highway, SceneController.Instance.selectedSceneLevel);
        }

        [Fact]
        public void J39FriendsSearchRequestAcceptChatAndRemove()
        {
            string deviceB = Device(), b = Open(deviceB), deviceA = Device(deviceB), a = Open(deviceA);
            // A finds B by pasting B's PlayFab id into the search field.
            var output = Play.Run("press MainView.OnFriendButton", "press FriendView.OnFriendSearchButton", "type searchInputField " + b,
                "press FriendSearchTabView.OnSearchButton", "wait 1", "press FriendSearchItem.OnProfileButton", "wait 1",
                "press PlayerProfileView.OnSendFriendRequestButton", "wait 1");
            Assert.Contains("FRIEND REQUEST SENT SUCCESSFULLY", output);

            // B's game is reopened without logging in again, so B sees the pending request.
            Open(deviceB, false);
            output = Play.Run("press MainView.OnFriendButton", "wait 1", "press FriendView.OnFriendRequestButton", "show FriendRequestItem(Clone)",
                "press FriendRequestItem.OnAcceptFriendRequest", "wait 1", "press FriendView.OnFriendListButton");
            Assert.Contains(a, output);
            Assert.Contains("FRIEND ADDED SUCCESSFULLY", output);
            // Once B accepts, A's entry for B carries the "F" tag.
            Assert.Equal(new[] { "F" }, Tags(a, b));

            // A chat client under A's id stands in for A while B's game runs.
            var friendA = new Friend(a);
            friendA.Send(b, MessageType.StringMessage, "hello B");
            output = Play.Run("wait 1", "press FriendListItem.OnMessageButton", "type messageInputField hi A", "press FriendChatView.OnSendChat", "wait 1", "show friendChatChatView");
            Assert.Contains("hello B", output);
            Assert.Contains("hi A", output);
            // A has received only B's reply at this point.
            Assert.Equal("hi A", friendA.Got.Single().message);
            friendA.Send(b, MessageType.StringMessage, "still there?"); // received while the chat is open, then answered
            output = Play.Run("wait 1", "type messageInputField yes", "press FriendChatView.OnSendChat", "press FriendChatView.OnCloseButton",
                "press FriendListItem.OnMessageButton", "show friendChatChatView");
            // The message that arrived while the chat was open still shows after the chat is
            // closed and opened again.
            Assert.Contains("chatMessageText: still there?", output);

            output = Play.Run("press FriendChatView.OnCloseButton", "press FriendListItem.OnRemoveButton", "wait 1");
            Assert.Contains("FRIEND REMOVED SUCCESSFULLY", output);
            // After removal A's friend list has no entry for B.
            Assert.Null(Tags(a, b));
        }

        [Fact]
        public void J40ProfileLikesGiftsCollectedInRewardViewAndLeaderboards()
        {
            string deviceB = Device(), b = Open(deviceB), deviceA = Device(deviceB), a = Open(deviceA);
            Befriend(a, b);
            // The second gift is refused as already sent, and the leaderboard shows the like count
            // of 1.
            var output = Play.Run("press MainView.OnFriendButton", "wait 1", "press FriendListItem.OnPlayerButton", "wait 1",
                "press PlayerProfileView.OnSendLikeButton", "wait 1", "press PlayerProfileView.OnSendGiftButton", "wait 1",
                "press PlayerProfileView.OnSendGiftButton", "wait 1", "press PlayerProfileView.OnBackButton", "press FriendView.OnCloseButton",
                "press MainView.OnLeaderboardButton", "wait 1", "show leaderboardView");
            Assert.Contains("GIFT SENT SUCCESSFULLY", output);
            Assert.Contains("GIFT ALREADY SENT", output);
            Assert.Contains("valueText: 1", output);

            Open(deviceB, false);
            output = Play.Run("press MainView.OnLeaderboardButton", "wait 1", "press StatisticsItem.OnProfileButton", "wait 1", "press PlayerProfileView.OnViewLikeButton", "wait 1", "show rewardView",
                "press PlayerProfileView.OnCollectGiftButton", "wait 1", "press RewardItem.OnCollectCoins", "wait 2", "show playerProfileView");
            Assert.Contains("playerIdText: " + a, output);
            // Collecting the gift gives B 100 KC.
            Assert.Equal(100, (int)Account(b)["Currency"]["KC"]);

            int port = new System.Random().Next(20000, 60000);
            var uploads = Directory.CreateTempSubdirectory("uploads-").FullName;
            // The local upload server is disposed when the test method ends.
            using var server = UploadServer.Server.Start(port, uploads);
            // Maps the api.example host to the local server, so the avatar upload lands in the
            // uploads folder.
            Environment.SetEnvironmentVariable("GAME_HOSTS", "api.example=http://127.0.0.1:" + port);
            Kakera.Unimgpicker.TestPickedPath = Path.Combine(uploads, "picked.png");
            // A pattern with red x, green y and blue (x/4)^y, each truncated to a byte; P(10, 3)
            // is (10, 3, 1, 255) because 10/4 is 2 and 2^3 is 1.
            Color32 P(int x, int y) => new Color32((byte)x, (byte)y, (byte)(x / 4 ^ y), 255);
            var picked = new Texture2D(1024, 512);
            picked.SetPixels32(Enumerable.Range(0, 1024 * 512).Select(i => P(i % 1024, i / 1024)).ToArray());
            File.WriteAllBytes(Kakera.Unimgpicker.TestPickedPath, picked.EncodeToPNG());
            output = Play.Run("press RewardView.OnCloseButton", "press PlayerProfileView.OnChangeAvtarImageButton", "wait 2", "show messageView");
            Assert.Contains("AVATAR CHANGED SUCCESSFULLY", output);
            Assert.Equal("http://127.0.0.1:" + port + "/files/upload-avatar/" + b + ".jpg", (string)Account(b)["AvatarUrl"]);
            var kept = File.ReadAllBytes(Path.Combine(uploads, "upload-avatar", b + ".jpg")); // shrunk to 512 on its longer side
            // Width and height are read as big-endian 32-bit integers at bytes 16 and 20; 1024 by
            // 512 halves to 512 by 256.
            Assert.Equal((512, 256), (BinaryPrimitives.ReadInt32BigEndian(kept.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(kept.AsSpan(20))));
            var www = new WWW("file://" + Path.Combine(uploads, "upload-avatar", b + ".jpg"));
            // One frame lets the WWW load finish before its texture is read.
            Play.Run("frames 1");
            // Output pixel (3, 1) must equal P(6, 2), which is (6, 2, 3, 255), so only even source
            // pixels survive.
            Assert.Equal(Enumerable.Range(0, 512 * 256).Select(i => P(i % 512 * 2, i / 512 * 2)), www.texture.GetPixels32()); // the pattern, every other pixel
            Kakera.Unimgpicker.TestPickedPath = Path.Combine(uploads, "picked.txt"); // a file that is no image
            File.WriteAllText(Kakera.Unimgpicker.TestPickedPath, "not an image");
            Assert.Contains("FAILED TO CHANGE AVATAR", Play.Run("press PlayerProfileView.OnChangeAvtarImageButton", "wait 2", "show messageView"));
            // The host mapping is cleared only when every assertion above passed.
            Environment.SetEnvironmentVariable("GAME_HOSTS", null);
        }

        [Fact]
        public void UnlimitedChatNeedsTheCoins()
        {
            var me = Open(Device());
            // A fresh player has no coins, so accepting the offer after the sixth send fails.
            var output = Play.Run(new[] { "press MainView.OnGlobalChatButton" }.Concat(Say("hello", 6)).Concat(new[] { "press ConfirmationView.OnPossitiveReply", "wait 1", "show messageView" }).ToArray());
            Assert.Contains("NOT_ENOUGH_MONEY", output);
            Assert.Null(Account(me)["Data"]["UnlimitedTextChatDays"]);
            // Without the purchase the next send still hits the limit.
            Assert.Contains("DAILY CHAT LIMIT REACHED", Play.Run(Say("again", 1).Append("show confirmationView").ToArray()));
        }

        [Fact]
        public void ARejectedRequestLeavesNeitherAFriend()
        {
            string deviceB = Device(), b = Open(deviceB), a = Open(Device(deviceB));
            // The "Pending" and "Request" tags stand for a request from A to B that B has not yet
            // answered.
            Befriend(a, b, "Pending", "Request");
            Open(deviceB, false);
            Play.Run("press MainView.OnFriendButton", "wait 1", "press FriendView.OnFriendRequestButton", "press FriendRequestItem.OnRejectFriendRequest", "wait 1");
            // Rejecting removes the entry on both sides.
            Assert.Null(Tags(a, b));
            Assert.Null(Tags(b, a));
        }

        [Fact]
        public void GiftsStopAtTheDailyAllowanceAndAPlayerIsLikedOnce()
        {
            string deviceB = Device(), b = Open(deviceB), deviceA = Device(deviceB), a = Open(deviceA);
            Befriend(a, b);
            // A's allowance is set to 50 and stamped with the current time. In the J40 test one
            // collected gift paid 100 coins, and here the gift is refused.
            PlayFabServerAPI.UpdateUserData(new PlayFab.ServerModels.UpdateUserDataRequest { PlayFabId = a, Data = new Dictionary<string, string>
                { ["RemainingGift"] = JsonConvert.SerializeObject(new DailyGoldGiftState { remainingGoldGift = 50, lastUpdatedDate = PlayfabManager.Now }) } }, null, null);
            // A's game is reopened so it loads the changed allowance.
            Open(deviceA, false);
            var output = Play.Run("press MainView.OnFriendButton", "wait 1", "press FriendListItem.OnPlayerButton", "wait 1", "press PlayerProfileView.OnSendGiftButton", "wait 1",
                "show messageView", "press PlayerProfileView.OnSendLikeButton", "wait 1", "press PlayerProfileView.OnSendLikeButton", "wait 1", "show messageView");
            Assert.Contains("REACHED DAILY GIFT LIMIT", output);
            // The refused gift leaves no record on B.
            Assert.Null(Account(b)["Data"]["FreeGiftRecord"]);
            Assert.Contains("ALREADY LIKED", output);
            // The second like is refused, so B's like count stays at 1.
            Assert.Equal(1, (int)Account(b)["Stats"]["Like"]["Value"]);
        }
    }
}
