/*
 * Drives network output of a preview through a writer object. Two properties give the target
 * address and the writer parameters, and two commands start and stop the writer.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia;
using System;
using MPLATFORMLib;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Messaging;
using SoldeNia.Core.Desktop.Messaging;

namespace DravaFen.Features.Edge;

public class UDPOutputVM : ObservableObject
{
    readonly SoldeNiaPreview preview;
    readonly MWriterClass writer;

    public UDPOutputVM(MWriterClass writer, SoldeNiaPreview preview)
    {
        this.writer = writer;
        this.preview = preview;
        // The preview's picture is written as a network stream to Address with Parameters.
        startCmd = new RelayCommand(() =>
        {
            // Address and Parameters are read when the command runs, not when it is built, so
            // edits made before Start take effect. The name must be set before ObjectStart.
            writer.WriterNameSet(Address, Parameters);
            writer.ObjectStart(preview);
        });
        // Neither command has a CanExecute check, so Stop can run before Start.
        stopCmd = new RelayCommand(() => writer.ObjectClose());
    }

    String parameters;
    public String Parameters { get => parameters; set => Set(nameof(Parameters), ref parameters, value); }
    String address;
    public String Address { get => address; set => Set(nameof(Address), ref address, value); }

    RelayCommand stopCmd;
    public RelayCommand StopCmd => stopCmd;
    RelayCommand startCmd;
    public RelayCommand StartCmd => startCmd;
}
