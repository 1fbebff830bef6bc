namespace ProtectionRuntime
{
    /// <summary>
    /// The kind of value a reply from the native runtime carries, stored as the type byte of the
    /// reply root (ReplyUnionValue). Idle is the empty kind, 0 as in every FlatBuffers union. The
    /// numbers the native runtime's schema gives the other kinds are not in this repository:
    /// here they follow the order the code lists them in, so only replies written by this code
    /// are sure to read back right.
    /// </summary>
    public enum DispatchMode : byte
    {
        Idle = 0,
        Request,
        Response,
        Text,
        Binary,
        Header,
        Stream,
        Flag,
        Count
    }

    /// <summary>
    /// The kind of message sent to the native runtime, stored as the type byte of the request
    /// root (RequestUnionValue). 0 is the empty kind of a FlatBuffers union, so the kinds start at 1;
    /// like DispatchMode, they follow the order RuntimeSession.GetMessageKind lists them in, as
    /// the native schema's numbers are not in this repository.
    /// </summary>
    public enum MessageKind : byte
    {
        gjzimrngue = 1,
        penwyokxkn,
        ifjpmtqokj,
        umakhsxnga,
        dktefdtdmm,
        osnzmljeqi,
        yhqkzyertd,
        sgfwropouv,
        gmpkolavzd
    }

    /// <summary>
    /// The status of a command reply. None is success: it is what an absent status field reads
    /// as, and RuntimeSession.ExecuteCommand takes 0 for success. Any other status comes from the
    /// native runtime as a number.
    /// </summary>
    public enum ArgumentKind
    {
        None = 0
    }
}
