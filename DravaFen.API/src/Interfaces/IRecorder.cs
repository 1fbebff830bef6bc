/*
 * Contract behind the recording endpoints: filename, status, start and stop.
 */
using System.Threading.Tasks;

namespace DravaFen.API.Interfaces
{
    public interface IRecorder
    {
        bool IsRecording {get;}
        string GetFilename();
        string GetStatus();
        void SetFilename(string filename);
        Task StartAsync();
        Task StopAsync();
    }
}
