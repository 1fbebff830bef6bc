/*
 * Connects the Ethernet input to a chosen camera. ConnectCmd asks the camera for its RTSP address
 * and stops if there is none; otherwise it stores the full URI on the input before running the
 * input's own connect command, which therefore sees the new address.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.ViewModels;
using System;

namespace SymeBex.FenreRia.Services
{
    public class RTSPConnectionService
    {
        private readonly EthernetInputVM inputVm;
        private RelayCommand<IRTSPCamera> connectCmd;

        public RTSPConnectionService(EthernetInputVM inputVm)
        {
            this.inputVm = inputVm;
        }

        public RelayCommand<IRTSPCamera> ConnectCmd => connectCmd ?? (connectCmd = new RelayCommand<IRTSPCamera>(async (IRTSPCamera o) =>
        {
            var uri = await o.GetRTSPAddress();
            if (uri is null) return;

            inputVm.IPAddress = uri.AbsoluteUri;
            inputVm.ConnectCmd.Execute(null);
        }, false));
    }
}
