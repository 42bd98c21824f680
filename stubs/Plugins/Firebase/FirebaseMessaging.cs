// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the TokenReceived and
// MessageReceived events, Send, Subscribe and Unsubscribe. It keeps what it was sent (upstream
// messages, subscribed topics); MessagingStandIn plays the server's side for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string MessageId { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>Upstream messages sent, in order (the stand-in's record).</summary>
        public static readonly List<FirebaseMessage> sentMessages = new List<FirebaseMessage>();
        /// <summary>Topics subscribed now.</summary>
        public static readonly List<string> topics = new List<string>();

        static FirebaseMessaging()
        {
            PlayerLoop.onReset += () => { sentMessages.Clear(); topics.Clear(); };
        }

        public static void Send(FirebaseMessage message) { sentMessages.Add(message); }

        public static void Subscribe(string topic)
        {
            if (!topics.Contains(topic)) topics.Add(topic);
        }

        public static void Unsubscribe(string topic) { topics.Remove(topic); }

        internal static void RaiseTokenReceived(string token) { TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token)); }
        internal static void RaiseMessageReceived(FirebaseMessage message) { MessageReceived?.Invoke(null, new MessageReceivedEventArgs(message)); }
    }

    /// <summary>The messaging server's side, for tests: hands the app a registration token or a message.</summary>
    public static class MessagingStandIn
    {
        public static void DeliverToken(string token) { FirebaseMessaging.RaiseTokenReceived(token); }
        public static void DeliverMessage(FirebaseMessage message) { FirebaseMessaging.RaiseMessageReceived(message); }
    }
}
