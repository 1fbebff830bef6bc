/*
 * Answers a liveness check on either route with the fixed object {"Ping": true}, touching no other
 * service.
 */
using System.Collections.Generic;
using EmbedIO;
using EmbedIO.WebApi;
using EmbedIO.Routing;

namespace DravaFen.API.Controllers
{
    public class StatsController : WebApiController
    {
        [Route(HttpVerbs.Get, "/ping")]
        [Route(HttpVerbs.Get, "/pingencoder")]
        public Dictionary<string, bool> Ping()
        {
            return new Dictionary<string, bool>() { { "Ping", true } };
        }
    }
}
