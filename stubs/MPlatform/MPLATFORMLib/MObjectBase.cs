// Stand-in for the video SDK: the state every MPLATFORMLib object keeps (name, properties, formats, started or
// stopped, plugins) and the members they share. Not an SDK type itself; the M*Class stand-ins derive from it.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public abstract class MObjectBase : IMObject, IMFormat, IMPlugins
    {
        private readonly ConcurrentDictionary<string, string> props = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<eMFormatType, M_VID_PROPS> videoFormats = new ConcurrentDictionary<eMFormatType, M_VID_PROPS>();
        private readonly ConcurrentDictionary<eMFormatType, M_AUD_PROPS> audioFormats = new ConcurrentDictionary<eMFormatType, M_AUD_PROPS>();
        private readonly List<object> plugins = new List<object>();
        private string name = string.Empty;
        private eMState state = eMState.eMS_Closed;

        /// <summary>
        /// Raised when the object's state changes: "start" when it runs, "stop" when its playback stops,
        /// "close" when it is closed.
        /// </summary>
        public event OnEventSafeHandler OnEventSafe;

        /// <summary>
        /// Returns S_OK (0).
        /// </summary>
        public int ObjectNameSet(string bsName)
        {
            name = bsName ?? string.Empty;
            return 0;
        }

        public void ObjectNameGet(out string pbsName)
        {
            pbsName = name;
        }

        /// <summary>
        /// Returns S_OK (0).
        /// </summary>
        public int PropsSet(string bsName, string bsValue)
        {
            props[bsName] = bsValue;
            return 0;
        }

        /// <summary>
        /// A property never set reads as an empty string.
        /// </summary>
        public void PropsGet(string bsName, out string pbsValue)
        {
            pbsValue = props.TryGetValue(bsName, out var value) ? value : string.Empty;
        }

        /// <summary>
        /// Gives the format last set for that type (all zero if none). The format was not picked from a device
        /// list, so the index is -1 and the name empty.
        /// </summary>
        public void FormatVideoGet(eMFormatType eType, out M_VID_PROPS pVidProps, out int pnIndex, out string pbsName)
        {
            videoFormats.TryGetValue(eType, out pVidProps);
            pnIndex = -1;
            pbsName = string.Empty;
        }

        public void FormatVideoSet(eMFormatType eType, ref M_VID_PROPS pVidProps)
        {
            videoFormats[eType] = pVidProps;
        }

        public void FormatAudioSet(eMFormatType eType, ref M_AUD_PROPS pAudProps)
        {
            audioFormats[eType] = pAudProps;
        }

        public virtual void ObjectStart(object pSourceObject)
        {
            SetState(eMState.eMS_Running);
        }

        public void ObjectClose()
        {
            SetState(eMState.eMS_Closed);
        }

        public void ObjectStateGet(out eMState peState)
        {
            peState = state;
        }

        public void FilePlayStart()
        {
            SetState(eMState.eMS_Running);
        }

        public void FilePlayStop(double dblTimeForChange)
        {
            SetState(eMState.eMS_Stopped);
        }

        /// <summary>
        /// A blank frame of the object's video size: its convert format if set, else its output, else its input.
        /// </summary>
        public void ObjectFrameGet(out MFrame ppFrame, string bsChannelID)
        {
            ppFrame = new MFrame(FrameProps());
        }

        public void PluginsAdd(object pPlugin, int nReserved)
        {
            lock (plugins)
            {
                plugins.Remove(pPlugin);
                plugins.Add(pPlugin);
            }
        }

        /// <summary>
        /// Moves the plugin to the given position; -1 or a position past the end moves it last.
        /// </summary>
        public void PluginsReorder(object pPlugin, int nPosition)
        {
            lock (plugins)
            {
                if (!plugins.Remove(pPlugin))
                {
                    throw new COMException("The plugin was not added to this object.");
                }
                plugins.Insert(nPosition < 0 || nPosition > plugins.Count ? plugins.Count : nPosition, pPlugin);
            }
        }

        public void PluginsRemove(object pPlugin)
        {
            lock (plugins)
            {
                plugins.Remove(pPlugin);
            }
        }

        protected M_VID_PROPS FrameProps()
        {
            foreach (var type in new[] { eMFormatType.eMFT_Convert, eMFormatType.eMFT_Output, eMFormatType.eMFT_Input })
            {
                if (videoFormats.TryGetValue(type, out var format) && !format.Equals(default(M_VID_PROPS)))
                {
                    return format;
                }
            }
            return default;
        }

        private void SetState(eMState newState)
        {
            if (state == newState)
            {
                return;
            }
            state = newState;
            var eventName = newState == eMState.eMS_Running ? "start" : newState == eMState.eMS_Stopped ? "stop" : "close";
            OnEventSafe?.Invoke(name, eventName, string.Empty, null);
        }
    }
}
