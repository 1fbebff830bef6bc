/*
 * A user control that carries a single Message string. Message is registered as a dependency
 * property with an empty default, so it can be bound or styled from XAML, and the wrapper property
 * only forwards to GetValue and SetValue.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SoldeNia.Inspector.WPF.UI.Views
{
    /// <summary>
    /// Interaction logic for HintFiller.xaml
    /// </summary>
    public partial class HintFiller : UserControl
    {

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(HintFiller), new PropertyMetadata(string.Empty));

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public HintFiller()
        {
            InitializeComponent();
        }
    }
}
