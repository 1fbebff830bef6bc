using System.Windows;

namespace SoldeNia.Core.Desktop.Messaging.Interfaces
{
    /// <summary>
    /// Shows messages to the user.
    /// </summary>
    public interface IDialogService
    {
        void Show(string message, string title = "");

        MessageBoxResult ShowDialog(string message, string title, MessageBoxButton buttons);
    }
}
