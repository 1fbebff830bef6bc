using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using GalaSoft.MvvmLight.CommandWpf;

using Microsoft.Win32;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Models;
using DravaFen.Features.Edge;
using DravaFen.Pages;
using DravaFen.Services;
using DravaFen.Views.UserControls;

using SymeBex.Attributes;
using SymeBex.Blackbox.Model;
using SymeBex.Options.Enums;

namespace DravaFen.Views
{
    public partial class MultiBlackBoxSettings : UserControl
    {
    }
}
