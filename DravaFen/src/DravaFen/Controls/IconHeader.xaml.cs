/*
 * Pairs a text header with a vector icon in a user control, exposing both as dependency properties
 * so XAML can bind or style them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Text.Json;
using System.Windows.Markup;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for IconHeader.xaml
    /// </summary>
    public partial class IconHeader : UserControl
    {
        public IconHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with empty metadata, so Header starts as null and its changes carry no layout
        /// flags or callbacks.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header),
            typeof(String),
            typeof(IconHeader),
            new PropertyMetadata());
        public String Header
        {
            // The wrapper only forwards to GetValue and SetValue, because WPF bindings set the
            // dependency property directly and bypass it.
            get { return (String)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon),
            typeof(Geometry),
            typeof(IconHeader),
            new PropertyMetadata());
        public Geometry Icon
        {
            get { return (Geometry)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
