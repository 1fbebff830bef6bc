using System.Collections.ObjectModel;

namespace FendeTix.Models
{
    /// <summary>
    /// A node of the licence tree: a line of text and the nodes under it.
    /// </summary>
    public class StringTreeViewItem
    {
        public StringTreeViewItem(string text)
        {
            Text = text;
        }

        public ObservableCollection<StringTreeViewItem> SubItems { get; } = new();

        public string Text { get; }
    }
}
