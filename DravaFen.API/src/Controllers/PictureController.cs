/*
 * Serves photo requests by handing them to the injected IPictureTaker: one GET reports the taker's
 * file extension, and one POST takes a picture at a caller-supplied path after a basic path check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EmbedIO;
using EmbedIO.WebApi;
using EmbedIO.Routing;
using DravaFen.API.Models;
using DravaFen.API.Interfaces;
using System.IO;

namespace DravaFen.API.Controllers
{
    public class PictureController : WebApiController
    {
        private readonly IPictureTaker pictureTaker;

        public PictureController(IPictureTaker pictureTaker)
        {
            this.pictureTaker = pictureTaker;
        }

        [Route(HttpVerbs.Get, "/getanomalyphotofileextension")]
        [Route(HttpVerbs.Get, "/fileextension")]
        public Dictionary<string, string> GetFileExtension()
        {
            var extension = pictureTaker.GetFileExtension();
            // Returned as a one-entry object, for example {"FileExtension": "jpg"} when the taker
            // reports "jpg".
            return new Dictionary<string, string>() { { "FileExtension", extension } };
        }

        [Route(HttpVerbs.Post, "/grabanomalyphoto")]
        [Route(HttpVerbs.Post, "/take")]
        public async Task TakePicture()
        {
            var pictureData = await HttpContext.GetRequestDataAsync<PictureData>();
            var path = pictureData?.Path;

            try
            {
                // The FileInfo is built only so that its constructor rejects a null or malformed
                // path; any such exception becomes a 400 and no picture is taken.
                var file = new FileInfo(path);
            }
            catch
            {
                throw HttpException.BadRequest($"Filename: {path ?? string.Empty} is invalid.");
            }

            await pictureTaker.TakePicture(path);
        }
    }
}
