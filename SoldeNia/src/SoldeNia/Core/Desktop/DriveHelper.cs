/*
 * Checks whether a drive path can be recorded to: the drive must exist and keep at least a minimum
 * fraction of its space free. One lazily created instance is shared. The one-argument check uses
 * MinimumPercentage, and a space shortfall is reported through the Notify event as well as in the
 * boolean result.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using System.Runtime.CompilerServices;
using SymeBex.Helpers;

namespace SoldeNia.Core.Desktop
{
    public class DriveHelper : INotifier
    {
        // INotifier members
        public event EventHandler<NotifyEventArgs> Notify;

        private static readonly Lazy<DriveHelper> instance = new Lazy<DriveHelper>(() => new DriveHelper());

        private readonly bool suppressNotify = false;

        /// <summary>
        /// This is a fraction of total size rather than a percentage: 0.01 means 1% must stay free.
        /// </summary>
        private readonly double minimumPercentage = 0.01;

        private DriveHelper()
        {
            OnNotify("Getting min % from document", MessageTypes.Debug);
        }

        public static DriveHelper Instance { get => instance.Value; }

        public double MinimumPercentage { get { OnNotify("Getting min %: " + minimumPercentage.ToString(), MessageTypes.Debug); return minimumPercentage; } }

        public async Task<bool> IsDriveValidAsync(string drive)
        {
            return await IsDriveValidAsync(drive, MinimumPercentage);
        }
        public async Task<bool> IsDriveValidAsync(string drive, double minimumPercentage)
        {
            if (drive == null || drive == string.Empty)
            {
                return false;
            }
            // Network paths starting with \\ are accepted without any further check.
            if (drive.StartsWith(@"\\"))
            {
                return true;
            }
            // An unusable drive string makes the DriveInfo constructor throw, and any exception
            // here yields false.
            try
            {
                return await IsDriveValidAsync(new DriveInfo(drive), minimumPercentage);
            }
            catch
            {
                return false;
            }
        }

        private async Task<bool> IsDriveValidAsync(DriveInfo drive, double minimumPercentage)
        {
            bool success = Directory.Exists(drive.Name);
            if (!success)
            {
                return success;
            }
            bool testSuccess = true;
            // DrivePercentRemaining is compared with the fraction directly, so both must use the
            // same scale. Example: if Numbers.BytesToGB gives 500 for TotalSize and the minimum is
            // 0.01, the message asks for 5.00GB.
            if (Drives.DrivePercentRemaining(drive) < minimumPercentage)
            {
                double min = Numbers.BytesToGB(drive.TotalSize) * minimumPercentage;
                OnNotify(drive.Name + " doesn't contain the minimum space of " + min.ToString("0.00") + "GB required to record." + Environment.NewLine + "Please delete files off the drive to create more space.", MessageTypes.Error);
                testSuccess = false;
            }
            return testSuccess;
        }

        /// <summary>
        /// Nothing is raised when there are no subscribers or while suppressNotify is set.
        /// </summary>
        private void OnNotify(string message, MessageTypes type)
        {
            if (Notify != null && !suppressNotify)
            {
                Notify(this, new NotifyEventArgs(message, type));
            }
        }
    }
}
