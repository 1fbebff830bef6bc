using System.Drawing;
using System.IO.Compression;
using System.Text.Json;
using System.Threading;
using System.Windows;
using MaterialDesignThemes.Wpf;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Services;
using DravaFen.Pages;
using DravaFen.Services;
using SymeBex.Encryption;
using DravaFen.Features.Data;
using DravaFen.ViewModels;
using SymeBex.Extensions;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.Services;
using SymeBex.SubCUI;
using Application = System.Windows.Application;
using ResourceDictionary = System.Windows.ResourceDictionary;
using System.Data.Odbc;
using System.Security.Cryptography;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using SoldeNia.Core.Desktop.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ColorConverter = System.Windows.Media.ColorConverter;
using Timer = System.Timers.Timer;

namespace DravaFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
		
		/// <summary>
		/// The IOC container is set up first, before anything that needs its services is resolved.
		/// </summary>
		private void Application_Startup(object sender, StartupEventArgs e)
        {
            
			InitIOC();

		}

		public string Title { get; set; }

		/// <summary>
		/// The edition's CodeMeter licence is checked first: without a valid one the program shows only the
		/// validation page. With one, the main window is built before the locator (ProgressService hooks the
		/// main window), and the locator becomes its DataContext.
		/// </summary>
		private void InitIOC()
		{
			var validationService = new ValidationService(new Codemeter(), SKUService.CodemeterProductCode);
			SimpleIoc.Default.Register(() => validationService);
			Title = SKUService.ApplicationTitle;
			if (SKUService.UseCodeMeter && !validationService.Validate())
			{
				MainWindow = new Window { Title = Title, Width = 640, Height = 360, Content = new ValidationPage { DataContext = validationService } };
				MainWindow.Show();
				return;
			}

			var window = new DVROMainWindow();
			MainWindow = window;
			window.DataContext = new ViewModelLocator();
			window.Show();
		}
    }
}
