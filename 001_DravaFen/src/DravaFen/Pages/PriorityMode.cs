using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using MIE_BDC1;
using DravaFen.API;
using DravaFen.Features.Camera;
using DravaFen.Features.Data;
using DravaFen.Features.Overlay.SoldeNiaBoard;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.DVR.Models;
using SymeBex.Events;
using SymeBex.Events.Models;
using SymeBex.Services;
using SymeBex.FenreRia.ViewModels;
using Camera = SoldeNia.Core.Desktop.Models.Camera;
using FormsButton = System.Windows.Forms.Button;
using Common = SoldeNia.Standard.Common.Common;
using MessageBoxResult = MahApps.Metro.Controls.Dialogs.MessageDialogResult;

namespace DravaFen.Pages
{
	/// <summary>
	/// Interaction logic for PriorityMode.xaml
	/// </summary>
	public partial class PriorityMode : UserControl
	{
	}
}
