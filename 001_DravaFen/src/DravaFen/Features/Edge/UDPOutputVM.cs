using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia;
using System;
using MPLATFORMLib;
using DravaFen.Features.Player.ViewModels;
using DravaFen.Features.Output.ViewModels;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Interfaces;
using SymeBex.Communicators;
using SymeBex.Events;
using SymeBex.Communicators.DataTypes;
using SoldeNia.Core.Logging;
using SoldeNia.Core.Desktop.Messaging.Models;
using SymeBex.Messaging;
using SoldeNia.Core.Desktop.Messaging;
using ILogger = SoldeNia.Core.Logging.ILogger;

namespace DravaFen.Features.Edge;

public class UDPOutputVM : ObservableObject
{
    readonly SoldeNiaPreview preview;
    /// <summary>
    /// Writer and preview are set once and kept for the life of this model.
    /// </summary>
    readonly MWriterClass writer;

    String parameters;
    public String Parameters => parameters;
    String address;
    public String Address => address;

    RelayCommand stopCmd;
    public RelayCommand StopCmd => stopCmd;
    RelayCommand startCmd;
    public RelayCommand StartCmd => startCmd;
}
