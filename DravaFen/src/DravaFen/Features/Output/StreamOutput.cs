/*
 * Holds the choices for a stream (outputs, inputs, frame rates, resolutions and bit rates) exactly
 * as they were passed in, and tracks which output is selected. The constructor subscribes to
 * IsStartedChanged on every output. Whenever any output reports a change, the shared IsStarted
 * takes that value and this object raises its own IsStartedChanged. With several outputs the flag
 * follows whichever output reported last: if one output reports true and then another reports
 * false, IsStarted is false. SelectOutput stores the chosen output and raises
 * SelectedOutputChanged.
 */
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
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using System.Collections.Concurrent;
using System.Threading;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.API;
using SymeBex.Helpers;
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
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Helpers;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.API;
using SymeBex.Helpers;
using SymeBex.Services;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI;
using System.Text.Json;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Output
{
	public class StreamOutput : IStreamConfiguration
    {
		private bool isStarted;
		private object selectedInput;
		private IStreamOutput selectedOutput;

		/// <summary>
		/// The sequences are stored by reference, not copied. Outputs is enumerated here to
		/// subscribe to each output, so the outputs must already be present; a null outputs
		/// sequence throws at the foreach.
		/// </summary>
		public StreamOutput(IEnumerable<IStreamOutput> outputs, IEnumerable<object> inputs, IEnumerable<int> frameRates, IEnumerable<System.Drawing.Size> resolutions, IEnumerable<int> bitRates)
		{
			Outputs = outputs;
			Inputs = inputs;
			FrameRates = frameRates;
			Resolutions = resolutions;
			BitRates = bitRates;
			foreach (var item in Outputs)
			{
				item.IsStartedChanged += Item_IsStartedChanged;
			}
		}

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

		/// <summary>
		/// Input selections. Unlike the frame rate, resolution and bit rate lists, this property is
		/// not marked JsonIgnore, so System.Text.Json writes it along with Outputs.
		/// </summary>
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
			// Private, so within this class only Item_IsStartedChanged changes it.
			private set => isStarted = value;
		}

		/// <summary>
		/// Carries the value reported by whichever output raised it, and this object is the sender.
		/// </summary>
		public event EventHandler<bool> IsStartedChanged;
		/// <summary>
		/// The field: target puts NonSerialized on the event's backing delegate field, not on the
		/// event itself.
		/// </summary>
		[field:NonSerialized]
		public event EventHandler<IStreamOutput> SelectedOutputChanged;


		[field:NonSerialized]
		public event EventHandler<object> SelectedInputChanged;

		/// <summary>
		/// Handler shared by every output. It stores the value before re-raising it, so subscribers
		/// already see the updated IsStarted.
		/// </summary>
		private void Item_IsStartedChanged(object sender, bool e)
		{
			IsStarted = e;
			IsStartedChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Chooses the output to stream to.
		/// </summary>
		public void SelectOutput(IStreamOutput output)
		{
			// Nothing compares the output with the current selection or checks that it belongs to
			// Outputs. Selecting the same output again raises the event again, and null is
			// accepted.
			selectedOutput = output;
			SelectedOutputChanged?.Invoke(this, output);
		}	}
}
