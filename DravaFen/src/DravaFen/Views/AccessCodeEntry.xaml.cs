using System.Windows.Controls;

namespace DravaFen.Views
{
    /// <summary>
    /// Interaction logic for AccessCodeEntry.xaml
    /// </summary>
    public partial class AccessCodeEntry : UserControl
    {
        public AccessCodeEntry()
        {
            InitializeComponent();
        }
       
    }
}
