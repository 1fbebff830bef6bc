using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Extensions
{
    public static class FenreRiaSourceExtensions
    {
        /// <summary>
        /// Size, rate and scan of a format name, e.g. "HD 1080i 50 1920x1080@25.00i 16:9" gives
        /// "1920x1080@25.00i"; a name without them is returned as it is. The friendly name is part of the full
        /// name, so it finds the full one again (see <see cref="SetFormat"/>).
        /// </summary>
        public static string ToFriendlyFormat(this string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return format;
            }

            var match = Regex.Match(format, @"\d+x\d+@\d+\.\d+\w");
            return match.Success ? match.Value : format;
        }

        /// <summary>
        /// Sets the device of the given type ("Video", "Audio").
        /// </summary>
        public static void SetDevice(this FenreRiaSource source, string deviceType, string name)
        {
            source.DeviceSet(Enum.Parse<DeviceTypes>(deviceType, true), name);
        }

        /// <summary>
        /// Sets the first listed format that contains the given (full or friendly) format name.
        /// </summary>
        public static void SetFormat(this FenreRiaSource source, string format)
        {
            source.FormatVideoSet(source.GetVideoFormats().FirstOrDefault(f => f.Contains(format)) ?? format);
        }

        /// <summary>
        /// True when the source reports an input format with a picture size, i.e. it receives a signal.
        /// </summary>
        public static Task<bool> HasVideoAsync(this FenreRiaSource source)
        {
            return Task.Run(() => !source.GetResolution().IsEmpty);
        }

        /// <summary>
        /// Names of the video capture devices.
        /// </summary>
        public static IEnumerable<string> GetCaptureDevices(this FenreRiaSource source)
        {
            return source.GetInputs("video");
        }

        /// <summary>
        /// Line-ins of the current video device.
        /// </summary>
        public static IEnumerable<string> GetVideoInputs(this FenreRiaSource source)
        {
            return source.GetInputs("video::line-in");
        }
    }
}
