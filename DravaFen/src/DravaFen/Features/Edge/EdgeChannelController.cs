/*
 * Declares an empty controller class in the Edge feature, with no members or behavior.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.ViewModels;
using SymeBex.Settings;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http;
using System.Net.Http.Json;

namespace DravaFen.Features.Edge
{
    public class EdgeChannelController
    {
    }
}
