/*
 * Launches an executable as a separate process and passes it a channel name, built from the file's
 * title and an instance number, as its only quoted argument. Set Instance before Run so that
 * Channel is filled in. Kill and Dispose act on the process started by the latest Run.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SoldeNia.Core.Desktop
{
    public class SoldeNiaApp : IDisposable
    {
        public SoldeNiaApp(string filename)
        {
            this.Filename = filename;
            this.Title = Path.GetFileNameWithoutExtension(filename);
        }
        public string Filename { get; set; }
        public string Title { get; set; }

        private string channel;
        private int instance = 0;

        private Process myProc;
        public int Instance
        {
            get => instance;
            set
            {
                instance = value;
                // Example: Filename "C:\Apps\Viewer.exe" with Instance 2 gives Channel "Viewer_2".
                Channel = Title + "_" + Instance.ToString();
            }
        }
        public string Channel { get => channel; private set => channel = value; }

        ~SoldeNiaApp()
        {
            Dispose();
        }
        public void Run()
        {
            ProcessStartInfo start = new ProcessStartInfo()
            {
                FileName = Filename,
                Arguments = "\"" + Channel + "\"",
            };

            myProc = new Process()
            {
                StartInfo = start,
            };
            try
            {
                myProc.Start();
            }
            catch (Exception e)
            {
                // Start failures are rethrown as InvalidOperationException, with the original
                // exception kept as the inner exception.
                throw new InvalidOperationException("Could not start " + Filename, e);
            }
        }

        public void Kill()
        {
            // Asks the main window to close rather than terminating the process. Run must have
            // been called first.
            myProc.CloseMainWindow();
        }

        public void Dispose()
        {
            myProc?.Dispose();
        }
    }
}
