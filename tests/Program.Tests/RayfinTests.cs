using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using RayfinCameraStandIn;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.Updaters;
using SymeBex.Interfaces;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Rayfin view models against the stand-in camera on 127.0.0.1.
    /// </summary>
    public class RayfinTests
    {

        static StandInRayfinCamera StartCamera()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            StandInRayfinCamera camera = new StandInRayfinCamera(port);
            camera.Start();
            return camera;
        }

        static RestHelper Helper(StandInRayfinCamera camera) => new RestHelper { Address = "127.0.0.1", Port = camera.Port };

        /// <summary>
        /// A channel's Rayfin as ViewModelLocator.Init joins it: the still goes to the channel's frame grab
        /// path.
        /// </summary>
        static RayfinService Service(StandInRayfinCamera camera, FrameGrabService frameGrab = null)
        {
            RayfinIPService ip = new RayfinIPService();
            ip.RestHelper.Port = camera.Port;
            RayfinService service = new RayfinService(ip, new RayfinRTSPInputVM(1), null, new InlineDispatcher(), () => frameGrab.GetPath(".jpg"), () => { });
            service.RayfinInput.IP = "127.0.0.1";
            return service;
        }

        /// <summary>
        /// The commands run without being awaited, so the checks wait for their effect.
        /// </summary>
        static async Task WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }

        static T Read<T>(StandInRayfinCamera camera, string area, string name)
        {
            lock (camera.State)
            {
                return camera.State[area][name].GetValue<T>();
            }
        }

        [Fact]
        public async Task ExposureUpThenDownReadsBackTheCameraValue()
        {
            using StandInRayfinCamera camera = StartCamera();
            RayfinControlVM control = new RayfinControlVM(1, Helper(camera), null, new InlineDispatcher(), () => "", () => { });

            control.ExposureUpCmd.Execute(null);
            await WaitFor(() => control.ExposureValue == 1f);
            Assert.Equal(Read<float>(camera, "camera", "exposureValue"), control.ExposureValue);

            control.ExposureDownCmd.Execute(null);
            await WaitFor(() => control.ExposureValue == 0f);
            Assert.Equal(Read<float>(camera, "camera", "exposureValue"), control.ExposureValue);
        }

        [Fact]
        public async Task WhiteBalanceGainsStayWithinTheirBounds()
        {
            using StandInRayfinCamera camera = StartCamera();
            WhiteBalanceVM whiteBalance = new WhiteBalanceVM(Helper(camera), new InlineDispatcher());

            whiteBalance.UpdateRCmd.Execute(500);
            await WaitFor(() => whiteBalance.Red == 3f);
            whiteBalance.UpdateGCmd.Execute(-50);
            await WaitFor(() => whiteBalance.Green == 0f);

            Assert.Equal(3f, Read<float>(camera, "whitebalance", "red"));
            Assert.Equal(0f, Read<float>(camera, "whitebalance", "green"));
        }

        [Fact]
        public async Task MultiRayfinCommandReachesTwoCameras()
        {
            using StandInRayfinCamera first = StartCamera();
            using StandInRayfinCamera second = StartCamera();
            MultiRayfinControlVM multi = new MultiRayfinControlVM(new[] { Service(first), Service(second) }, null);

            multi.ToggleLampCmd.Execute(true);

            await WaitFor(() => Read<bool>(first, "led", "lampIsOn") && Read<bool>(second, "led", "lampIsOn"));
        }

        [Fact]
        public async Task RayfinStillIsWrittenAsAFileInTheStillFolder()
        {
            using StandInRayfinCamera camera = StartCamera();
            DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rayfin-" + Guid.NewGuid().ToString("N")));
            FrameGrabService frameGrab = new FrameGrabService(1) { Directory = folder, Filename = "dive-${channel}" };
            string still = Path.Combine(folder.FullName, "dive-channel1.jpg");
            RayfinService service = Service(camera, frameGrab);

            service.RayfinControl.TakeStillCmd.Execute(null);
            await WaitFor(() => File.Exists(still));
            service.RayfinControl.TakeStillCmd.Execute(null);

            await WaitFor(() => folder.GetFiles("dive-channel1*.jpg").Length == 2);
            folder.Delete(true);
        }

        /// <summary>
        /// adb answers a refused connect with a message and exit code 0, as the stand-in script here does.
        /// </summary>
        [Fact]
        public void UpdatesReportACameraThatRefusesTheConnection()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "adb-" + Guid.NewGuid().ToString("N"))).FullName;
            string adb = Path.Combine(folder, "adb"), package = Path.Combine(folder, "update.zip");
            File.WriteAllText(adb, "#!/bin/sh\necho \"failed to connect to '$2': Connection refused\"\n");
            File.SetUnixFileMode(adb, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            File.WriteAllText(package, "");
            ADB.Executable = adb;
            try
            {
                Assert.Throws<WebException>(() => RayfinUpdater.UpdateRayfin(IPAddress.Loopback, () => { }, new FileInfo(package)));
                Assert.Throws<WebException>(() => RayfinUpdater.UpdateRayfinFirmware(IPAddress.Loopback, new FileInfo(package)));
            }
            finally
            {
                ADB.Executable = "adb";
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task SwitchingToStaticIPSendsTheAddress()
        {
            using StandInRayfinCamera camera = StartCamera();
            RayfinNetworkVM network = new RayfinNetworkVM(Helper(camera));
            bool ipChanged = false;
            network.IPChanged += (_, _) => ipChanged = true;

            network.StaticIPAddress = "127.0.0.5";
            network.EnableStaticIPCmd.Execute(null);

            await WaitFor(() => ipChanged);
            Assert.True(Read<bool>(camera, "network", "isStatic"));
            Assert.Equal("127.0.0.5", Read<string>(camera, "network", "ipAddress"));
            Assert.Equal("127.0.0.5", network.IPAddress);
        }
    }
}
