/*
 * Turns text command lines into actions on a main recording, a second "anomaly" recording and a
 * frame grabber, and produces a reply for each line. DataReceived passes each incoming line to
 * InterpretAsync and sends back any reply. InterpretAsync splits off the first word and rejects
 * the line if that word is not in the command list. It then strips a leading set, load or get and
 * dispatches on the next word. AnomalyStatus starts as "stopped" and only the clip commands change
 * it, so clipstatus reports the result of the last clip command rather than querying the
 * recording.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DravaFen.Services;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.DVR.ViewModels;

namespace SymeBex.DVR.Models
{
	public class CoabisInterpretation
	{
		private readonly SoldeNiaRecordingVM anomRecording;
		private readonly FrameGrabService framegrabClass;
		private readonly SoldeNiaRecordingVM recordingClass;
		/// <summary>
		/// Checked against the first word only. The word after set, load or get is not checked
		/// against it, so unknown settings reach the switch's default case.
		/// </summary>
		private readonly List<string> soldeNiaCommands;
		public string AnomalyStatus { get; private set; }

		/// <summary>
		/// Matching is exact and case-sensitive: "Record" is not in the list, so InterpretAsync
		/// returns null for it and no reply is sent.
		/// </summary>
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

		public CoabisInterpretation(SoldeNiaRecordingVM recordingClass, SoldeNiaRecordingVM anomRecording, FrameGrabService framegrabClass)
		{
			this.recordingClass = recordingClass;
			this.anomRecording = anomRecording;
			this.framegrabClass = framegrabClass;
			soldeNiaCommands = new List<string> { a, anom, clipstart, clipstatus, clipstop, close, get, load, open, record, recording_path, recording_prefix, save, set, start_recording, status, still, stop, stop_recording, store_path, store_prefix, take_still, update_status };
			AnomalyStatus = "stopped";
		}

		/// <summary>
		/// Handler of a text channel's DataReceived: a command line is carried out and answered on
		/// the channel it came from (the sender); other lines pass.
		/// </summary>
		public async void DataReceived(object sender, string line)
		{
			// Being async void, this handler cannot pass exceptions back to the code that raised
			// the event, so all of them are caught here.
			try
			{
				var reply = await InterpretAsync(line);
				// A null reply is never sent, and a sender that is not an
				// ISenderReceiver<CommunicationData> gets no answer.
				if (reply != null && sender is ISenderReceiver<CommunicationData> channel)
				{
					await channel.SendAsync(new CommunicationData(reply));
				}
			}
			catch (Exception)
			{
				// The channel could not take the answer; the command itself has run.
			}
		}

		/// <summary>
		/// Carries out one command line and gives its answer: the value asked for, "ok", or
		/// "error ..."; null when the line is no command. "set"/"load" before a setting word set it to
		/// the rest of the line, "get" (or the word alone) reads it.
		/// </summary>
		public async Task<string> InterpretAsync(string line)
		{
			var command = FirstWord(line, out var rest);
			if (!soldeNiaCommands.Contains(command))
			{
				return null;
			}

			// Only get forces a read. A set or load with no value also reads, because the setting
			// cases treat an empty rest as a read.
			var reading = command == get;
			if (command == set || command == load || command == get)
			{
				// For example, "set store_prefix shot" leaves command as "store_prefix" and rest
				// as "shot". A lone "set" leaves command empty, which falls to the default case
				// and gives "error unknown ".
				command = FirstWord(rest, out rest);
			}

			try
			{
				switch (command)
				{
					case open:
					case record:
					case start_recording:
						// Nothing checks whether a recording is already running; the outcome is
						// left to StartAsync.
						await recordingClass.StartAsync();
						break;
					case close:
					case stop:
					case stop_recording:
						await recordingClass.StopAsync();
						break;
					case a:
					case anom:
					case clipstart:
						await anomRecording.StartAsync();
						// Reads IsRecording after the start. If StartAsync returns without
						// recording, the status stays "stopped".
						AnomalyStatus = anomRecording.IsRecording ? $"recording {anomRecording.GetFilename()}" : "stopped";
						break;
					case clipstop:
						await anomRecording.StopAsync();
						AnomalyStatus = "stopped";
						break;
					case clipstatus:
						return AnomalyStatus;
					case save:
					case still:
					case take_still:
						await framegrabClass.TakeFramegrabAsync();
						break;
					case recording_path:
						if (reading || rest.Length == 0)
						{
							return recordingClass.Directory?.FullName ?? string.Empty;
						}
						// If building the DirectoryInfo or setting the directory throws, the catch
						// below turns the exception into "error <message>".
						recordingClass.SetDirectory(new DirectoryInfo(rest));
						break;
					case recording_prefix:
						if (reading || rest.Length == 0)
						{
							return recordingClass.Filename;
						}
						recordingClass.SetPrefix(rest);
						break;
					case store_path:
						if (reading || rest.Length == 0)
						{
							return framegrabClass.Directory?.FullName ?? string.Empty;
						}
						framegrabClass.Directory = new DirectoryInfo(rest);
						break;
					case store_prefix:
						if (reading || rest.Length == 0)
						{
							return framegrabClass.Filename;
						}
						framegrabClass.Filename = rest;
						break;
					case status:
					case update_status:
						// GetStatus is followed by a state word, giving for example "<status>
						// recording" or "<status> stopped".
						return $"{recordingClass.GetStatus()} {(recordingClass.IsRecording ? "recording" : "stopped")}";
					default:
						// Reached by set, load or get followed by a word that is not a setting,
						// e.g. "get foo" gives "error unknown foo".
						return $"error unknown {command}";
				}
			}
			catch (Exception e)
			{
				return $"error {e.Message}";
			}

			// Returned for every action and every successful setting change that did not return
			// earlier.
			return "ok";
		}

		private static string FirstWord(string line, out string rest)
		{
			// A null line counts as empty, so it yields an empty word, which is not in the command
			// list. Only spaces and tabs separate words. For example, "  set   store_prefix  shot
			// " gives "set" with rest "store_prefix  shot", and a second call gives "store_prefix"
			// with rest "shot".
			var text = (line ?? string.Empty).Trim();
			var end = text.IndexOfAny(new[] { ' ', '\t' });
			// With no separator the whole trimmed text is the word and rest is empty.
			rest = end < 0 ? string.Empty : text.Substring(end + 1).Trim();
			return end < 0 ? text : text.Substring(0, end);
		}
	}
}
