/*
 * Holds the settings for building an X.509 certificate: subject and issuer names, a validity
 * window, an issuer certificate with its private key, and whether the result is an intermediate.
 * Every property is a plain get/set value with no checks, so they can be set in any order.
 * NotBefore and NotAfter are nullable, so an unset date reads as null rather than
 * DateTime.MinValue.
 */
using GalaSoft.MvvmLight.Messaging;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using SoldeNia.Standard.Enum;
using DravaFen.API;
using DravaFen.Features.Data;
using DravaFen.Features.MSAL;
using DravaFen.Features.Output;
using DravaFen.Services;
using SymeBex.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.Services;
using SymeBex.FenreRia.ViewModels;
using SymeBex.ViewModels;
using DravaFen.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Timers;
using System.Windows.Controls;
using Microsoft.Graph;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Timer = System.Timers.Timer;

namespace DravaFen
{
	public class X509Certificate2Builder
	{
		/// <summary>
		/// Key size in bits, fixed at 2048.
		/// </summary>
		private const int KEY_STRENGTH = 2048;

		public string SubjectName { get; set; }
		public DateTime? NotBefore { get; set; }
		public DateTime? NotAfter { get; set; }
		public string IssuerName { get; set; }
		public System.Security.Cryptography.AsymmetricAlgorithm IssuerPrivateKey { get; set; }
		/// <summary>
		/// Kept apart from IssuerName and IssuerPrivateKey; nothing here checks that the three
		/// agree.
		/// </summary>
		public System.Security.Cryptography.X509Certificates.X509Certificate2 Issuer { get; set; }
		public bool Intermediate { get; set; }
	}
}
