/*
 * Activates the installation over HTTP. ActivateCmd can execute only while IsActivating is false;
 * it builds a request from ActivationCode, the MAC address from StreamCheck and the configured
 * client count, and posts it as JSON to api/activation under the activation server address. A 200
 * reply yields the returned stream client list and success, while any other status or an exception
 * yields failure with a user message and an event-log entry. Each attempt then updates
 * IsActivating and IsActivated and raises Activated, in that order.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Models;
using SymeBex.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    public class ActivationService : ObservableObject
    {
        private readonly Uri activationServer;
        private readonly IDialogService dialogService;
        private readonly int numberOfActivations;

        private RelayCommand activateCmd;

        private string activationCode;

        /// <summary>
        /// Null until an attempt finishes, then the IsSuccess of the latest attempt.
        /// </summary>
        private bool? isActivated;

        private bool isActivating;

        public ActivationService(
            Uri activationServer,
            IDialogService dialogService,
            int numberOfActivations)
        {
            this.activationServer = activationServer;
            this.dialogService = dialogService;
            this.numberOfActivations = numberOfActivations;
        }

        public event EventHandler<ActivationResult> Activated;

        /// <summary>
        /// Built on first access and cached. The lambda discards the returned result, so users of
        /// the command learn the outcome only through Activated and IsActivated.
        /// </summary>
        public RelayCommand ActivateCmd =>
                    activateCmd ??= new RelayCommand(async () => await ActivateAsync(ActivationCode), () => !IsActivating);

        public string ActivationCode
        {
            get => activationCode;
            set => _ = Set(() => ActivationCode, ref activationCode, value);
        }

        public bool? IsActivated
        {
            get => isActivated;
            set => _ = Set(() => IsActivated, ref isActivated, value);
        }

        public bool IsActivating
        {
            get => isActivating;
            set => _ = Set(() => IsActivating, ref isActivating, value);
        }

        public async Task<ActivationResult> ActivateAsync(ActivationRequest request)
        {
            // Set first so ActivateCmd reports that it cannot execute while this request is in
            // flight.
            IsActivating = true;
            ActivationResult activationResult = new();

            using HttpClient httpClient = new()
            {
                BaseAddress = activationServer
            };
            try
            {
                // The client is created per call and disposed when the method returns, so the
                // header is added afresh on each attempt.
                httpClient.DefaultRequestHeaders.Add("X-Version", "3.0");
                HttpResponseMessage response
                    = await httpClient.PostAsJsonAsync("api/activation", request)
                    .ConfigureAwait(false);

                // Only 200 counts as success; any other status, including other 2xx codes, goes to
                // the failure branch.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    activationResult.ClientInfo
                        = await response.Content.ReadFromJsonAsync<IEnumerable<StreamClientInfo>>()
                        .ConfigureAwait(false);
                    activationResult.IsSuccess = true;
                }
                else
                {
                    activationResult.IsSuccess = false;
                    // A 204 is taken to mean a bad or expired code; every other status gets the
                    // server message, which names the base address.
                    if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        activationResult.Response = "The activation code you've entered is invalid, or expired.\nPlease try a new activation code.";
                    }
                    else
                    {
                        activationResult.Response = string.Format("There was a problem with the activation server.\n{0}\nPlease try again, or contact support@vendor.example", httpClient.BaseAddress);
                    }
                    EventLog.WriteEntry(nameof(ActivationService), response.ToString(), EventLogEntryType.Error);
                }
            }
            catch (Exception ex)
            {
                // Network errors and unreadable JSON both land here; only the stack trace is
                // logged, not the exception message.
                activationResult.IsSuccess = false;
                activationResult.Response = "There was a problem contacting the activation server.\nPlease try again, or contact support@vendor.example";

                EventLog.WriteEntry(nameof(ActivationService), ex.StackTrace, EventLogEntryType.Error);
            }

            // Each attempt lasts at least 4 s: 2 s before the state changes and Activated fires,
            // then another 2 s before the result returns.
            await Task.Delay(2000);
            IsActivating = false;
            IsActivated = activationResult.IsSuccess;
            Activated?.Invoke(this, activationResult);
            await Task.Delay(2000);
            return activationResult;
        }

        private async Task<ActivationResult> ActivateAsync(string activationCode)
        {
            string mACAddress = StreamCheck.GetMACAddress;

            // Logged as a Warning entry on every attempt, before the request is sent.
            EventLog.WriteEntry(nameof(ActivationService), "MAC Address: " + mACAddress, EventLogEntryType.Warning);

            ActivationResult activationResult = await ActivateAsync(
                new ActivationRequest
                {
                    Code = activationCode,
                    MACAddress = mACAddress,
                    NumberOfStreamClients = numberOfActivations
                });
            return activationResult;
        }
    }
}
