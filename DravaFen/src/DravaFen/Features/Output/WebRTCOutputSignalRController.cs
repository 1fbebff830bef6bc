/*
 * An empty public class with no fields, methods or behaviour of its own; it has only the
 * parameterless constructor that C# supplies.
 */
using System.Collections.Immutable;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Timers;
using System.Windows;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.IOC;
using DravaFen.Features.Data;
using SymeBex.Helpers;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.ViewModels;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QRCoder;

namespace DravaFen.Features.Output
{
	public class WebRTCOutputSignalRController
	{
	}
}
