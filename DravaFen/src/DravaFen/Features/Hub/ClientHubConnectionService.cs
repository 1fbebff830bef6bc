/*
 * Declares a connection service with a read-only connection flag, an event for changes to that
 * flag, and a private SignalR hub connection field.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Hub
{
    public class ClientHubConnectionService : ObservableObject, IConnectionService
    {
        bool isConnected;
        public bool IsConnected => isConnected;
        private readonly HubConnection connection;

        public event EventHandler<bool> IsConnectedChanged;
    }
}
