/*
 * Holds read-only log-in validation state as two flags and a LoggedIn event carrying a string. It
 * also keeps references to activation, validation, management and IoC services and to a list of
 * stream clients.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using System.Runtime.CompilerServices;

namespace DravaFen.Services
{
	public class StreamLogInService : ObservableObject
	{
		private readonly SymeBex.FenreRia.Services.ActivationService activationService;

		private readonly List<SoldeNia.Standard.Models.StreamClientInfo> streamClientRepo;

		private readonly int numberOfChannels;

		private readonly SoldeNia.Core.Desktop.Services.ValidationService validationService;

		private readonly SoldeNia.Core.Desktop.IOC.SimpleIoc ioc;

		private readonly SoldeNia.Core.Features.MAPI.MAPIService managementService;

		private bool isValidated;

		private bool isValidationComplete;

		public bool IsValidated => isValidated;

		public bool IsValidationComplete => isValidationComplete;

		public event EventHandler<string> LoggedIn;
	}
}
