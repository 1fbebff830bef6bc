using Newtonsoft.Json;
using SoldeNia.Core.Desktop;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Interaction logic for DataOutputWizard.xaml
    /// </summary>
    public partial class DataOutputWizard : UserControl
    {
    }
}
