/*
 * Holds one snackbar queue that shows each message for three seconds and does not discard repeated
 * text. AddMessage clears the queue before adding the new message.
 */
using MaterialDesignThemes.Wpf;
using System;

namespace SoldeNia.Inspector.WPF.UI.Services
{
    public class SnackbarService
    {
        public SnackbarMessageQueue MessageQueue { get; set; }
        public SnackbarService()
        {
            MessageQueue = new SnackbarMessageQueue(TimeSpan.FromSeconds(3)) { DiscardDuplicates = false };
        }


        public void AddMessage(string m)
        {
            MessageQueue.Clear();
            MessageQueue.Enqueue(m);
        }
    }
}
