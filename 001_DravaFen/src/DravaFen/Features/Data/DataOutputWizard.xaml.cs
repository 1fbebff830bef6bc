using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Messaging.Messages;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extensions;
using SymeBex.Types.Enums;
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
