using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FendeTix;
using Xunit;

namespace Program.Tests
{
    public class FendeTixTests
    {
        [Fact]
        public void TrialCommandLineHoldsFeatureMapMaintenanceDateAndExpiryIn24HourUtc()
        {
            var vm = new LicenseVM { FirmCode = "6001885" };
            vm.Product = vm.DisplayProducts.First(p => p.ProductCode == 2);
            vm.FeatureMapChannels = 4;
            vm.MaintenancePeriod = new DateTime(2031, 3, 4);
            vm.IsTrial = true;
            vm.Expiration = new DateTime(2030, 6, 1, 15, 30, 0, DateTimeKind.Local);

            var expiry = vm.Expiration.ToUniversalTime().ToString("yyyyMMMdd,HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.Contains(" -p2 -pmpd2031-03-04 -pfm20 ", vm.CmBoxPgm); // 4 channels and the edge bit (16)
            Assert.Contains($" -peta{expiry}UTC", vm.CmBoxPgm);
            Assert.DoesNotContain(" -pet-", vm.CmBoxPgm);

            vm.RemoveExpiry = true;
            Assert.False(vm.IsTrial);
            Assert.DoesNotContain(" -peta", vm.CmBoxPgm);
            Assert.Contains(" -pet-", vm.CmBoxPgm);
        }

        [Fact]
        public void GenerateIsNotAllowedWithAPastMaintenanceDate()
        {
            var dir = Directory.CreateTempSubdirectory();
            var request = Path.Combine(dir.FullName, "request.WibuCmRaC");
            File.WriteAllText(request, "");
            var vm = new LicenseVM { FirmCode = "6001885" };
            vm.Product = vm.DisplayProducts.First();
            vm.InputRaCPath = request;
            vm.RaUDirectory = dir;
            Assert.True(vm.GenerateLicenseCanExecute);

            vm.MaintenancePeriod = DateTime.Now.AddDays(-1);
            Assert.False(vm.GenerateLicenseCanExecute);
            dir.Delete(true);
        }

        [Fact]
        public async Task WithTheRefusingCodeMeterTheLicenceTreeIsEmpty()
        {
            var vm = new LicenseVM();
            await Task.Delay(500);
            Assert.Empty(vm.Containers);
            Assert.Empty(vm.LicenseDetails);
        }

        [Fact]
        public void ExecuteCommandReturnsTheProcessOutput()
        {
            Assert.Matches(@"^\d+\.\d+\.\d+", Static.ExecuteCommand("\"dotnet\" --version"));
        }
    }
}
