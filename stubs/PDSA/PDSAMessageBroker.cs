// Stand-in for the PDSA library, which can't be had: PDSA.MessageBroker, written from its callers
// in KidsSong and OnlineVideo.
using System;

namespace PDSA.MessageBroker
{
    public delegate void MessageReceivedEventHandler(object sender, PDSAMessageBrokerEventArgs e);

    public class PDSAMessageBrokerMessage
    {
        public PDSAMessageBrokerMessage(string messageName, string messageBody)
        {
            MessageName = messageName;
            MessageBody = messageBody;
        }

        public string MessageName { get; set; }
        public string MessageBody { get; set; }
    }

    public class PDSAMessageBrokerEventArgs : EventArgs
    {
        public PDSAMessageBrokerEventArgs(PDSAMessageBrokerMessage message)
        {
            MessageObject = message;
        }

        public string MessageName { get { return MessageObject.MessageName; } }
        public PDSAMessageBrokerMessage MessageObject { get; private set; }
    }

    /// <summary>
    /// Hands every message to every subscriber of MessageReceived.
    /// </summary>
    public class PDSAMessageBroker
    {
        public event MessageReceivedEventHandler MessageReceived;

        public void SendMessage(PDSAMessageBrokerMessage message)
        {
            MessageReceivedEventHandler handler = MessageReceived;
            if (handler != null) handler(this, new PDSAMessageBrokerEventArgs(message));
        }
    }
}
