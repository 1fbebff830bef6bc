using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using SymeBex.Enums;

namespace SoldeNia.Core.Desktop.Communicators
{
    /// <summary>
    /// Talks to an Android camera over the network through the adb (Android Debug Bridge)
    /// executable.
    /// </summary>
    public static class ADB
    {
        private const int Port = 5555;

        /// <summary>
        /// The adb program to run; found on the PATH unless set to a full path.
        /// </summary>
        public static string Executable { get; set; } = "adb";

        public static bool EstablishConnection(IPAddress address)
        {
            var output = Encoding.UTF8.GetString(Run("connect", Target(address)));
            return output.Contains("connected to");
        }

        /// <summary>
        /// Runs the command in the device's shell and returns its output lines.
        /// </summary>
        public static IEnumerable<string> Shell(string command, IPAddress address)
        {
            var output = Encoding.UTF8.GetString(Run("-s", Target(address), "shell", command));
            return output.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Runs the command on the device and returns its output bytes unchanged.
        /// </summary>
        public static byte[] ShellRaw(IPAddress address, string command) => Run("-s", Target(address), "exec-out", command);

        /// <summary>
        /// The folder the removable media is mounted at.
        /// </summary>
        public static string GetMountPoint(IPAddress address) => "/mnt/media_rw/" + Shell("ls /mnt/media_rw", address).First().Trim();

        /// <summary>
        /// Pushes the file and checks that the copy on the device has the same md5.
        /// </summary>
        public static void SecurePush(FileInfo file, string target, IPAddress address)
        {
            Run("-s", Target(address), "push", file.FullName, target);

            string localHash;
            using (var stream = file.OpenRead())
            {
                localHash = Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
            }

            var remoteHash = Shell("md5sum " + target, address).FirstOrDefault()?.Split(' ').First();
            if (remoteHash != localHash)
            {
                throw new InvalidDataException("The file pushed to " + target + " doesn't match " + file.FullName);
            }
        }

        /// <summary>
        /// InnerSD when the card is adopted as internal (private) storage, ExternalSD when it is
        /// portable (public) storage.
        /// </summary>
        public static RayfinExternalStorageType GetStorageType(IPAddress address)
        {
            var volumes = Shell("sm list-volumes all", address).ToList();
            if (volumes.Any(v => v.StartsWith("private:")))
            {
                return RayfinExternalStorageType.InnerSD;
            }

            if (volumes.Any(v => v.StartsWith("public:")))
            {
                return RayfinExternalStorageType.ExternalSD;
            }

            return RayfinExternalStorageType.Unknown;
        }

        /// <summary>
        /// Reformats the camera's card as the given storage type; this erases it.
        /// </summary>
        public static void FormatMedia(IPAddress address, RayfinExternalStorageType type)
        {
            var disk = Shell("sm list-disks", address).FirstOrDefault()?.Trim()
                ?? throw new InvalidOperationException("The camera has no card to format");
            Shell($"sm partition {disk} {(type == RayfinExternalStorageType.InnerSD ? "private" : "public")}", address);
        }

        private static string Target(IPAddress address) => $"{address}:{Port}";

        private static byte[] Run(params string[] arguments)
        {
            var info = new ProcessStartInfo(Executable)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            foreach (var argument in arguments)
            {
                info.ArgumentList.Add(argument);
            }

            using var process = Process.Start(info);
            using var output = new MemoryStream();
            var error = process.StandardError.ReadToEndAsync();
            process.StandardOutput.BaseStream.CopyTo(output);
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"adb {string.Join(" ", arguments)} failed: {error.Result}");
            }

            return output.ToArray();
        }
    }
}
