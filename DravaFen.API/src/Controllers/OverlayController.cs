/*
 * Maps HTTP requests onto the injected IOverlayer: a GET clears every overlay and a POST forwards
 * the request body unchanged. Each handler carries two route attributes, so both paths reach it.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using EmbedIO;
using EmbedIO.WebApi;
using EmbedIO.Routing;
using DravaFen.API.Models;
using DravaFen.API.Interfaces;

namespace DravaFen.API.Controllers
{
    public class OverlayController : WebApiController
    {
        private readonly IOverlayer overlayer;

        public OverlayController(IOverlayer overlayer)
        {
            this.overlayer = overlayer;
        }

        [Route(HttpVerbs.Get, "/clearremoteovelay")]
        [Route(HttpVerbs.Get, "/clear")]
        public void ClearRemoteOverlay()
        {
            overlayer.ClearOverlays();
        }

        [Route(HttpVerbs.Post, "/setremoteoverlay")]
        [Route(HttpVerbs.Post, "/update")]
        public async Task SetRemoteOverlay()
        {
            // The body is deserialized as a string-to-object map and passed on unchecked.
            var overlay = await HttpContext.GetRequestDataAsync<Dictionary<string, object>>();
            overlayer.SetOverlay(overlay);
        }
    }
}
