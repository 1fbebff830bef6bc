using System;

namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// One piece of received or sent data with the time it was created.
    /// </summary>
    public class CommunicationData
    {
        public CommunicationData(string data)
        {
            Data = data;
            Created = DateTime.Now;
        }

        public DateTime Created { get; }

        public string Data { get; }

        public override string ToString() => Data;
    }
}
