using SoldeNia.Core.Desktop.Messaging.Interfaces;
using System.Windows;

namespace SoldeNia.Core.Desktop.Messaging
{
    /// <summary>
    /// Shows messages in WPF message boxes, on the UI thread.
    /// </summary>
    public class DialogService : IDialogService
    {
        public void Show(string message, string title = "")
        {
            ShowDialog(message, title, MessageBoxButton.OK);
        }

        public MessageBoxResult ShowDialog(string message, string title, MessageBoxButton buttons)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return MessageBox.Show(message, title, buttons);
            }
            return dispatcher.Invoke(() => MessageBox.Show(message, title, buttons));
        }
    }
}
