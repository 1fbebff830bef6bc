using System.Windows;
using SoldeNia.Core;
using SoldeNia.Core.Desktop.Logging;
using SoldeNia.Core.Desktop.Messaging;
using SoldeNia.Core.Desktop.Wpf.Views;
using SoldeNia.Core.Logging;
using SoldeNia.Core.Models;
using SoldeNia.Core.Support.Extensions;
using DravaFen.Features.ClientIO.Models;
using DravaFen.Features.Hub;
using DravaFen.Features.Recording.ViewModels;
using DravaFen.Messaging;
using SymeBex.Events;
using SymeBex.Messaging;
using SymeBex.FenreRia;
using SymeBex.FenreRia.DataTypeConverters;
using SymeBex.FenreRia.Helpers;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.ClientIO;

/// <summary>
/// Holds no members; the imports list what it is wired to use.
/// </summary>
public class ClientIOController
{
}
