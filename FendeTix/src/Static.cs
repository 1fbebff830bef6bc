using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;
using Microsoft.Win32;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace FendeTix
{
    public static class Static
    {
        /// <summary>
        /// Runs a command line (a program, quoted where its path holds spaces, then its arguments), waits for it to
        /// end and returns what it wrote to its output and error streams.
        /// </summary>
        public static string ExecuteCommand(string command)
        {
            var fileName = command.StartsWith("\"") ? command.Substring(1, command.IndexOf('"', 1) - 1) : command.Split(' ')[0];
            var arguments = command.Substring(command.StartsWith("\"") ? fileName.Length + 2 : fileName.Length).Trim();

            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using var process = Process.Start(startInfo);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }

        public static void CopyFileToClipboard(string path)
        {
            Clipboard.SetFileDropList(new StringCollection { path });
        }

        public static void CopyTextToClipboard(string text)
        {
            Clipboard.SetText(text);
        }

        /// <summary>
        /// Asks for a folder, starting at the given one. Returns null when cancelled.
        /// </summary>
        public static string SelectFolder(string initialDirectory)
        {
            using var dialog = new FolderBrowserDialog { SelectedPath = initialDirectory };
            return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
        }

        /// <summary>
        /// Asks for a file with the given extension, starting in the given folder. Returns null when cancelled.
        /// </summary>
        public static string SelectFile(string initialDirectory, string extension)
        {
            var dialog = new OpenFileDialog
            {
                InitialDirectory = initialDirectory,
                Filter = $"{extension} files (*.{extension})|*.{extension}"
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
