using System.Net.Http;
using System.Threading;
using System.Windows;
using DravaFen.Services;
using DravaFen.Features.Data;
using DravaFen.Features.Output;
using SymeBex.DVR.Models;
using SymeBex.Models;
using System.Collections.Generic;
using System;
using System.Windows;
using System.Collections;
using System.Drawing;
using System.Net.NetworkInformation;
using DravaFen.Modeling;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using System.Collections.Concurrent;
using System.Threading;
using SoldeNia.Core.Desktop.CrossPlatform.Utilities;
using SoldeNia.Core.Desktop.Services.Communication;
using SoldeNia.Core.Inspector.Device;
using SoldeNia.Core.Inspector.Models;
using SoldeNia.Standard.Device;
using SoldeNia.Standard.Device.Settings;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.API;
using SymeBex.Data;
using SymeBex.Helpers;
using SymeBex.Inspector.Device;
using SymeBex.Inspector.Helpers;
using SymeBex.Inspector.Services;
using SymeBex.Services;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI;
using SymeBex.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DynamicData.Binding;
using ImageMagick;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.CrossPlatform.Utilities;
using SoldeNia.Core.Desktop.Services.Communication;
using SoldeNia.Core.Desktop.Services.SoldeNiaBoardWorkspace;
using SoldeNia.Core.Desktop.Services.SoldeNiaBoardWorkspace.Models;
using SoldeNia.Core.Inspector.Abstract;
using SoldeNia.Core.Inspector.Common;
using SoldeNia.Core.Inspector.Models;
using SoldeNia.Standard.Abstract;
using SoldeNia.Standard.Common;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.API;
using SymeBex.Controls;
using SymeBex.Designer.Diagram.ViewModels;
using SymeBex.Events;
using SymeBex.Helpers;
using SymeBex.Inspector.Device;
using SymeBex.Inspector.Helpers;
using SymeBex.Inspector.Services;
using SymeBex.Services;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI;
using DravaFen.Features.BeamDev;
using System.Text.Json;
using MessageBoxResult = MahApps.Metro.Controls.Dialogs.MessageDialogResult;
using LiveChart = SymeBex.FenreRia.ViewModels.LiveChart;
using Timer = System.Timers.Timer;
using InspectorServices = SymeBex.Inspector.Services.InspectorServices;

namespace DravaFen.Features.Output
{
	/// <summary>
	/// Holds the selectable stream settings and the chosen input and output, and reports the
	/// started state.
	/// </summary>
	public class StreamOutput : IStreamConfiguration
    {
		private bool isStarted;
		private object selectedInput;
		private IStreamOutput selectedOutput;

		/// <summary>
		/// Stream frame rate selections
		/// </summary>
		[System.Text.Json.Serialization.JsonIgnore]
		public IEnumerable<int> FrameRates { get; }

		/// <summary>
		/// Stream resolution selections
		/// </summary>
		[System.Text.Json.Serialization.JsonIgnore]
		public virtual IEnumerable<System.Drawing.Size> Resolutions { get; }

		/// <summary>
		/// Stream bit rate selections
		/// </summary>
		[System.Text.Json.Serialization.JsonIgnore]
		public IEnumerable<int> BitRates { get; }

		/// <summary>
		/// Stream output selections
		/// </summary>
		public IEnumerable<IStreamOutput> Outputs { get; }

		public IEnumerable<object> Inputs { get; }

		/// <summary>
		/// Currently selected stream input.
		/// </summary>
		public object SelectedInput => selectedInput;

		/// <summary>
		/// Currently selected stream output.
		/// </summary>
		public IStreamOutput SelectedOutput => selectedOutput;

		/// <summary>
		/// Whether stream outputs are started or halted.
		/// </summary>
		public bool IsStarted
		{
			get => isStarted;
			private set => isStarted = value;
		}

		public event EventHandler<bool> IsStartedChanged;
		/// <summary>
		/// Handlers are left out of serialization, so saving the configuration does not take
		/// subscribers with it.
		/// </summary>
		[field:NonSerialized]
		public event EventHandler<IStreamOutput> SelectedOutputChanged;


		[field:NonSerialized]
		public event EventHandler<object> SelectedInputChanged;

		/// <summary>
		/// Copies the started state reported by an output item into this configuration.
		/// </summary>
		private void Item_IsStartedChanged(object sender, bool e)
		{
			IsStarted = e;
		}
	}
}
