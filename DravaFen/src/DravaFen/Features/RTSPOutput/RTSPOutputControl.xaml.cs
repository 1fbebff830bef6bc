/*
 * Code-behind for a user control whose constructor loads the XAML layout through
 * InitializeComponent and adds no logic of its own.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using EmbedIO;
using DravaFen.API;
using DravaFen.Features.Output;
using DravaFen.ViewModels;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Views;
using SymeBex.SubCUI.ViewModels;

namespace DravaFen.Features.RTSPOutput
{
    public partial class RTSPOutputControl : UserControl
    {
        public RTSPOutputControl()
        {
            InitializeComponent();
        }
    }
}
