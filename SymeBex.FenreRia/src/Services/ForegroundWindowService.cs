/*
 * Lists the top-level windows a user might pick, as a dictionary from handle to title. GetWindows
 * walks every top-level window with EnumWindows and keeps one only if it is not the shell window,
 * is visible, has a title, passes the style test in IsAppWindow and does not share this
 * application's main window title. GetWindowsAsync logs and then runs the same synchronous walk.
 */
using SymeBex.FenreRia.Interfaces;
using SymeBex.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SymeBex.FenreRia.Services
{
    public class ForegroundWindowService : IWindowGrabber
    {
        private readonly ILogger logger;

        public ForegroundWindowService(ILogger logger)
        {
            this.logger = logger;
        }

        [DllImport("USER32.DLL")]
        private static extern bool EnumWindows(EnumWindowsProc enumFunc, int lParam);

        [DllImport("USER32.DLL")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex);

        [DllImport("USER32.DLL")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("USER32.DLL")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        public IDictionary<IntPtr, string> GetWindows()
        {
            logger.LogAsync("Getting shell window");
            Dictionary<IntPtr, string> windows = new();
            try
            {
                IntPtr shellWindow = GetShellWindow();

                // The callback returns true in every branch, so the walk never stops early and
                // rejected windows are simply skipped.
                _ = EnumWindows((hWnd, _) =>
                {
                    if (hWnd == shellWindow)
                    {
                        return true;
                    }

                    if (!IsWindowVisible(hWnd))
                    {
                        return true;
                    }

                    int length = GetWindowTextLength(hWnd);
                    if (length == 0)
                    {
                        return true;
                    }

                    if (!IsAppWindow(hWnd))
                    {
                        return true;
                    }

                    StringBuilder builder = new(length);
                    // The count passed includes room for the terminating null; passing only length
                    // would cut the last character off the title.
                    _ = GetWindowText(hWnd, builder, length + 1);
                    // The comparison is by title, so any other window whose title equals the main
                    // window's is dropped too.
                    if (builder.ToString() == Application.Current.MainWindow.Title)
                    {
                        return true;
                    }

                    windows[hWnd] = builder.ToString();
                    return true;
                }, 0);
            }
            catch
            {
                // On any exception, the failure is logged and the windows collected so far are
                // returned.
                logger.LogAsync("Get windows failed");
            }
            return windows;
        }

        public async Task<IDictionary<IntPtr, string>> GetWindowsAsync()
        {
            await logger.LogAsync("Getting windows");

            return GetWindows();
        }

        private static bool IsAppWindow(IntPtr hWnd)
        {
            IntPtr style = GetWindowLongPtr(hWnd, -16);  // window styles
            // A window qualifies only when every bit of each mask is set in the style value read
            // at index -16; one missing bit rejects it.
            return (((long)style & 0x10C00000L) == 0x10C00000L) && (((long)style & 0x10000000L) == 0x10000000L);
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);
    }

}
