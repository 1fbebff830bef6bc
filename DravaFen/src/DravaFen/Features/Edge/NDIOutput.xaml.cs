/*
 * Code-behind that only loads this user control's XAML layout when constructed.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    public partial class NDIOutput : UserControl
    {
        public NDIOutput()
        {
            InitializeComponent();
        }
    }
}
