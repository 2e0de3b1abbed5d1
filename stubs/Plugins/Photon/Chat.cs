// Stand-in for Photon Chat: an in-process chat server shared by every ChatClient of the process; channels deliver published messages to their subscribers, private messages reach the clients of the user they name, friends get status updates; replies reach the listener in Service() from the next frame on.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon.Chat
{
    /// <summary>
    /// Connect goes straight to ConnectingToFrontEnd and then ConnectedToFrontEnd. Photon's
    /// ChatState also has name-server and authentication states that a real connection passes
    /// through first.
    /// </summary>
    public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }
    /// <summary>
    /// Photon's ChatUserStatus also defines Invisible, Away, DND and LFG as 1, 3, 4 and 5, and this
    /// stub leaves them out.
    /// </summary>
    public static class ChatUserStatus { public const int Offline = 0, Online = 2, Playing = 6; }

    public class AuthenticationValues
    {
        public AuthenticationValues(string userId) { UserId = userId; }
        public string UserId { get; set; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
        void OnUserSubscribed(string channel, string user);
        void OnUserUnsubscribed(string channel, string user);
    }

    public class ChatChannel
    {
        public ChatChannel(string name) { Name = name; }
        public string Name { get; }
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();
        internal void Add(string[] senders, object[] messages) { Senders.AddRange(senders); Messages.AddRange(messages); }
    }

    public class ChatClient
    {
        // The server: connected clients and each channel's history of (sender, message).
        static readonly List<ChatClient> online = new List<ChatClient>();
        static readonly Dictionary<string, List<(string sender, object message)>> history = new Dictionary<string, List<(string, object)>>();

        readonly IChatClientListener listener;
        readonly List<Action> inbox = new List<Action>();
        readonly HashSet<string> friends = new HashSet<string>();
        int status;
        object statusMessage;

        public ChatClient(IChatClientListener listener) { this.listener = listener; }

        public ChatState State { get; private set; } = ChatState.Uninitialized;
        public bool CanChat => State == ChatState.ConnectedToFrontEnd;
        public string UserId { get; private set; }
        /// <summary>
        /// Setting this has no effect here, while in Photon Chat it moves sending to a background
        /// thread.
        /// </summary>
        public bool UseBackgroundWorkerForSending { get; set; }
        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();

        /// <summary>Queues a reply: it reaches this client's inbox on the next frame and the listener in Service().</summary>
        void Deliver(Action reply) => EngineHost.Later(() => inbox.Add(reply));

        public void Service()
        {
            while (inbox.Count > 0)
            {
                var reply = inbox[0];
                inbox.RemoveAt(0);
                reply();
            }
        }

        void SetState(ChatState state)
        {
            State = state;
            listener.OnChatStateChange(state);
        }

        bool Refuse(string what)
        {
            listener.DebugReturn(DebugLevel.ERROR, what + " refused (state " + State + ").");
            return false;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            // appId and appVersion are ignored and no Photon Cloud app is contacted, so any
            // non-empty UserId connects.
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected) return Refuse("Connect");
            if (string.IsNullOrEmpty(authValues?.UserId)) return Refuse("Connect without a UserId");
            UserId = authValues.UserId;
            status = ChatUserStatus.Online;
            statusMessage = null;
            SetState(ChatState.ConnectingToFrontEnd);
            EngineHost.Later(() =>
            {
                if (State != ChatState.ConnectingToFrontEnd) return;
                online.Add(this);
                AnnounceStatus(false);
                inbox.Add(() => { SetState(ChatState.ConnectedToFrontEnd); listener.OnConnected(); });
            });
            return true;
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            SetState(ChatState.Disconnecting);
            EngineHost.Later(() =>
            {
                online.Remove(this);
                friends.Clear();
                status = ChatUserStatus.Offline;
                AnnounceStatus(false);
                inbox.Add(() => { PublicChannels.Clear(); SetState(ChatState.Disconnected); listener.OnDisconnected(); });
            });
        }

        /// <summary>Subscribes to channels; each one's last messagesFromHistory messages (-1: all) come with it.</summary>
        public bool Subscribe(string[] channels, int messagesFromHistory = 0)
        {
            if (!CanChat) return Refuse("Subscribe");
            foreach (var name in channels)
            {
                if (!history.ContainsKey(name)) history[name] = new List<(string, object)>();
                var past = history[name];
                var recent = past.Skip(messagesFromHistory < 0 ? 0 : Math.Max(0, past.Count - messagesFromHistory)).ToArray();
                var senders = recent.Select(r => r.sender).ToArray();
                var messages = recent.Select(r => r.message).ToArray();
                var channel = PublicChannels[name] = new ChatChannel(name);
                if (recent.Length > 0) Deliver(() => { channel.Add(senders, messages); listener.OnGetMessages(name, senders, messages); });
            }
            Deliver(() => listener.OnSubscribed(channels, channels.Select(_ => true).ToArray()));
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat) return Refuse("Unsubscribe");
            foreach (var name in channels) PublicChannels.Remove(name);
            Deliver(() => listener.OnUnsubscribed(channels));
            return true;
        }

        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook = false)
        {
            // forwardAsWebhook is ignored, while Photon Chat would forward the message to the
            // app's webhooks.
            if (!CanChat || !PublicChannels.ContainsKey(channelName)) return Refuse("PublishMessage to '" + channelName + "', a channel not subscribed,");
            history[channelName].Add((UserId, message));
            foreach (var client in online.Where(c => c.PublicChannels.ContainsKey(channelName)).ToArray())
            {
                var sender = UserId;
                client.Deliver(() =>
                {
                    if (!client.PublicChannels.TryGetValue(channelName, out var channel)) return;
                    channel.Add(new[] { sender }, new[] { message });
                    client.listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
                });
            }
            return true;
        }

        /// <summary>Reaches every client of the target user; the sender gets its own copy too.</summary>
        public bool SendPrivateMessage(string target, object message, bool encrypt = false)
        {
            // encrypt is ignored, so private messages are never encrypted here, which Photon Chat
            // can do.
            if (!CanChat || string.IsNullOrEmpty(target)) return Refuse("SendPrivateMessage to '" + target + "'");
            var sender = UserId;
            var channelName = sender + ":" + target;
            foreach (var client in online.Where(c => c == this || c.UserId == target).ToArray())
                client.Deliver(() => client.listener.OnPrivateMessage(sender, message, channelName));
            return true;
        }

        /// <summary>Friends' statuses reach this client: now for those online, later on each change.</summary>
        public bool AddFriends(string[] friends)
        {
            if (!CanChat) return Refuse("AddFriends");
            foreach (var id in friends)
            {
                this.friends.Add(id);
                var friend = online.FirstOrDefault(c => c.UserId == id);
                if (friend == null) continue;
                int s = friend.status;
                var m = friend.statusMessage;
                Deliver(() => listener.OnStatusUpdate(id, s, m != null, m));
            }
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!CanChat) return Refuse("RemoveFriends");
            foreach (var id in friends) this.friends.Remove(id);
            return true;
        }

        public bool SetOnlineStatus(int status, object message = null, bool skipMessage = false)
        {
            if (!CanChat) return Refuse("SetOnlineStatus");
            this.status = status;
            if (!skipMessage) statusMessage = message;
            AnnounceStatus(!skipMessage);
            return true;
        }

        void AnnounceStatus(bool gotMessage)
        {
            int s = status;
            var m = statusMessage;
            foreach (var client in online.Where(c => c != this && c.friends.Contains(UserId)).ToArray())
            {
                var user = UserId;
                client.Deliver(() => client.listener.OnStatusUpdate(user, s, gotMessage, m));
            }
        }

        internal static void Reset() { online.Clear(); history.Clear(); }
    }
}
