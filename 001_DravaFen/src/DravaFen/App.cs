using DravaFen.MLProtect;
using System.Drawing;
using System.IO.Compression;
using System.Text.Json;
using System.Threading;
using System.Windows;
using MaterialDesignThemes.Wpf;
using SoldeNia.Core.Desktop.IOC;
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
using FastEndpoints;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using SoldeNia.Core.Desktop.Interfaces;
using Microsoft.Extensions.Logging;
using DynamicData;
using Newtonsoft.Json;
using ColorConverter = System.Windows.Media.ColorConverter;
using Common = SoldeNia.Standard.Common.Common;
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
    }
}
