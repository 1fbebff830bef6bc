namespace DravaFen.Features.Edge;

/// <summary>
/// A record, so two channels compare equal when all five properties match.
/// </summary>
public record EdgeChannel
{
    public string address { get; init; }
    public int index { get; init; }
    public string name { get; init; }
    public bool isStreaming { get; init; }
    public string type { get; init; }
}
