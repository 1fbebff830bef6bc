using System;

namespace DravaFen.Features.DataSync;

public partial class TimecodeMixer
{
    private const string TimecodeItemId = "timecode";

    /// <summary>
    /// Puts the character generator on the mixer on the first call, then writes the current time
    /// into its timecode item.
    /// </summary>
    private void EmbedData()
    {
        if (!overlayAdded)
        {
            mixer.PluginsAdd(chargen, 0);
            overlayAdded = true;
        }

        var id = TimecodeItemId;
        chargen.AddNewItem($"<text type='text' font='Arial' font-size='20' color='White'>{DateTime.Now:HH:mm:ss.fff}</text>", 0, 0, 1, 1, ref id);
    }
}
