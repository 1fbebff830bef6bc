/*
 * Holds an IP address that can be read but not set from outside, with an event typed to carry a
 * new address.
 */
using System;
using System.Net;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Models;
using SymeBex.Attributes;

namespace DravaFen.Features.Edge;

public class EdgeServerModel
{
    private IPAddress address;
    public IPAddress Address => address;
    public event EventHandler<IPAddress>? AddressChanged;
}
