using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using EmbedIO;
using EmbedIO.Actions;
using ExifLibrary;
using DravaFen.API;
using DravaFen.API.RTSP.Server;
using DravaFen.API.RTSP.Server.Helpers;
using DravaFen.Features.MediaInput.ViewModels;
using DravaFen.Features.Output;
using DravaFen.ViewModels;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Views;
using SymeBex.SubCUI.ViewModels;

namespace DravaFen.Features.RTSPOutput
{
    public partial class RTSPOutputControl : UserControl
    {
    }
}
