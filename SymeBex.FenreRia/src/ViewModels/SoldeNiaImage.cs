/*
 * A D3DImage that makes its protected CopyBackBuffer public, so callers can snapshot the displayed
 * surface.
 */
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SymeBex.FenreRia.ViewModels
{
    public class SoldeNiaImage : D3DImage
    {
        #region Methods
        public new BitmapSource CopyBackBuffer()
        {
            return base.CopyBackBuffer();
        }
        #endregion
    }
}
