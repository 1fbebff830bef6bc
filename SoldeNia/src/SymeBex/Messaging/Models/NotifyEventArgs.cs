using System;

namespace SymeBex.Messaging.Models
{
    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(string message, MessageTypes messageType, Type senderType = null)
        {
            Message = message;
            MessageType = messageType;
            SenderType = senderType;
        }

        public string Message { get; }

        public MessageTypes MessageType { get; }

        /// <summary>
        /// The type of the object that sent the message, when the sender gives it.
        /// </summary>
        public Type SenderType { get; }
    }
}
