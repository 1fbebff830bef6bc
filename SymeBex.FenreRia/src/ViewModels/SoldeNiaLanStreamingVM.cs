/*
 * Lists this machine's IPv4 addresses and builds a shareable viewing address from a loopback one.
 * The host name is resolved once, in the constructor, so the list shows the addresses present at
 * that moment. CopyCmd reads SelectedAddress each time it runs, so a later change of selection is
 * used by the next copy.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;

namespace SymeBex.FenreRia.ViewModels
{
    public class SoldeNiaLanStreamingVM
    {
        public ObservableCollection<IPAddress> IPAddresses { get; } = new ObservableCollection<IPAddress>();
        private readonly string viewAddress;

        #region Constructors
        public SoldeNiaLanStreamingVM(IEnumerable<IPreviewInput> inputs, IStreamer streamer, string vAddress, SymeBex.Settings.Interfaces.ISettingsService settings, string id)
        {
            var localHost = Dns.GetHostEntry(Dns.GetHostName());
            // Only IPv4 host addresses are listed; IPv6 entries are dropped.
            IPAddresses = new(localHost.AddressList.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork));
            // SelectedAddress starts at the first IPv4 address, or null when the host has none.
            SelectedAddress = IPAddresses.FirstOrDefault();
            viewAddress = vAddress;
        }
        #endregion

        #region Commands
        private RelayCommand copyCmd;
        #endregion

        #region Properties
        public RelayCommand CopyCmd => copyCmd ?? (copyCmd = new(() =>
        {
            string s = viewAddress.Replace("127.0.0.1", SelectedAddress.ToString()).Replace("localhost", SelectedAddress.ToString());
            try
            {
                // Clipboard access can fail while another process holds it; that failure is
                // ignored.
                Clipboard.SetText(s);
            }
            catch
            {
            }
        }));
        public IPAddress SelectedAddress { get; set; }
        #endregion
    }
}
