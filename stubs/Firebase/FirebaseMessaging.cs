// Stand-in for Firebase Cloud Messaging (Firebase is not available here): the device gets one
// registration token per launch, handed to each TokenReceived handler as soon as it registers;
// no server sends pushes here, so MessageReceived never fires.
using System;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; }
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
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        private static readonly string s_token = Guid.NewGuid().ToString("N") + ":APA91b" + Guid.NewGuid().ToString("N");

        // A new handler gets the token at once, on the registering thread. The token never
        // changes, so no handler is called again and none needs to be kept.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (value != null)
                {
                    value(null, new TokenReceivedEventArgs(s_token));
                }
            }
            remove
            {
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
            }
            remove
            {
            }
        }
    }
}
