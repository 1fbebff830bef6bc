/*
 * Declares a public class with no members, so it holds no state and performs no work on its own.
 */
using System.Windows;
using SoldeNia.Core;
using SoldeNia.Core.Desktop.Messaging;
using SoldeNia.Core.Models;
using DravaFen.Features.Hub;
using SymeBex.Messaging;
using SymeBex.FenreRia;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.ClientIO;

public class ClientIOController
{
}
