/*
 * Wraps a live capture object so callers can choose a video device, its line-in input and its
 * input format by name, and start or stop it off the calling thread. Each setter forwards to the
 * underlying device call first and raises its change event afterwards. Format selection relies on
 * GetVideoFormats producing the same filtered order that FormatVideoSet maps back to driver
 * indices. IsStarted changes only after the start or close call has returned.
 */
using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    /// <summary>
    /// Capture-device input that reports device, format and line-in changes through events.
    /// </summary>
    public class FenreRiaSource : MPLATFORMLib.MLiveClass, ILiveSource, IPreviewInput
    {
        private bool? isStarted;

        /// <summary>
        /// deviceType is passed as its lower-cased enum name, so DeviceTypes.Video becomes "video";
        /// the extra parameter string is left empty.
        /// </summary>
        public void DeviceSet(DeviceTypes deviceType, string name)
        {
            DeviceSet(deviceType.ToString().ToLower(), name, string.Empty);
            if (deviceType == DeviceTypes.Video)
            {
                // Only video device changes are announced.
                DeviceChanged?.Invoke(this, name);
            }
        }

        public event EventHandler<string> DeviceChanged;
        public event EventHandler<string> FormatChanged;
        public event EventHandler<string> InputChanged;
        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted
        {
            get
            {
                return isStarted;
            }
            set
            {
                // Assigning the current value, including null over null, raises no event.
                if (isStarted == value)
                    return;

                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        public void FormatVideoSet(string format)
        {
            var formats = GetVideoFormats();
            // With no selectable formats the call silently does nothing.
            if (!formats.Any())
            {
                return;
            }

            // GetVideoFormats is lazy, so Any and ToList each query the driver again; the lookup
            // is a case-sensitive exact match within the filtered list.
            var index = formats.ToList().IndexOf(format);
            if (index == -1)
            {
                throw new ArgumentOutOfRangeException($"{format} doesn't exit");
            }

            // Only the video device name is needed here, to decide the index offset.
            DeviceGet("video", out var name, out _, out _);
            // The index lists formats with "Auto" entries removed; for Decklink devices the driver
            // index is one higher, e.g. list position 2 maps to driver index 3.
            index += name.IndexOf("decklink", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;
            // Reads the driver's properties at the mapped index and applies them unchanged as the
            // input format. The requested name is announced only after that succeeds.
            FormatVideoGetByIndex(MPLATFORMLib.eMFormatType.eMFT_Input, index, out var props, out _);
            FormatVideoSet(MPLATFORMLib.eMFormatType.eMFT_Input, ref props);
            FormatChanged?.Invoke(this, format);
        }

        public IEnumerable<string> GetAudioInputs()
        {
            return GetInputs("audio");
        }

        public string GetDevice()
        {
            // Only the device name is returned; the format string and length are discarded.
            DeviceGet("video", out var value, out var format, out var length);
            return value;
        }

        public IEnumerable<string> GetExternalAudioInputs()
        {
            return GetInputs("ext_audio");
        }

        public string GetFormat()
        {
            FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Input, out _, out _, out string format);
            return format;
        }

        public string GetInput()
        {
            // Reads the same line-in target that InputSet writes.
            DeviceGet("video::line-in", out var value, out var format, out var length);
            return value;
        }

        public MPLATFORMLib.IMObject GetMObject()
        {
            return this;
        }

        public Size GetResolution()
        {
            FormatVideoGet(MPLATFORMLib.eMFormatType.eMFT_Input, out MPLATFORMLib.M_VID_PROPS props, out var buff_length, out var format);
            return new Size(props.nWidth, props.nHeight);
        }

        public IEnumerable<string> GetVideoFormats()
        {
            // The sequence is produced lazily: the driver is queried only during enumeration, and
            // each new enumeration starts again from index 0.
            FormatVideoGetCount(MPLATFORMLib.eMFormatType.eMFT_Input, out var count);
            for (int i = 0; i < count; i++)
            {
                FormatVideoGetByIndex(MPLATFORMLib.eMFormatType.eMFT_Input, i, out MPLATFORMLib.M_VID_PROPS props, out var value);
                // Entries containing "Auto" are hidden, which is why FormatVideoSet has to
                // re-offset indices.
                if (!value.Contains("Auto"))
                {
                    yield return value;
                }
            }
        }

        public void InputSet(string name)
        {
            DeviceSet("video::line-in", name, string.Empty);
            InputChanged?.Invoke(this, name);
        }

        public Task StartAsync()
        {
            return Task.Run(() =>
            {
                // ObjectStart runs on a thread-pool thread. IsStarted is set only after it
                // returns, so a throw faults the task and leaves IsStarted unchanged.
                ObjectStart(null);
                IsStarted = true;
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                // As with start, IsStarted becomes false only if ObjectClose returns without
                // throwing.
                ObjectClose();
                IsStarted = false;
            });
        }

        internal IEnumerable<string> GetInputs(string inputType)
        {
            int btCount;
            try
            {
                // A device with no such input type can throw; that is reported as an empty list.
                DeviceGetCount(0, inputType, out btCount);
            }
            catch
            {
                return Enumerable.Empty<string>();
            }

            var returns = Array.Empty<string>();
            // A count of zero or less gives an empty array; device index 0 is always the one
            // queried.
            if (btCount > 0)
            {
                returns = new string[btCount];
                for (int i = 0; i < btCount; i++)
                {
                    // Entries are stored in driver order, so list positions match the driver's
                    // indices.
                    DeviceGetByIndex(0, inputType, i, out var value, out var length);
                    returns[i] = value;
                }
            }
            return returns;
        }
    }
}
