/*
 * Defines an immutable record carrying a request name, a connection id and an untyped payload.
 */
using SymeBex.Communicators.DataTypes;
using System;

namespace DravaFen.Features.Edge
{
    public record EdgePacket
    {
		public String Request { get; init; }
        public String ConnectionId { get; init; }
        public Object Payload { get; init; }
    }
}
