namespace DravaFen.Features.Edge
{
    /// <summary>
    /// The identity of the edge (specifically the SignalR client) 
    /// </summary>
    public record EdgeIdentity
    {
        /// <summary>
        /// The SignalR connection ID, which can be null before the connection is made.
        /// </summary>
        public string? ConnectionId { get; init; }
        public string? ComputerName { get; init; }
    }
}
