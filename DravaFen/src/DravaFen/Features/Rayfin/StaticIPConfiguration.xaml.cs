/*
 * Code-behind for a user control with no behaviour beyond loading its XAML layout when
 * constructed.
 */
using GalaSoft.MvvmLight.Ioc;
using SymeBex.FenreRia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MPLATFORMLib;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for StaticIPConfiguration.xaml
    /// </summary>
    public partial class StaticIPConfiguration : UserControl
    {
        public StaticIPConfiguration()
        {
            // Named elements from the markup exist only after this call, so any later setup
            // belongs below it.
            InitializeComponent();
        }
    }
}
