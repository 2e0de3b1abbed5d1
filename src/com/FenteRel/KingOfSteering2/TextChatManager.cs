/*
 * Runs the game's text chat through a ChatController and turns incoming status, public and private
 * chat data into three static events. Once PlayfabManager reports server time, it connects to
 * chat. It then resets the daily sent-message counters when the saved reset date is not today, and
 * reconciles the coin-bought unlimited-chat days from PlayFab user data. Sends are gated by
 * per-day counters kept in ObscuredPrefs unless canSendUnlimitedMessage is set, and reaching a
 * limit can offer coins for unlimited days. Private conversations are stored locally as JSON
 * lists, keyed by own id and peer id and trimmed to PrivateChatLimit. Update pumps the controller
 * every frame.
 */
using System;
using System.Collections.Generic;
using com.FenteRel.Network;
using Newtonsoft.Json;
using Photon.Chat;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public class TextChatManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Signatures for the three static events: handlers receive a friend id, a batch of public
        /// messages with their senders, or one decoded private message.
        /// </summary>
        public delegate void OnFriendStatusChanged(string friendId);

        public delegate void OnGlobalChatReceived(string channelname, string[] senders,
            List<PublicChatData> messages);

        public delegate void OnPrivateChatReceived(string sender, PrivateChatData message, string channelname);

        public static event OnFriendStatusChanged onFriendStatusChanged;
        public static event OnPrivateChatReceived onPrivateChatReceived;
        public static event OnGlobalChatReceived onGlobalChatReceived;

        /// <summary>
        /// Each Raise helper skips the call when no handler is attached, so raising an event with
        /// zero subscribers avoids a NullReferenceException.
        /// </summary>
        private void RaiseOnFriendStatusChanged(string friendId)
        {
            if (onFriendStatusChanged != null) onFriendStatusChanged(friendId);
        }

        private void RaiseOnPrivateChatReceived(string sender, PrivateChatData message, string channelname)
        {
            if (onPrivateChatReceived != null) onPrivateChatReceived(sender, message, channelname);
        }

        private void RaiseOnGlobalChatReceived(string channelname, string[] senders, List<PublicChatData> messages)
        {
            if (onGlobalChatReceived != null) onGlobalChatReceived(channelname, senders, messages);
        }

        /// <summary>
        /// Name of the shared public channel; OnGetPhotonChatMessages ignores every other channel
        /// and OnPhotonChatConnected subscribes to this one.
        /// </summary>
        public const string GlobalChatChannel = "KOS GLOBAL";
        private ChatClient chatClient;

        /// <summary>
        /// Passed to ChatController.ConnectToPhotonChat on every connect.
        /// </summary>
        public string chatVersion;
        /// <summary>
        /// Counts private sends since the last reset and is persisted in ObscuredPrefs;
        /// SendPrivateChatMessage compares it with PrivateChatLimit before each send.
        /// </summary>
        public ObscuredUInt PrivateMessageSentCount
        {
            get { return ObscuredPrefs.GetUInt("PrivateMessageSentCount", 0);}
            set{ObscuredPrefs.SetUInt("PrivateMessageSentCount",value);}
        }

        /// <summary>
        /// Public-channel counterpart, compared with GlobalChatLimit.
        /// </summary>
        public ObscuredUInt PublicMessageSentCount
        {
            get { return ObscuredPrefs.GetUInt("PublicMessageSentCount", 0);}
            set{ObscuredPrefs.SetUInt("PublicMessageSentCount",value);}
        }

        
        /// <summary>
        /// Short-date string in the current culture; when nothing is stored the getter returns
        /// today's server date, so the first check after install does not reset the counters.
        /// </summary>
        public ObscuredString MessageResetDate
        {
            get { return ObscuredPrefs.GetString("MessageResetDate", PlayfabManager.Now.ToString("d"));}
            set{ObscuredPrefs.SetString("MessageResetDate",value);}
        }
        /// <summary>
        /// Lets sends bypass both daily limits; it is set from the remaining unlimited days after
        /// reconciling with PlayFab, and set true when a purchase is granted.
        /// </summary>
        public ObscuredBool canSendUnlimitedMessage;
        /// <summary>
        /// Stored as JSON; each get deserializes a new object, so changes to the returned value are
        /// lost unless it is assigned back through the setter, as the day-tracking methods do.
        /// </summary>
        public UnlimitedTextChatState UnlimitedTextChatState
        {
            get
            {
                string x= ObscuredPrefs.GetString("UnlimitedTextChatState", JsonConvert.SerializeObject(new UnlimitedTextChatState()));
                return JsonConvert.DeserializeObject<UnlimitedTextChatState>(x);
            }
            set
            {
                ObscuredPrefs.SetString("UnlimitedTextChatState", JsonConvert.SerializeObject(value));
            }
        }
        
        /// <summary>
        /// Holds the history last loaded by GetOldPrivateChatOfPlayerToStartChat or
        /// SendPrivateChatMessage; it is shared across peers, so it holds only the most recently
        /// touched conversation.
        /// </summary>
        public List<PrivateChatData> privateChatList = new List<PrivateChatData>();


        /// <summary>
        /// Limits and coin prices read by the send, history and purchase paths.
        /// </summary>
        public SecureChatConfigData ChatConfigData = new SecureChatConfigData();
        /// <summary>
        /// Per-sender tally of incoming text and emoji private messages, kept only in memory.
        /// </summary>
        public Dictionary<string, int> privateMessageCounter = new Dictionary<string, int>();
        public ChatController chatController;

        public static TextChatManager Instance;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Subscribes to static events from other managers; OnDisable removes the same handlers, so
        /// a disabled or destroyed manager is no longer called.
        /// </summary>
        private void OnEnable()
        {
            PlayfabManager.onPlayfabTimeReceived += PlayfabManagerOnOnPlayfabTimeReceived;
            NetworkListener.onJoinedRoom += NetworkListenerOnOnJoinedRoom;
            NetworkListener.onLeftRoom += NetworkListenerOnOnLeftRoom;
            PlayerManager.onFriendListUpdated += PlayerManagerOnOnFriendListUpdated;
        }

        private void OnDisable()
        {
            PlayfabManager.onPlayfabTimeReceived -= PlayfabManagerOnOnPlayfabTimeReceived;
            NetworkListener.onJoinedRoom -= NetworkListenerOnOnJoinedRoom;
            NetworkListener.onLeftRoom -= NetworkListenerOnOnLeftRoom;
            PlayerManager.onFriendListUpdated -= PlayerManagerOnOnFriendListUpdated;
        }

        /// <summary>
        /// Pumps the chat controller once per frame, after ConnectToPhotonChat has created it.
        /// </summary>
        void Update()
        {
            if (chatController != null) chatController.Service();
        }

        void OnDestroy()
        {
            if (chatController != null) chatController.DisconnectFromPhotonChat();
        }

        /// <summary>
        /// Runs the startup chain once PlayFab time arrives. A failed time request stops here.
        /// Otherwise chat connects, the daily counters reset when the saved reset date differs from
        /// today's server date, and the unlimited days are reconciled.
        /// </summary>
        private void PlayfabManagerOnOnPlayfabTimeReceived(bool issuccess)
        {
            Debug.LogError(" Playefab time received : " + issuccess);
            if (!issuccess) return;

            ConnectToPhotonChat();
            // Compares calendar dates only: a reset date of yesterday checked at any time today
            // triggers ResetSentMessageCount, while two times on the same day do not.
            if (DateTime.Parse(MessageResetDate).Date != PlayfabManager.Now.Date)
            {
                ResetSentMessageCount();
            }
            VerifyAndUpdateTextUnlimitedChatDays();
        }

        private void PlayerManagerOnOnFriendListUpdated()
        {
            UpdateFriendList();
        }

        private void NetworkListenerOnOnLeftRoom()
        {
            UpdatePlayerStatus();
        }

        private void NetworkListenerOnOnJoinedRoom()
        {
            UpdatePlayerStatus();
        }

        /// <summary>
        /// Maps the chat status to FriendStatus: Offline and Playing map directly, and every other
        /// value counts as Online. The event fires for the first matching friend only, and an
        /// unknown user changes nothing.
        /// </summary>
        public void OnPlayerStatusUpdate(string user, int status, bool gotmessage, object message)
        {
            Debug.Log("ChatControllerOnOnPlayerStatusUpdate : " + user + " : " + status);
            foreach (PlayerFreind data in PlayerManager.instance.currentsfriendsList)
            {
                if (data.playerId.Equals(user))
                {
                    if (status == ChatUserStatus.Offline)
                    {
                        data.status = FriendStatus.Offline;
                    }
                    else if (status == ChatUserStatus.Playing)
                    {
                        data.status = FriendStatus.InGame;
                    }
                    else
                    {
                        data.status = FriendStatus.Online;
                    }
                    RaiseOnFriendStatusChanged(user);
                    break;
                }
            }
        }

        public void OnGetPhotonChatMessages(string channelname, string[] senders, object[] messages)
        {
            // Empty batches and other channels are dropped without raising the event.
            if (channelname.Equals(GlobalChatChannel) && messages.Length > 0)
            {
                // Each message is parsed from its string form as PublicChatData JSON.
                List<PublicChatData> publicChatData = messages.Select(m => 
                    JsonConvert.DeserializeObject<PublicChatData>(m.ToString())).ToList();
                
                RaiseOnGlobalChatReceived(channelname, senders, publicChatData);
            }
        }

        /// <summary>
        /// Decodes the incoming JSON. Only text and emoji messages are written to the sender's
        /// stored history and counted, but the event is raised for every type, including whatever
        /// SendPrivateMessageToUpdatePlayerData sends.
        /// </summary>
        public void OnPrivateMessages(string sender, object message, string channelname)
        {
            PrivateChatData privteMessage =
                JsonConvert.DeserializeObject<PrivateChatData>(message.ToString());

            if (privteMessage.type == MessageType.StringMessage ||
                privteMessage.type == MessageType.EmojiMessage)
            {
                var oldData = GetPrivateChatHistoryListOfPlayer(sender);
                // Marks the entry as coming from the peer, in contrast to the "ME" set on entries
                // this player sends, so a saved history tells the two sides apart.
                privteMessage.id = "YOU";
                oldData.Add(privteMessage);
                SavePrivateMessageOfPlayer(sender, oldData);

                if (privateMessageCounter.ContainsKey(sender))
                {
                    privateMessageCounter[sender] += 1;
                }
                else
                {
                    privateMessageCounter.Add(sender, 1);
                }
            }

            RaiseOnPrivateChatReceived(sender, privteMessage, channelname);
        }


        public void OnPhotonChatDisconnected()
        {
        }

        /// <summary>
        /// On connect, publishes its own status first, then joins the global channel, then
        /// registers the friend list.
        /// </summary>
        public void OnPhotonChatConnected()
        {
            UpdatePlayerStatus();
            SubscribeToPublicChannel(new string[] { GlobalChatChannel });
            UpdateFriendList();
        }

        /// <summary>
        /// Creates the controller on first use and reuses it afterwards; a connect is attempted
        /// each time PlayFab time is received successfully.
        /// </summary>
        public void ConnectToPhotonChat()
        {
            Debug.LogError(" ConnectToPhotonChat : ");
            if (chatController == null)
            {
                chatController = new ChatController();
            }

            chatController.ConnectToPhotonChat(chatVersion);
        }

        /// <summary>
        /// Needs the controller that ConnectToPhotonChat creates; passes GlobalChatHistoryLimit as
        /// the history count.
        /// </summary>
        public void SubscribeToPublicChannel(string[] channelIds)
        {
            chatController.SubscribeToPublicChannel(channelIds, (int)ChatConfigData.GlobalChatHistoryLimit);
        }

        /// <summary>
        /// Returns false and shows the limit popup when the daily count has reached GlobalChatLimit
        /// and unlimited chat is off; with a limit of 20, sends 1 to 20 go through and the 21st is
        /// refused.
        /// </summary>
        public bool SendPublicChatMessage(string message, MessageType messageType = MessageType.StringMessage)
        {
            if (PublicMessageSentCount >= ChatConfigData.GlobalChatLimit && !canSendUnlimitedMessage)
            {
                ShowChatLimitReachedPopup();
                return false;
            }

            // The count rises before the message is handed to the controller, so it counts every
            // send that passes the limit check.
            PublicMessageSentCount++;
            PublicChatData publicChatData = new PublicChatData()
            {
                pId = PlayfabManager.Instance.PlayfabID,
                pName = ProfileManager.Instance.currentProfile.profileName,
                message = message,
                type = messageType,
                dateTime = PlayfabManager.Now
            };

            chatController.SendPublicMessage(GlobalChatChannel, JsonConvert.SerializeObject(publicChatData));

            return true;
        }

        /// <summary>
        /// Loads the stored history with this peer into privateChatList and returns it; when
        /// nothing is stored, both are a new empty list.
        /// </summary>
        public List<PrivateChatData> GetOldPrivateChatOfPlayerToStartChat(string playerId)
        {
            var privateMessage = GetPrivateMessageOfPlayer(playerId);
            if (string.IsNullOrEmpty(privateMessage))
            {
                privateChatList = new List<PrivateChatData>();
                return privateChatList;
            }

            privateChatList = JsonConvert.DeserializeObject<List<PrivateChatData>>(privateMessage);

            return privateChatList;
        }

        /// <summary>
        /// Follows the same limit rule as public sends, against PrivateChatLimit; an accepted
        /// message is saved to the local history as "ME" and then sent as JSON.
        /// </summary>
        public bool SendPrivateChatMessage(string targetUserId, string message)
        {
            if (PrivateMessageSentCount >= ChatConfigData.PrivateChatLimit && !canSendUnlimitedMessage)
            {
                ShowChatLimitReachedPopup();
                return false;
            }

            PrivateMessageSentCount++;
            PrivateChatData privateChatData = new PrivateChatData()
            {
                id = "ME",
                message = message,
                type = MessageType.StringMessage,
                dateTime = PlayfabManager.Now
            };
            // Reloads this target's stored history into the shared privateChatList before
            // appending, so messages received since it was loaded are kept.
            privateChatList = GetPrivateChatHistoryListOfPlayer(targetUserId);
            privateChatList.Add(privateChatData);
            SavePrivateMessageOfPlayer(targetUserId, privateChatList);
            chatController.SendPrivateMessage(targetUserId, JsonConvert.SerializeObject(privateChatData));

            return true;
        }

        /// <summary>
        /// Sends a message of any type without touching the daily count or the local history.
        /// </summary>
        public void SendPrivateMessageToUpdatePlayerData(string targetUserId, MessageType messageType, string message)
        {
            PrivateChatData privateChatData = new PrivateChatData()
            {
                id = "ME",
                message = message,
                type = messageType,
                dateTime = PlayfabManager.Now
            };

            chatController.SendPrivateMessage(targetUserId, JsonConvert.SerializeObject(privateChatData));
        }

        /// <summary>
        /// Zeroes both counters and stamps today's server date, so the next time check on the same
        /// day does not reset them again.
        /// </summary>
        public void ResetSentMessageCount()
        {
            PrivateMessageSentCount = 0;
            PublicMessageSentCount = 0;
            MessageResetDate = PlayfabManager.Now.ToString("d");
        }

        /// <summary>
        /// Rebuilds the most recent public messages from the controller's channel cache; an unknown
        /// channel gives an empty list.
        /// </summary>
        public List<PublicChatData> GetInitialMessageOfPublicChannel(string channelId)
        {
            var _data = new List<PublicChatData>();
            ChatChannel channel = chatController.GetChatChannel(channelId);
            if (channel == null) return _data;
            // Keeps at most GlobalChatHistoryLimit messages from the end: with 30 cached and a
            // limit of 20, startIndex is 10 and entries 10 to 29 are read. Messages is indexed up
            // to the Senders count, so both lists must have the same length.
            int startIndex = channel.Senders.Count > ChatConfigData.GlobalChatHistoryLimit
                ? channel.Senders.Count - (int)ChatConfigData.GlobalChatHistoryLimit
                : 0;
            for (int i = startIndex; i < channel.Senders.Count; i++)
            {
                _data.Add(JsonConvert.DeserializeObject<PublicChatData>(channel.Messages[i].ToString()));
            }

            return _data;
        }

        public void UpdatePlayerStatus()
        {
            Debug.Log("UpdatePlayerStatus : ");
            if (chatController == null) return;
            chatController.UpdatePlayerStatus();
        }

        /// <summary>
        /// Does nothing before the controller exists; otherwise wraps the single id in an array for
        /// the controller, as RemoveFriend does.
        /// </summary>
        public void AddFriend(string friendId)
        {
            if (chatController == null) return;
            var friends = new string[1];
            friends[0] = friendId;
            chatController.AddFriends(friends);
        }

        public void RemoveFriend(string friendId)
        {
            if (chatController == null) return;
            var friends = new string[1];
            friends[0] = friendId;
            chatController.RemoveFriends(friends);
        }

        /// <summary>
        /// Pushes every current friend id in one call; skipped when the list is empty or the
        /// controller has not been created.
        /// </summary>
        public void UpdateFriendList()
        {
            List<string> friendIds = new List<string>();
            foreach (PlayerFreind friend in PlayerManager.instance.currentsfriendsList)
            {
                friendIds.Add(friend.playerId);
            }

            if (friendIds.Count > 0 && chatController != null)
            {
                chatController.AddFriends(friendIds.ToArray());
            }
        }

        /// <summary>
        /// Grants days against the PlayFab server clock: it first subtracts the whole days elapsed
        /// since lastUpdatedDate, then adds the new days. onRemoveAdUpdateAction gets the result of
        /// the PlayFab save, or false when the time request fails.
        /// </summary>
        public void AddUnlimitedTextChatDays(Int64 days,Action<bool> onRemoveAdUpdateAction)
        {
            
            Action<bool ,DateTime> remoteTimeReceivedDelegate = (success, date) =>
            {
                if (success)
                {
                    // Unlimited chat is switched on as soon as server time arrives, before the
                    // PlayFab save completes.
                    canSendUnlimitedMessage = true;
                    UnlimitedTextChatState data = UnlimitedTextChatState;
                    if (data.unlimitedTextChatDays > 0)
                    {
                        // Example: 5 days left, last updated 3 days 10 hours ago, buying 7. Days
                        // is 3, so 5 becomes 2, lastUpdatedDate moves to the server date, and the
                        // total ends at 9.
                        var timeDiff = date - data.lastUpdatedDate;
                        // When less than a whole day has elapsed, the count and lastUpdatedDate
                        // stay as they were before the new days are added.
                        if (timeDiff.Days > 0)
                        {
                            Debug.LogError("timeDiff.Days > 0");
                            // Clamps at zero when more days have passed than remained.
                            if (data.unlimitedTextChatDays >= timeDiff.Days)
                            {
                                data.unlimitedTextChatDays -= timeDiff.Days;
                            }
                            else
                            {
                                data.unlimitedTextChatDays = 0;
                            }

                            data.lastUpdatedDate = date;
                        }

                        data.unlimitedTextChatDays += days;
                    }
                    else
                    {
                        // With no days left, the purchase starts a fresh period from the server
                        // date.
                        data.unlimitedTextChatDays = days;
                        data.lastUpdatedDate = date;
                    }
                    Dictionary<string, string> remoteData = new Dictionary<string, string>();
                    if (data != null) remoteData.Add("UnlimitedTextChatDays", JsonConvert.SerializeObject(data));

                    PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, remoteData, new List<string>(),
                        (isSuccess, errorMessage) =>
                        {
                            onRemoveAdUpdateAction(isSuccess);
                        });

                    // Saved locally right after the PlayFab request is issued rather than in its
                    // callback, so the local state is updated whatever the remote save returns.
                    UnlimitedTextChatState = data;
                }
                else
                {
                    Debug.LogError("RetriveTimeFromPlayfab : false");
                    onRemoveAdUpdateAction(false);
                }
            };

            PlayfabManager.Instance.GetCurrentTimeFromPlayfab(remoteTimeReceivedDelegate);
        }

        /// <summary>
        /// Reconciles the unlimited-chat state from PlayFab user data on each successful time
        /// check. Whole elapsed days are subtracted and written back to PlayFab, then the local
        /// copy and canSendUnlimitedMessage follow the result.
        /// </summary>
        private void VerifyAndUpdateTextUnlimitedChatDays()
        {
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("UnlimitedTextChatDays"))
            {
                try
                {
                    UnlimitedTextChatState data =
                        JsonConvert.DeserializeObject<UnlimitedTextChatState>(PlayfabManager
                            .Instance.userDataRecords["UnlimitedTextChatDays"].Value);

                    if (data.unlimitedTextChatDays > 0)
                    {
                        // Example: 10 days stored and last updated 4 days ago gives 6 days and a
                        // lastUpdatedDate of now; when less than a day has elapsed, nothing
                        // changes and nothing is written back.
                        var timeDiff = PlayfabManager.Now - data.lastUpdatedDate;
                        if (timeDiff.Days > 0)
                        {
                            if (data.unlimitedTextChatDays >= timeDiff.Days)
                            {
                                data.unlimitedTextChatDays -= timeDiff.Days;
                            }
                            else
                            {
                                data.unlimitedTextChatDays = 0;
                            }

                            data.lastUpdatedDate = PlayfabManager.Now;
                            // The write-back result is ignored; the local state is updated
                            // regardless.
                            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID,
                                new Dictionary<string, string>() { { "UnlimitedTextChatDays", JsonConvert.SerializeObject(data) } },
                                new List<string>(), (isSuccess, errorMessage) =>
                                {
                                    
                                });

                        }
                    }

                    UnlimitedTextChatState = data;
                    // Unlimited chat stays on only while at least one day remains.
                    canSendUnlimitedMessage = data.unlimitedTextChatDays > 0;
                }
                catch (Exception e)
                {
                    // A record that fails to parse resets the local state to defaults but leaves
                    // canSendUnlimitedMessage as it was.
                    Debug.LogError("VerifyAndUpdateRemoveAdDays E : " + e.StackTrace);
                    UnlimitedTextChatState = new UnlimitedTextChatState();
                }
            }
            else
            {
                // Without a PlayFab record, the local state is reset to defaults.
                UnlimitedTextChatState = new UnlimitedTextChatState();
            }
        }
        /// <summary>
        /// When coins can buy unlimited chat, asks for confirmation. Yes checks the coin balance,
        /// spends CoinsForUnlimitedMessage through DataManager and, on success, passes
        /// AddUnlimitedTextChatDays as the callback of the success message; too few coins leads
        /// from a message to the coin shop. Otherwise only the daily-limit message is shown.
        /// </summary>
        private void ShowChatLimitReachedPopup()
        {
            if (ChatConfigData.CanGetUnlimitedChatByCoins)
            {
                AdditiveUIManager.instance.confirmationView.ShowView(GetMessageLimitReachText(), () =>
                {
                    int coin = ChatConfigData.CoinsForUnlimitedMessage;
                    if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= coin)
                    {
                        DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, coin, (isSuccess, updatedAmount) =>
                        {
                            if (isSuccess)
                            {
                                AdditiveUIManager.instance.messageView.ShowView("PURCHASE_SUCCESS".GetTermTranslation(),false,2.0f,AddUnlimitedTextChatDays);
                            }
                            else
                            {
                                AdditiveUIManager.instance.messageView.ShowView("PURCHASE_FAILED".GetTermTranslation(),false,1.5f);
                            }
                        }, true);
                        
                    }
                    else
                    {
                        AdditiveUIManager.instance.messageView.ShowView("NOT_ENOUGH_MONEY".GetTermTranslation(),false,5.0f,()=>
                        {
                            AdditiveUIManager.instance.iapView.ShowCoinView();
                        });
                    }
                }, () =>
                {
                    
                }, ConfirmationDialogType.YesNo);
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView("DAILY CHAT LIMIT REACHED".GetTermTranslation(),false,1.5f);
            }
        }

        /// <summary>
        /// Builds the offer from translated pieces plus the configured days and coin price; English
        /// reads limit text, then days, then price, and every other language joins the same pieces
        /// in reverse order.
        /// </summary>
        private string GetMessageLimitReachText()
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("en"))
            {
                return "DAILY CHAT LIMIT REACHED. GET UNLIMITED CHAT FOR".GetTermTranslation() + " " +
                       ChatConfigData.UnlimitedMessageDays +
                       " " + "DAYS BY".GetTermTranslation() + " "
                       + ChatConfigData.CoinsForUnlimitedMessage + " " + "COINS".GetTermTranslation();
            }
            else
            {
                return "COINS".GetTermTranslation() + " "
                       + ChatConfigData.CoinsForUnlimitedMessage +" " + "DAYS BY".GetTermTranslation()+" " +
                        ChatConfigData.UnlimitedMessageDays + " " + "DAILY CHAT LIMIT REACHED. GET UNLIMITED CHAT FOR"
                            .GetTermTranslation();
               
            }
        }

        /// <summary>
        /// Parameterless form used as a message-view callback; grants UnlimitedMessageDays and
        /// ignores the save result.
        /// </summary>
        private void AddUnlimitedTextChatDays()
        {
            AddUnlimitedTextChatDays((int)ChatConfigData.UnlimitedMessageDays, (b) => { });
        }

        /// <summary>
        /// Returns a new empty list when nothing is stored for this peer, so callers can always
        /// append to the result.
        /// </summary>
        private List<PrivateChatData> GetPrivateChatHistoryListOfPlayer(string playerId)
        {
            var privateMessage = GetPrivateMessageOfPlayer(playerId);
            if (string.IsNullOrEmpty(privateMessage))
            {
                return new List<PrivateChatData>();
            }

            var privateChat = JsonConvert.DeserializeObject<List<PrivateChatData>>(privateMessage);

            return privateChat;
        }

        /// <summary>
        /// The key combines the player's own PlayFab id and the peer id, so histories are kept
        /// separately for each local account and each peer.
        /// </summary>
        private void SavePrivateMessageOfPlayer(string playerId, List<PrivateChatData> privateChatData)
        {
            var privateChatToken = PlayfabManager.Instance.PlayfabID + ":" + playerId;

            // Trims the caller's list in place, oldest entries first: with a limit of 50 and 52
            // entries, the first two are removed. The same PrivateChatLimit also caps daily
            // private sends.
            while (privateChatData.Count > ChatConfigData.PrivateChatLimit)
            {
                privateChatData.RemoveAt(0);
            }

            ObscuredPrefs.SetString("PrivateChat_" + privateChatToken, JsonConvert.SerializeObject(privateChatData));
        }

        /// <summary>
        /// Reads the raw JSON for this peer, or an empty string when none is stored.
        /// </summary>
        private string GetPrivateMessageOfPlayer(string playerId)
        {
            var privateChatToken = PlayfabManager.Instance.PlayfabID + ":" + playerId;
            return ObscuredPrefs.GetString("PrivateChat_" + privateChatToken, string.Empty);
        }
    }
}
