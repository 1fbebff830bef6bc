/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using GalaSoft.MvvmLight.CommandWpf;

using Microsoft.Win32;
using SoldeNia.Core.Models;
using DravaFen.Features.Edge;
using DravaFen.Pages;
using DravaFen.Services;

using SymeBex.Attributes;

namespace DravaFen.Views
{
    public partial class MultiBlackBoxSettings : UserControl
    {
        public MultiBlackBoxSettings()
        {
            // InitializeComponent builds the XAML content and must run before any named element is
            // used.
            InitializeComponent();
        }
    }
}
