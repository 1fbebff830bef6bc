/*
 * Installs update packages on a camera over ADB. UpdateRayfin checks the package file and
 * connects, then runs these steps in order: it makes sure the storage type is InnerSD, pushes the
 * package as update.zip, checks that the package's embedded certificate matches the device's OTA
 * test key, writes and verifies the recovery command file, and reboots into recovery.
 * UpdateRayfinFirmware connects, pushes a firmware hex file to a temporary folder and starts a
 * Python script on the device. Each failed check throws, so the steps after it are not run.
 */
using SoldeNia.Core.Desktop.Communicators;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace SoldeNia.Core.Desktop.Updaters
{
    public static class RayfinUpdater
    {
        static readonly string CorrectCommandChecksum = "2bea08ed9932d195b28d307ea56306bc";

        public static void UpdateRayfin(IPAddress address, Action formatRequiredWarning, FileInfo otaUpdatePackage)
        {
            if (!otaUpdatePackage.Exists)
            {
                throw new InvalidDataException("Update package can't be found at -> " + otaUpdatePackage.FullName);
            }

            try
            {
                // A false result becomes a WebException that names the address. Any other failure
                // is replaced by an InvalidOperationException, which does not keep the original
                // exception.
                if (!ADB.EstablishConnection(address))
                {
                    throw new WebException($"Can't connect to the Rayfin at the following address -> {address}");
                }
            }
            catch (Exception e)
            {
                // A connection that is refused is passed on to the caller as it is.
                if (e is WebException) throw;
                throw new InvalidOperationException("Could not connect to camera, is Rayfin Control Software installed?");
            }

            // Storage is formatted before the push so that the package is not erased by the
            // format. The certificate and command checks both finish before the reboot that starts
            // the install.
            ConfigureStorage();
            TransferUpdate();
            CheckOtaCert();
            SendCommands();
            ADB.Shell("reboot recovery", address);

            void CheckOtaCert()
            {
                ADB.Shell("mkdir -p /data/local/tmp/certs", address);
                ADB.Shell("cp /system/etc/security/otacerts.zip /data/local/tmp/certs/certs.zip", address);
                ADB.Shell("chmod 666 /data/local/tmp/certs/certs.zip", address);

                // ShellRaw returns the raw output of the unzipped file, and the two outputs are
                // compared element by element below.
                var certSource = ADB.ShellRaw(address, "/system/subcimaging/bin/busybox unzip -p /data/local/tmp/certs/certs.zip testkey.x509.pem");

                ADB.Shell("rm -r /data/local/tmp/certs", address);

                // The shell substitutes the listing of /mnt/media_rw into the path, so the path
                // names the mounted volume when that folder holds a single entry.
                var certTarget = ADB.ShellRaw(address, "/system/subcimaging/bin/busybox unzip -p /mnt/media_rw/$(ls /mnt/media_rw)/update.zip META-INF/com/android/otacert");

                if (!certSource.SequenceEqual(certTarget))
                {
                    throw new InvalidDataException("Could not install, the update package is corrupt");
                }
            }

            void TransferUpdate()
            {
                try
                {
                    string target = ADB.GetMountPoint(address) + "/update.zip";
                    ADB.SecurePush(otaUpdatePackage, target, address);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            void ConfigureStorage()
            {
                // Any storage type other than InnerSD needs a format. formatRequiredWarning runs
                // first, and an exception thrown from it stops the update before the format.
                if (!ADB.GetStorageType(address).Equals(SymeBex.Enums.RayfinExternalStorageType.InnerSD))
                {
                    try
                    {
                        formatRequiredWarning.Invoke();
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                    try
                    {
                        ADB.FormatMedia(address, SymeBex.Enums.RayfinExternalStorageType.InnerSD);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }

            void SendCommands()
            {
                // Android recovery reads this file on boot: it installs the package and then
                // reboots.
                ADB.Shell("echo '--update_package=/sdcard/update.zip' > /cache/recovery/command", address);
                ADB.Shell("echo 'reboot' >> /cache/recovery/command", address);

                try
                {
                    // The first word of md5sum's first output line is the hash. It must equal
                    // CorrectCommandChecksum, or the update stops before the reboot.
                    if (!ADB.Shell("md5sum /cache/recovery/command", address).FirstOrDefault().Split(' ').First().Equals(CorrectCommandChecksum))
                    {
                        throw new InvalidDataException("Command cache has incorrect checksum");
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public static void UpdateRayfinFirmware(IPAddress address, FileInfo firmware)
        {
            if (!firmware.Exists)
            {
                throw new InvalidDataException("Firmware can't be found at -> " + firmware.FullName);
            }

            try
            {
                if (!ADB.EstablishConnection(address))
                {
                    throw new WebException($"Can't connect to the Rayfin at the following address -> {address}");
                }
            }
            catch (Exception e)
            {
                if (e is WebException) throw;
                throw new InvalidOperationException("Could not connect to camera, is Rayfin Control Software installed?");
            }

            string target = $"/data/local/tmp/firmware.hex";

            try
            {
                ADB.SecurePush(firmware, target, address);
            }
            catch (Exception e)
            {
                throw e;
            }

            // The trailing & runs the script in the background, so this call returns without
            // waiting for the flash or reporting its result.
            ADB.Shell("python3 /system/subcimaging/python/update_firmware.py " + target + " &", address);
        }
    }
}
