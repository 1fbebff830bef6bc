// Stand-in for the MaterialDesignThemes.Wpf library (not served by the registry): a plain WPF Snackbar that shows
// the messages of its MessageQueue one after the other, each for the queue's message duration.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar), new PropertyMetadata(null, MessageQueueChanged));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(Snackbar), new PropertyMetadata(false));

        private readonly DispatcherTimer timer;

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }

        public Snackbar()
        {
            timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                IsActive = false;
                ShowNext();
            };
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            private set => SetValue(IsActiveProperty, value);
        }

        private static void MessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            if (e.OldValue is SnackbarMessageQueue old)
                old.MessageQueued -= snackbar.Queue_MessageQueued;
            if (e.NewValue is SnackbarMessageQueue queue)
            {
                queue.MessageQueued += snackbar.Queue_MessageQueued;
                snackbar.ShowNext();
            }
        }

        private void Queue_MessageQueued(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ShowNext));
        }

        private void ShowNext()
        {
            if (IsActive || MessageQueue == null)
                return;
            var message = MessageQueue.Next();
            if (message == null)
                return;
            Content = message;
            IsActive = true;
            timer.Interval = MessageQueue.MessageDuration;
            timer.Start();
        }
    }
}
