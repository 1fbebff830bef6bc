/*
 * Code-behind for a user control. The constructor only calls InitializeComponent, which loads the
 * matching XAML, and the class adds no state or handlers of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using DravaFen.API;
using DravaFen.Features.Data;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.DVR.Models;
using SymeBex.Services;
using SymeBex.FenreRia.ViewModels;
using Camera = SoldeNia.Core.Desktop.Models.Camera;
using FormsButton = System.Windows.Forms.Button;

namespace DravaFen.Pages
{
	/// <summary>
	/// Interaction logic for PriorityMode.xaml
	/// </summary>
	public partial class PriorityMode : UserControl
	{
		public PriorityMode()
		{
			InitializeComponent();
		}
	}
}
