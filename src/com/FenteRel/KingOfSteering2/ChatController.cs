using System;
using ExitGames.Client.Photon;
using Photon.Chat;
using Photon.Pun;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// Wraps one Photon Chat client and forwards its callbacks to TextChatManager. Nothing reaches
    /// the network unless Service is called regularly, since the client only sends and receives
    /// inside Service.
    /// </summary>
    public class ChatController: IChatClientListener
    {
        // Photon Chat Manager
        private ChatClient chatClient;

        /// <summary>
        /// Time.time of the last successful connect. Incoming messages within 4 seconds of it are
        /// dropped, so history replayed on connect is not shown as new messages.
        /// </summary>
        private float connectSuccessTime;

        /// <summary>
        /// Meant to be called every frame. It does nothing before ConnectToPhotonChat has created
        /// the client.
        /// </summary>
        public void Service()
        {
            if (chatClient != null)
                chatClient.Service();
        }

        /// <summary>
        /// The client is created once and reused. A new Connect is only issued from Disconnected or
        /// Uninitialized, so calling this again while connecting or connected does nothing.
        /// </summary>
        public void ConnectToPhotonChat(string chatVersion)
        {
            if (chatClient == null)
            {
                chatClient = new ChatClient(this);
            }

            if (chatClient.State is ChatState.Disconnected or ChatState.Uninitialized)
            {
                Debug.Log("Connecting chat...");

                // Connect
                chatClient.UseBackgroundWorkerForSending = true;
                // The chat user id is the PlayFab id, which is why OnPrivateMessage can compare a
                // sender with chatClient.UserId.
                chatClient.Connect
                (
                    PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat,
                    chatVersion,
                    new AuthenticationValues(PlayfabManager.Instance.PlayfabID)
                );
            }
        }

        public void DisconnectFromPhotonChat()
        {
            if (chatClient != null)
                chatClient.Disconnect();
        }

        /// <summary>
        /// Returns null both before the client exists and for a channel that is not subscribed, so
        /// callers must handle null.
        /// </summary>
        public ChatChannel GetChatChannel(string channelId)
        {
            if (chatClient == null)
                return null;
            if (chatClient.PublicChannels.ContainsKey(channelId))
            {
                return chatClient.PublicChannels[channelId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The client must exist: unlike Service, this does not check it for null. While the client
        /// cannot chat, the call is silently ignored.
        /// </summary>
        public void AddFriends(string[] friendList)
        {
            if (chatClient.CanChat)
            {
                chatClient.AddFriends(friendList);
            }
        }

        public void RemoveFriends(string[] friends)
        {
            // An empty array is skipped here, but a null array would throw on Length.
            if (chatClient.CanChat && friends.Length > 0)
            {
                chatClient.RemoveFriends(friends);
            }
        }

        /// <summary>
        /// Like the send and unsubscribe calls below, this requires a created client. The history
        /// count is passed to Photon as given.
        /// </summary>
        public void SubscribeToPublicChannel(string[] channelIds, int messageHistoryCount)
        {
            chatClient.Subscribe(channelIds, messageHistoryCount);
        }

        public void UnSubscribeFromChannel(string[] channelIds)
        {
            chatClient.Unsubscribe(channelIds);
        }

        public void SendPrivateMessage(string targetUser, string message)
        {
            // The returned flag only reports whether the message was queued, not whether it was
            // delivered.
            var status = chatClient.SendPrivateMessage(targetUser, message, false);
            Debug.Log("Private message to user : " + targetUser + " Stutus : " + status);
        }

        public void SendPublicMessage(string channelName, string message)
        {
            chatClient.PublishMessage(channelName, message, false);
        }

        /// <summary>
        /// Reports Playing while in a Photon room and Online otherwise. Call it again after joining
        /// or leaving a room, because the status is not updated automatically.
        /// </summary>
        public void UpdatePlayerStatus()
        {
            if (chatClient != null && chatClient.CanChat)
            {
                if (chatClient != null && chatClient.CanChat)
                {
                    chatClient.SetOnlineStatus(PhotonNetwork.InRoom ? ChatUserStatus.Playing : ChatUserStatus.Online);
                }
            }
        }

        #region Photon Chat Callbacks

        /// <summary>
        /// Chat for Debugging
        /// </summary>
        /// <param name="message"></param>
        public void DebugReturn(DebugLevel level, string message)
        {
        }

        /// <summary>
        /// Called when Player Discoonect From Photon Chat
        /// </summary>
        public void OnDisconnected()
        {
            TextChatManager.Instance.OnPhotonChatDisconnected();
        }

        /// <summary>
        /// Called On Connected To Photon chat Server
        /// </summary>
        public void OnConnected()
        {
            Debug.LogError("Photon Text chat Connected");
            // Stored before notifying the manager, so the 4 second message window starts at the
            // moment of connection.
            connectSuccessTime = Time.time;
            TextChatManager.Instance.OnPhotonChatConnected();
        }
        
        public void OnChatStateChange(ChatState state)
        {
        }

        /// <summary>
        /// Called On got chat Message 
        /// </summary>
        /// <param name="channelName">Channel names.</param>
        /// <param name="senders">Senders.</param>
        /// <param name="messages">Messages.</param>
        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            // Example: connected at t=10, so a message at t=13.5 is dropped and one at t=14.1 is
            // passed on.
            if (Time.time - connectSuccessTime > 4)
            {
                TextChatManager.Instance.OnGetPhotonChatMessages(channelName, senders, messages);
            }
        }
        
        /// <summary>
        /// Callback when user private message data 
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            Debug.LogError("Photon Text chat OnPrivateMessage : " + sender + " : " + message.ToString());
            // Photon also delivers our own sent private messages back to us. Those are skipped so
            // they are not shown as incoming.
            if (!sender.Equals(chatClient.UserId))
            {
                if (Time.time - connectSuccessTime > 4)
                {
                    TextChatManager.Instance.OnPrivateMessages(sender, message, channelName);
                }
            }
        }

       
        public void OnSubscribed(string[] channels, bool[] results)
        {
            Debug.LogError("Photon Text chat OnSubscribed : " + channels.Length);
        }

        public void OnUnsubscribed(string[] channels)
        {
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            TextChatManager.Instance.OnPlayerStatusUpdate(user, status, gotMessage, message);
        }

        public void OnUserSubscribed(string channel, string user)
        {
            Debug.LogError("Photon Text chat OnUserSubscribed : " + channel + " : " + user);
        }

        public void OnUserUnsubscribed(string channel, string user)
        {
            Debug.LogError("Photon Text chat OnUserUnsubscribed : " + channel + " : " + user);
        }

        #endregion
    }


    //---------------Chat Data

    [Serializable]
    public class PublicChatData
    {
        // GamerId
        public string pId;

        // Gamer Name
        public string pName;

        // MessageType
        public MessageType type;

        // Message
        public string message;

        // Time 
        public DateTime dateTime;
    }

    /// <summary>
    /// One private chat entry. id identifies the other gamer.
    /// </summary>
    [Serializable]
    public class PrivateChatData
    {
        // GamerId
        public string id;

        // MessageType
        public MessageType type;

        // Message
        public string message;

        // Time 
        public DateTime dateTime;
    }

    /// <summary>
    /// Data needed to join a friend's game: the room and its weather.
    /// </summary>
    [Serializable]
    public class PlayWithFriendData
    {
        // room name
        public string roomName;

        // Weather Index 
        public WeatherTypes weatherIndex;
    }

    /// <summary>
    /// Plain form of the chat limits. Send limits are 5 per room and history limits are 30
    /// messages. Unlimited sending costs 5000 coins for 5 days.
    /// </summary>
    [Serializable]
    public class ChatConfigData
    {
        // CanGetUnlimited Chat By coins
        public bool CanGetUnlimitedChatByCoins;

        // how many messages can send in Public Chat Room
        public int GlobalChatLimit = 5;

        // how many messages can send in Private Chat Room 
        public int PrivateChatLimit = 5;


        // how many messages can see in Public Chat Room 
        public int GlobalChatHistoryLimit = 30;

        // how many messages can see in Private Chat Room 
        public int PrivateChatHistoryLimit = 30;


        // Paid Message send limit get  limit
        public int CoinsForUnlimitedMessage = 5000;

        // valid Days
        public int UnlimitedMessageDays = 5;
    }
    
    /// <summary>
    /// Same fields as ChatConfigData with the same defaults, held in Anti-Cheat Toolkit obscured
    /// types so the values are harder to change in memory.
    /// </summary>
    [Serializable]
    public class SecureChatConfigData
    {
        // CanGetUnlimited Chat By coins
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool CanGetUnlimitedChatByCoins;

        // how many messages can send in Public Chat Room
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GlobalChatLimit = 5;

        // how many messages can send in Private Chat Room 
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PrivateChatLimit = 5;


        // how many messages can see in Public Chat Room 
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GlobalChatHistoryLimit = 30;

        // how many messages can see in Private Chat Room 
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PrivateChatHistoryLimit = 30;


        // Paid Message send limit get  limit
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CoinsForUnlimitedMessage = 5000;

        // valid Days
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt UnlimitedMessageDays = 5;
    }

    // player data on Paid state
    [Serializable]
    public class UnlimitedTextChatState
    {
        // remaining days
        public long unlimitedTextChatDays;

        /// <summary>
        /// Used with unlimitedTextChatDays to work out how many days remain.
        /// </summary>
        public DateTime lastUpdatedDate;
    }

   

}
