/*
 * Implements IConnectionService as an observable object whose IsConnected property reads a private
 * flag, with an event for changes to the connection state.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;
using SymeBex.FenreRia.Interfaces;
using System;

namespace DravaFen.Features.Hub
{
    public class MockClientHubConnectionService : ObservableObject, IConnectionService
    {
        private bool isConnected;

        public bool IsConnected => isConnected;

        public event EventHandler<bool> IsConnectedChanged;
    }
}
