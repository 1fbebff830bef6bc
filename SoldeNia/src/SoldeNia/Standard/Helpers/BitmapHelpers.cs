/*
 * Converts a GDI+ bitmap into a WPF BitmapImage by encoding it as BMP into memory and decoding
 * that stream.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace SoldeNia.Standard.Helpers
{
    public static class BitmapHelpers
    {
        public static BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap is null)
            {
                throw new ArgumentNullException(nameof(bitmap));
            }

            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                // Save leaves the stream at its end, so rewinding lets the decoder read from the
                // start.
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad reads every pixel during EndInit, so the image stays usable after the
                // using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }
    }
}
