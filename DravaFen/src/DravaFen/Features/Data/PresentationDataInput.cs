/*
 * Implements ISenderReceiver<CommunicationData> for an input that only receives, so SendAsync
 * finishes at once without sending anything. It keeps a SignalR hub connection, a data IO
 * collection view model, a presentation input view model and a stream key. It declares a
 * DataReceived event that carries a string.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DravaFen.ViewModels;
using SymeBex.Attributes;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extensions;
using SymeBex.FenreRia.Enums;
using SymeBex.FenreRia.Models;
using SymeBex.ViewModels;
using System;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace DravaFen.Features.Data
{
    [Obfuscation(Exclude = true)]
    public class PresentationDataInput : ISenderReceiver<CommunicationData>
    {
        readonly HubConnection clientHub;
        readonly DataIOCollectionVM dataIOCollection;
        readonly PresentationInputVM input;

        string streamKey;

        /// <summary>
        /// Handlers take a sender and a string, the signature of
        /// InspectionDataLoggingService.DataReceived, which logs each line it is given.
        /// </summary>
        public event EventHandler<string> DataReceived;

        /// <summary>
        /// Sending does nothing and finishes at once; this input only receives.
        /// </summary>
        public Task SendAsync(CommunicationData data) => Task.CompletedTask;
    }
}
