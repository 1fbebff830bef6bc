// Stand-in for the MaterialDesignThemes.Wpf library (not served by the registry): a plain WPF DialogHost. It shows
// its Content and, while IsOpen, its DialogContent above it; OpenDialogCommand and CloseDialogCommand open and close
// it from buttons inside it, and DialogOpened is raised each time it opens.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public class DialogOpenedEventArgs : RoutedEventArgs
    {
        public DialogOpenedEventArgs(object source) : base(null, source)
        {
        }
    }

    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand OpenDialogCommand = new RoutedCommand("OpenDialog", typeof(DialogHost));
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsOpenChanged));

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public DialogHost()
        {
            CommandBindings.Add(new CommandBinding(OpenDialogCommand, (s, e) => IsOpen = true));
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => IsOpen = false));
        }

        public event DialogOpenedEventHandler DialogOpened;

        public object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (DialogHost)d;
            // Raised once the dialog content is laid out and visible, so a handler can focus it.
            if ((bool)e.NewValue)
                host.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                    new Action(() => host.DialogOpened?.Invoke(host, new DialogOpenedEventArgs(host))));
        }
    }
}
