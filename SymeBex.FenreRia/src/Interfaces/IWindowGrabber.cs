using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Lists the windows that can be captured, by handle and title.
    /// </summary>
    public interface IWindowGrabber
    {
        IDictionary<IntPtr, string> GetWindows();

        Task<IDictionary<IntPtr, string>> GetWindowsAsync();
    }
}
