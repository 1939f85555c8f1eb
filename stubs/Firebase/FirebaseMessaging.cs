// Stand-in for Firebase Cloud Messaging (Firebase is not available here): the device gets one
// registration token per launch, handed to each TokenReceived handler as soon as it registers;
// MessageReceived fires for messages given to DeliverMessage (the push that a server would send).
using System;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        private static readonly object s_sync = new object();
        private static readonly string s_token = Guid.NewGuid().ToString("N") + ":APA91b" + Guid.NewGuid().ToString("N");
        private static EventHandler<TokenReceivedEventArgs> s_tokenReceived;
        private static EventHandler<MessageReceivedEventArgs> s_messageReceived;

        // A new handler gets the token at once, on the registering thread.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                lock (s_sync)
                {
                    s_tokenReceived += value;
                }
                if (value != null)
                {
                    value(null, new TokenReceivedEventArgs(s_token));
                }
            }
            remove
            {
                lock (s_sync)
                {
                    s_tokenReceived -= value;
                }
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                lock (s_sync)
                {
                    s_messageReceived += value;
                }
            }
            remove
            {
                lock (s_sync)
                {
                    s_messageReceived -= value;
                }
            }
        }

        // Not part of Firebase: a push message arriving from the server.
        public static void DeliverMessage(FirebaseMessage message)
        {
            EventHandler<MessageReceivedEventArgs> handlers;
            lock (s_sync)
            {
                handlers = s_messageReceived;
            }
            UnityEngine.Debug.Log("Messaging: message from " + message.From);
            if (handlers != null)
            {
                handlers(null, new MessageReceivedEventArgs(message));
            }
        }

        internal static void RemoveAllHandlers()
        {
            lock (s_sync)
            {
                s_tokenReceived = null;
                s_messageReceived = null;
            }
        }
    }
}
