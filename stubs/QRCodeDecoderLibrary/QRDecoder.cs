// Stand-in for the QRCodeDecoderLibrary QR code reader (not served by the registry): the QRDecoder members the
// project calls, handing the decoding on to ZXing.Net.
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ZXing;
using ZXing.Common;

namespace QRCodeDecoderLibrary
{
    public class QRDecoder
    {
        private readonly BarcodeReaderGeneric reader = new BarcodeReaderGeneric
        {
            Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.QR_CODE }, TryHarder = true },
        };

        /// <summary>
        /// The data of every QR code found in the image, as bytes; null when there is none.
        /// </summary>
        public byte[][] ImageDecoder(Bitmap InputImage)
        {
            var data = InputImage.LockBits(new Rectangle(0, 0, InputImage.Width, InputImage.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var pixels = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            InputImage.UnlockBits(data);

            var results = reader.DecodeMultiple(new RGBLuminanceSource(pixels, InputImage.Width, InputImage.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
            return results?.Select(r => Encoding.UTF8.GetBytes(r.Text)).ToArray();
        }

        public static string ByteArrayToStr(byte[] DataArray)
        {
            return Encoding.UTF8.GetString(DataArray);
        }
    }
}
