/*
 * Hosts video in a user control and adds a dependency property for the margin of a pop-out button,
 * which XAML can set or bind.
 */
using SymeBex.FenreRia.Models;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Views
{
    /// <summary>
    /// Interaction logic for Video.xaml
    /// </summary>
    public partial class Video : UserControl
    {
        public Video()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default margin is 10 on every side. One Thickness value is built at registration and
        /// serves as the default for every instance.
        /// </summary>
        public static readonly DependencyProperty PopOutButtonMarginProperty = DependencyProperty.Register(
            nameof(PopOutButtonMargin),
            typeof(Thickness),
            typeof(Video),
            new PropertyMetadata(new Thickness(10, 10, 10, 10)));

        public Thickness PopOutButtonMargin
        {
            get { return (Thickness)GetValue(PopOutButtonMarginProperty); }
            set { SetValue(PopOutButtonMarginProperty, value); }
        }
    }
}
