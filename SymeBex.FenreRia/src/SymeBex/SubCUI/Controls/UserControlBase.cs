using System.Windows.Controls;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// Base of the input picker controls.
    /// </summary>
    public class UserControlBase : UserControl
    {
    }
}
