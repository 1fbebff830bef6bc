/*
 * Exposes the injected IRecorder over HTTP: callers set the output filename, read it back with its
 * extension, poll status and recording state, and start or stop recording. Several route
 * attributes on each handler let different paths reach the same action. Filenames are checked on
 * the way in and again before recording starts, and any rejection is returned as a 400 Bad
 * Request.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using EmbedIO;
using EmbedIO.WebApi;
using EmbedIO.Routing;
using DravaFen.API.Models;
using DravaFen.API.Interfaces;

namespace DravaFen.API.Controllers
{
    public class RecordingController : WebApiController
    {
        private readonly IRecorder recorder;

        public RecordingController(IRecorder recorder)
        {
            this.recorder = recorder;
        }

        [Route(HttpVerbs.Get, "/getroutinevideofileextension")]
        [Route(HttpVerbs.Get, "/getvideofileextension")]
        [Route(HttpVerbs.Get, "/getfileextension")]
        [Route(HttpVerbs.Get, "/fileextension")]
        [Route(HttpVerbs.Get, "/getextension")]
        public Dictionary<string, string> GetFileExtension()
        {
            // The extension is whatever follows the last dot of the current filename, so
            // "runs/day1.mp4" gives "mp4"; a name with no dot is returned whole.
            var extension = recorder.GetFilename().Split('.').Last();
            return new Dictionary<string, string>() { { "FileExtension", extension } };
        }

        [Route(HttpVerbs.Get, "/getcurrentfilename")]
        [Route(HttpVerbs.Get, "/getfilename")]
        [Route(HttpVerbs.Get, "/filename")]
        public Dictionary<string, string> GetFilename()
        {
            return new Dictionary<string, string>() { { "Filename", recorder.GetFilename() } };
        }

        [Route(HttpVerbs.Get, "/routinestatuscheck")]
        [Route(HttpVerbs.Get, "/getstatus")]
        [Route(HttpVerbs.Get, "/status")]
        public string GetStatus()
        {
            return recorder.GetStatus();
        }

        [Route(HttpVerbs.Get, "/encoderrunning")]
        [Route(HttpVerbs.Get, "/isrecording")]
        public Dictionary<string, bool> IsRecording()
        {
            // Serialized as a one-entry object such as {"IsRecording": true}.
            return new Dictionary<string, bool>() { { "IsRecording", recorder.IsRecording } };
        }

        [Route(HttpVerbs.Post, "/setroutinevideopath")]
        [Route(HttpVerbs.Post, "/setfilename")]
        [Route(HttpVerbs.Post, "/filename")]
        public async Task SetFilename()
        {
            var path = (await HttpContext.GetRequestDataAsync<RoutineFile>())?.Filename;

            // A missing body or missing Filename property is rejected before the recorder is
            // touched.
            if (path == null)
            {
                throw HttpException.BadRequest($"Filename: {path ?? string.Empty} is invalid.");
            }

            // Any exception the recorder throws while accepting the name becomes a 400 instead of
            // a server error.
            try
            {
                recorder.SetFilename(path);
            }
            catch
            {
                throw HttpException.BadRequest($"Filename: {path ?? string.Empty} is invalid.");
            }
        }

        [Route(HttpVerbs.Get, "/startrecording")]
        [Route(HttpVerbs.Get, "/startroutineencoding")]
        [Route(HttpVerbs.Get, "/start")]
        public async Task StartRecording()
        {
            // Checks the filename the recorder currently holds, since the start request carries
            // none; a name that FileInfo rejects yields a 400 and StartAsync is never called.
            var path = recorder.GetFilename();

            try
            {
                var file = new FileInfo(path);
            }
            catch
            {
                throw HttpException.BadRequest($"Filename: {path} is invalid.");
            }

            await recorder.StartAsync();
        }

        [Route(HttpVerbs.Get, "/stoprecording")]
        [Route(HttpVerbs.Get, "/stoproutineencoding")]
        [Route(HttpVerbs.Get, "/stop")]
        public async Task StopRecording()
        {
            await recorder.StopAsync();
        }
    }
}
