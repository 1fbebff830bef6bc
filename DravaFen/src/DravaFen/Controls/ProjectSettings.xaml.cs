/*
 * Exposes a bindable Title string registered as a dependency property with empty metadata, so
 * Title reads null until it is set or bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProjectSettings.xaml
    /// </summary>
    public partial class ProjectSettings : UserControl
    {
        public ProjectSettings()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title),
            typeof(string),
            typeof(ProjectSettings),
            new PropertyMetadata());

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            // SetValue goes through the dependency property system, so bindings and styles on
            // Title see each change.
            set => SetValue(TitleProperty, value);
        }

        // The caret index and focus of the cursor
        int lastCaretIndex;
        TextBox lastFocus;
    }
}
