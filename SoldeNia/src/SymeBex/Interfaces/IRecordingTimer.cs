using System;

namespace SymeBex.Interfaces
{
    public interface IRecordingTimer
    {
        event EventHandler<TimeSpan> RecordingDurationChanged;
    }
}
