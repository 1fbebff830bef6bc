/*
 * Shows and changes a camera's network settings over REST through the injected RestHelper.
 * GetState, EnableDHCP and EnableStaticIP each fetch or post, then pass the returned NetworkState
 * to Apply. Apply copies its six fields into read-only properties and raises a change notification
 * for each. The two switching methods then raise IPChanged. Setting StaticIPAddress while the last
 * reply said static mode posts the static settings again.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Rayfin.Models;
using System;
using System.Threading.Tasks;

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
        public string StaticIPAddress
        {
            get => staticIpAddress;
            set
            {
                // Set returns false when the value is unchanged, so assigning the same address
                // posts nothing; in DHCP mode a new address is only stored.
                if (Set(nameof(StaticIPAddress), ref staticIpAddress, value) && IsStaticIP)
                {
                    OnIPChanged();
                }
            }
        }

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

        public RayfinNetworkVM(RestHelper restHelper)
        {
            this.restHelper = restHelper;
            // RelayCommand takes an Action, so each async method runs from an async lambda and the
            // command returns before the REST call finishes.
            enableDHCPCmd = new RelayCommand(async () => await EnableDHCP());
            enableStaticIPCmd = new RelayCommand(async () => await EnableStaticIP());
        }

        public async Task EnableDHCP()
        {
            Apply(await restHelper.PostAsync<NetworkState>("network/dhcp"));
            IPChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches the camera to StaticIPAddress; IPChanged then tells the owner the camera's new
        /// address.
        /// </summary>
        public async Task EnableStaticIP()
        {
            Apply(await restHelper.PostAsync<NetworkState>("network/static", new { value = StaticIPAddress }));
            IPChanged?.Invoke(this, EventArgs.Empty);
        }

        public async Task GetState()
        {
            Apply(await restHelper.GetAsync<NetworkState>("network"));
        }

        void Apply(NetworkState state)
        {
            // IsStaticIP comes from the server's reply rather than from which command ran, so the
            // StaticIPAddress setter re-posts only once the camera reports static mode.
            Set(nameof(IsStaticIP), ref isStatic, state.IsStatic);
            Set(nameof(IPAddress), ref ipAddress, state.IPAddress);
            Set(nameof(SubnetMask), ref subnetMask, state.SubnetMask);
            Set(nameof(Gateway), ref gateway, state.Gateway);
            Set(nameof(DNS1), ref dns1, state.DNS1);
            Set(nameof(DNS2), ref dns2, state.DNS2);
        }
    }
}
