using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using SymeBex.Communicators.Interfaces;
using SymeBex.ViewModels;


namespace DravaFen.Features.Data
{
	/// <summary>
	/// Interaction logic for DataIOWizard.xaml
	/// </summary>
	public partial class DataIOWizard : UserControl
	{
		public DataIOWizard()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Connects the input the form edits and adds it through AddCmd, which takes connected inputs
		/// only; once it is added, the form edits a new input of the same kind. A missing or out of
		/// range address, port or port name is shown in the hint and nothing is added.
		/// </summary>
		private async void Add_Click(object sender, RoutedEventArgs e)
		{
			var form = (FrameworkElement)((FrameworkElement)sender).Parent;
			var communicator = (ICommunicator)form.DataContext;
			try
			{
				await communicator.ConnectAsync();
			}
			catch (ArgumentException ex)
			{
				((DataIOCollectionVM)DataContext).HintText = ex.Message;
				return;
			}
			((DataIOCollectionVM)DataContext).AddCmd.Execute(communicator);
			if (communicator.IsConnected)
			{
				form.DataContext = Activator.CreateInstance(communicator.GetType());
			}
		}
	}
}
