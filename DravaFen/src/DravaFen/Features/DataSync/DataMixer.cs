/*
 * Puts data into video as a QR code overlay drawn by a character generator on an MMixer, which is
 * exposed as IMPlugins. The encode timer's elapse only sets encodeFlag and does no other work.
 */
using MpConstants = MPLATFORMLib.mpConstants;

using System.Timers;

using MLCHARGENLib;

using MPLATFORMLib;

using QRCoder;

using SymeBex.Services;
using SymeBex.FenreRia.Interfaces;

namespace DravaFen.Features.DataSync;

public class DataMixer : IMixer
{
    private const string DefaultData = "No Data";
    private const int MaxDataLength = 300;
    private const int QrCodeSize = 480;

    private readonly DataRelayService dataOutput;

    private readonly MMixerClass mixer;
    private readonly CoMLCharGenClass qrCodeOverlay;
    private readonly QRCodeGenerator qrGenerator;
    private bool encodeFlag;
    private System.Timers.Timer? encodeTimer;

    private bool overlayAdded;
    private string? qrId;

    public IMPlugins Mixer => mixer;

    /// <summary>
    /// Elapsed fires on a thread-pool thread; the handler only sets the flag.
    /// </summary>
    private void EncodeTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        encodeFlag = true;
    }
}
