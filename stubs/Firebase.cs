// Stand-in for Firebase Messaging (Firebase.Messaging): no push server. Each TokenReceived handler gets a new
// registration token, and the host delivers a message to MessageReceived as the push server would.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token;
    }

    public class FirebaseMessage
    {
        public string From;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message;
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add => value(null, new TokenReceivedEventArgs { Token = Guid.NewGuid().ToString("N") });
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Deliver(string from) => MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { From = from } });
    }
}
