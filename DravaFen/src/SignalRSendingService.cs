/*
 * Holds a SignalR hub connection, a stream settings model and a timer, and keeps the last string
 * passed to its receive handler.
 */
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using DravaFen.ViewModels;
using System.Timers;

public class SignalRSendingService : ObservableObject
{
    private readonly HubConnection hub;
    private readonly SoldeNiaMultiStreamingVM output;
    private readonly System.Timers.Timer timer;
    private string lastReceived;

    private void Receiver_DataReceived(object? sender, string e)
    {
        lastReceived = e;
    }	
}
