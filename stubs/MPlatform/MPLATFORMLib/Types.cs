// Stand-in for the video SDK's MPLATFORMLib enums, structs, interfaces and event signature (only what the
// program uses).
namespace MPLATFORMLib
{
    /// <summary>
    /// Which of an object's formats a call reads or writes. The input format is also named FORMAT_VIDEO_INPUT
    /// and the output format FORMAT_VIDEO_DEVICE; the buffer, source and audio formats are kept apart.
    /// </summary>
    public enum eMFormatType
    {
        eMFT_Input = 0,
        eMFT_Output = 1,
        eMFT_Convert = 2,
        FORMAT_VIDEO_INPUT = eMFT_Input,
        FORMAT_VIDEO_DEVICE = eMFT_Output,
        FORMAT_VIDEO_BUFFER = 3,
        FORMAT_VIDEO_SOURCE = 4,
        FORMAT_AUDIO_DEVICE = 5
    }

    /// <summary>
    /// State of an object: closed until started, running once started or playing, stopped after its
    /// playback stops.
    /// </summary>
    public enum eMState
    {
        eMS_Closed = 0,
        eMS_Stopped = 1,
        eMS_Running = 2
    }

    /// <summary>
    /// The SDK's constants holder; the program only names the type.
    /// </summary>
    public static class mpConstants
    {
    }

    public struct M_VID_PROPS
    {
        public int nWidth;
        /// <summary>
        /// Negative for a bottom-up frame.
        /// </summary>
        public int nHeight;
        public int nRowBytes;
        public double dblRate;
    }

    public struct M_AUD_PROPS
    {
        public int nChannels;
        public int nBitsPerSample;
        public int nSamplesPerSec;
    }

    public struct M_AV_PROPS
    {
        public M_VID_PROPS vidProps;
    }

    /// <summary>
    /// Signature of the OnEventSafe event: the raising object's name, the event's name and parameter, and an
    /// event object (none is handed out here, so it is null).
    /// </summary>
    public delegate void OnEventSafeHandler(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject);

    public interface IMObject
    {
        void ObjectNameGet(out string pbsName);

        void ObjectFrameGet(out MFrame ppFrame, string bsChannelID);
    }

    public interface IMFormat
    {
        void FormatVideoGet(eMFormatType eType, out M_VID_PROPS pVidProps, out int pnIndex, out string pbsName);
    }

    public interface IMPlugins
    {
        void PluginsAdd(object pPlugin, int nReserved);

        void PluginsReorder(object pPlugin, int nPosition);

        void PluginsRemove(object pPlugin);
    }

    public interface IMElements
    {
        void ElementsAdd(string bsID, string bsType, string bsProps, out MElement ppElement, double dblTimeForChange);
    }
}
