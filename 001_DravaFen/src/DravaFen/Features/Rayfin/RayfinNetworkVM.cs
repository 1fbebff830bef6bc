using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Rayfin.Models;
using System;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinNetworkVM : ObservableObject
    {
        readonly RestHelper restHelper;

        bool isStatic;
        public bool IsStaticIP => isStatic;

        string ipAddress;
        public string IPAddress => ipAddress;
        string subnetMask;
        public string SubnetMask => subnetMask;
        string gateway;
        public string Gateway => gateway;
        string dns1;
        public string DNS1 => dns1;
        string dns2;
        public string DNS2 => dns2;
        string staticIpAddress;
        public string StaticIPAddress => staticIpAddress;

        public event EventHandler IPChanged;

        RelayCommand enableDHCPCmd;
        public RelayCommand EnableDHCPCmd => enableDHCPCmd;
        RelayCommand enableStaticIPCmd;
        public RelayCommand EnableStaticIPCmd => enableStaticIPCmd;

        /// <summary>
        /// Any address change re-applies the static settings.
        /// </summary>
        void OnIPChanged()
        {
            EnableStaticIP();
        }
    }
}
