/*
 * Code-behind for a user control that only loads its XAML layout when constructed, adding no
 * behaviour of its own.
 */
using GalaSoft.MvvmLight.Ioc;
using SymeBex.FenreRia.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for UDPInput.xaml
    /// </summary>
    public partial class UDPInput : UserControl
    {
        public UDPInput()
        {
            InitializeComponent();
        }
    }
}
