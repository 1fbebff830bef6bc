/*
 * Acts as a receiver of CommunicationData records and exposes a Received event for them, holding
 * an embedded timecode input, a string receiver and a record list. A nested helper supplies a
 * reusable delegate that reads a record's creation time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;

using MpConstants = MPLATFORMLib.mpConstants;

using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Services;
using SymeBex.SubCUI.Controls;

using DravaFen.Features.DataSync;

using MPLATFORMLib;
using GalaSoft.MvvmLight.Ioc;
using SymeBex.Settings;

namespace DravaFen.Features.DataRouting;

public class VideoDataSyncService : IReceiver<CommunicationData>
{
    private readonly EmbeddedTimecodeInput input;
    private readonly IReceiver<string> signalRReceivingService;

    /// <summary>
    /// Declared non-null with null! while it starts unset, so it must be assigned before any read.
    /// </summary>
    private List<CommunicationData> data = null!;

    public event EventHandler<CommunicationData>? Received;

    /// <summary>
    /// The static delegate slot is meant to be filled once from Instance.SelectCreated and then
    /// reused, so no new delegate is built per call.
    /// </summary>
    [Serializable]
    private sealed class CreatedSelectors
    {
        public static Func<CommunicationData, DateTime> CreatedSelector;
        public static readonly CreatedSelectors Instance = new CreatedSelectors();

        internal DateTime SelectCreated(CommunicationData d)
        {
            return d.Created;
        }
    }
}
