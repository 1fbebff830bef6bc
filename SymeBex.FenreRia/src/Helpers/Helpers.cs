/*
 * Static utilities that copy a media frame's 32-bit video buffer into a resized Bitmap, release
 * COM wrappers, and pick a saved setting or list index only if it still fits the given list,
 * falling back to the first entry otherwise.
 */
using MPLATFORMLib;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SymeBex.FenreRia.Helpers
{
    public static class Helpers
    {
        /// <summary>
        /// A width or height of 0 keeps the frame's own size, and the frame height is taken as an
        /// absolute value.
        /// </summary>
        public static Bitmap MFrame2Bitmap(ref MFrame _mFrame, out M_VID_PROPS _vidProps, int width=0, int height=0)
        {
            if (_mFrame is null)
                throw new ArgumentNullException(nameof(_mFrame));
            // Only the buffer pointer is used; the size output is discarded.
            _mFrame.FrameVideoGetBytes(out int _, out long _bytePointer);
            _mFrame.FrameAVPropsGet(out M_AV_PROPS _avProps);
            Bitmap btmp = null;
            width = (width == 0 ? _avProps.vidProps.nWidth : width);
            height = (height == 0 ? Math.Abs(_avProps.vidProps.nHeight) : height);
            try
            {
                // The wrapper reads the frame's memory in place using its row stride. Drawing it
                // into a new Bitmap of the target size copies the pixels, so the result outlives
                // the wrapper and the frame. For example, a 1920x1080 frame with 160 and 90 gives
                // a 160x90 copy.
                using (Bitmap wrapped = new Bitmap(_avProps.vidProps.nWidth, Math.Abs(_avProps.vidProps.nHeight), _avProps.vidProps.nRowBytes, PixelFormat.Format32bppRgb, new IntPtr(_bytePointer)))
                    btmp = new Bitmap(wrapped, new Size(width, height));
            }
            catch (Exception)
            {
                
            }
            // _vidProps is set even when the copy threw and null is returned.
            _vidProps = _avProps.vidProps;
            return btmp;
        }

        public static void ReleaseComObj(object comObj)
        {
            if (comObj != null && Marshal.IsComObject(comObj))
            {
                Marshal.ReleaseComObject(comObj);
            }
        }

        /// <summary>
        /// Example: with the list {A, B}, a saved B returns B, while a saved C or no saved value
        /// returns A. An empty list returns default(T).
        /// </summary>
        public static T ValidateList<T>(string entry, IList<T> collection, ISettingsService settings)
        {
            T value = default;
            if (collection.Count > 0)
            {
                if (settings.TryLoad(entry, out T savedValue))
                {
                    if (collection.Contains(value = savedValue))
                    {
                        return value;
                    }
                    else
                    {
                        return collection[0];
                    }
                }
                return collection[0];
            }
            return value;
        }

        /// <summary>
        /// A saved negative index also falls back to 0. For example, with 3 entries a saved 2
        /// returns 2 and a saved -1 returns 0.
        /// </summary>
        public static int ValidateListIndex(string entry, ICollection<string> collection, ISettingsService settings)
        {
            int index = 0;
            settings.TryLoad(entry, out int output);
            // The single & evaluates every side, so index is always assigned. A saved index past
            // the end falls back to 0. An empty collection returns -1.
            if (collection.Count > 0 & (index = output) >= 0 & index < collection.Count)
            {
                return index;
            }
            else if (collection.Count > 0)
            {
                return 0;
            }
            return -1;
        }
    }
}
