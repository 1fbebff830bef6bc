/*
 * View-model that exposes a dialog-open flag, an observable list of presentation entries and a
 * command that calls StartInputs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using System.Runtime.CompilerServices;


namespace DravaFen.Services
{
	public partial class AccessCodeService : ObservableObject
	{
		private readonly IDispatcher dispatcher;

		private readonly IEnumerable<SymeBex.FenreRia.Services.InputMonitorService> inputMonitorServices;

		private readonly IEnumerable<DravaFen.ViewModels.PresentationInputVM> inputs;

		private readonly SoldeNia.Core.Desktop.Services.TransitionerService transitioner;

		private readonly IEnumerable<PriorityVideo> videos;

		private bool isDialogOpen;

		private RelayCommand startInputsCmd;

		public ObservableCollection<DravaFen.Models.PresentationAccessCodeEntry> Presentations { get; }

		public bool IsDialogOpen => isDialogOpen;

		/// <summary>
		/// The ??= operator creates the command on first read and returns the same instance on
		/// every later read.
		/// </summary>
		public RelayCommand StartInputsCmd => startInputsCmd ??= new RelayCommand(ExecuteStartInputs);

		private void ExecuteStartInputs()
		{
			StartInputs();
		}
	}
}
