using System.Collections.Generic;
using DravaFen.Services;
using SymeBex.DVR.ViewModels;

namespace SymeBex.DVR.Models
{
	/// <summary>
	/// Maps the text command words below onto the recording and frame-grab actions; AnomalyStatus
	/// can only be set inside this class.
	/// </summary>
	public class CoabisInterpretation
	{
		private readonly SoldeNiaRecordingVM anomRecording;
		private readonly FrameGrabService framegrabClass;
		private readonly SoldeNiaRecordingVM recordingClass;
		private readonly List<string> soldeNiaCommands;
		public string AnomalyStatus { get; private set; }

		private const string a = "a";
		private const string anom = "anom";
		private const string clipstart = "clipstart";
		private const string clipstatus = "clipstatus";
		private const string clipstop = "clipstop";
		private const string close = "close";
		private const string get = "get";
		private const string load = "load";
		private const string open = "open";
		private const string record = "record";
		private const string recording_path = "recording_path";
		private const string recording_prefix = "recording_prefix";
		private const string save = "save";
		private const string set = "set";
		private const string start_recording = "start_recording";
		private const string status = "status";
		private const string still = "still";
		private const string stop = "stop";
		private const string stop_recording = "stop_recording";
		private const string store_path = "store_path";
		private const string store_prefix = "store_prefix";
		private const string take_still = "take_still";
		private const string update_status = "update_status";
	}
}
