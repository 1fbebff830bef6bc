using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Screen = System.Windows.Forms.Screen;

namespace SymeBex.FenreRia.Controls
{
    /// <summary>
    /// Full-screen pop-out of a channel preview; Escape closes it.
    /// </summary>
    public partial class OutputWindow : Window
    {
        public OutputWindow()
        {
            InitializeComponent();
            KeyDown += (_, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
            Closed += (_, __) => UserClosed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler UserClosed;

        /// <summary>
        /// Device name of the screen the window is on.
        /// </summary>
        public string MyScreen => Screen.FromHandle(new WindowInteropHelper(this).Handle).DeviceName;

        /// <summary>
        /// Moves the window to the screen with the given device name and maximizes it there; an unknown name
        /// leaves it where it is.
        /// </summary>
        public void MoveToScreen(string screenName)
        {
            var screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName == screenName);
            if (screen is null)
            {
                return;
            }

            WindowState = WindowState.Normal;
            Left = screen.WorkingArea.Left;
            Top = screen.WorkingArea.Top;
            WindowState = WindowState.Maximized;
        }
    }
}
