/*
 * Presents a send/receive endpoint labelled "Data Routing", whose send does nothing and whose
 * delay is exposed read-only.
 */
using SoldeNia.Core.Desktop.Messaging;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using DravaFen.Features.Edge;
using static System.Net.WebRequestMethods;

namespace DravaFen.Features.DataRouting;

public class SignalRReceivingService : ObservableObject, 
                                       ISenderReceiver<CommunicationData>, 
                                       IReceiver<String>
{
    public event EventHandler<string> DataReceived;
    public event EventHandler<string> Received;

    /// <summary>
    /// Ignores the data and returns an already completed task, so awaiting callers continue at
    /// once.
    /// </summary>
    public Task SendAsync(CommunicationData data) => Task.CompletedTask;

    /// <summary>
    /// Nothing in this class writes delay, so Delay reads the int default of 0.
    /// </summary>
    int delay;
    public int Delay => delay;

    public override string ToString()
    {
        return "Data Routing";
    }
}
