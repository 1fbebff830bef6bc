// Stand-in for the EmbedIO library (not served by the registry): a small working HTTP server over HttpListener,
// with only the members the project calls. Requests are routed to WebApi controllers by verb and path, and a
// returned value is written as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using EmbedIO.WebApi;

namespace EmbedIO
{
    public enum HttpVerbs { Any, Delete, Get, Head, Options, Patch, Post, Put }

    /// <summary>An HTTP server listening on one URL prefix and serving the WebApi modules added to it.</summary>
    public class WebServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<WebApiModule> modules = new List<WebApiModule>();

        public WebServer(string urlPrefix)
        {
            listener.Prefixes.Add(urlPrefix.EndsWith("/") ? urlPrefix : urlPrefix + "/");
        }

        public WebServer WithWebApi(string baseRoute, Action<WebApiModule> configure)
        {
            var module = new WebApiModule(baseRoute);
            configure(module);
            modules.Add(module);
            return this;
        }

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            listener.Start();
            using (cancellationToken.Register(() => listener.Stop()))
            {
                while (listener.IsListening && !cancellationToken.IsCancellationRequested)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync().ConfigureAwait(false);
                    }
                    catch (Exception) when (!listener.IsListening || cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    _ = Task.Run(() => HandleAsync(new HttpContext(context)));
                }
            }
        }

        private async Task HandleAsync(HttpContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                var module = modules.Where(m => m.Matches(path)).OrderByDescending(m => m.BaseRoute.Length).FirstOrDefault();
                if (module == null || !await module.HandleAsync(context, path).ConfigureAwait(false))
                {
                    throw new HttpException(HttpStatusCode.NotFound, "Not found.");
                }
            }
            catch (HttpException e)
            {
                await WriteAsync(response, (int)e.StatusCode, e.Message).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                await WriteAsync(response, 500, e.Message).ConfigureAwait(false);
            }
            finally
            {
                response.Close();
            }
        }

        internal static async Task WriteAsync(HttpListenerResponse response, int status, object value)
        {
            response.StatusCode = status;
            if (value == null)
            {
                return;
            }
            var body = Encoding.UTF8.GetBytes(value is string s && status >= 400 ? s : JsonSerializer.Serialize(value));
            response.ContentType = status >= 400 ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }
    }

    /// <summary>The request and response of one exchange.</summary>
    public interface IHttpContext
    {
        HttpListenerRequest Request { get; }
        HttpListenerResponse Response { get; }
    }

    internal class HttpContext : IHttpContext
    {
        public HttpContext(HttpListenerContext context)
        {
            Request = context.Request;
            Response = context.Response;
        }

        public HttpListenerRequest Request { get; }
        public HttpListenerResponse Response { get; }
    }

    public static class HttpContextExtensions
    {
        /// <summary>Reads the request body as JSON into a <typeparamref name="T"/>.</summary>
        public static async Task<T> GetRequestDataAsync<T>(this IHttpContext context)
        {
            using var reader = new System.IO.StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8);
            var text = await reader.ReadToEndAsync().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(text))
            {
                return default;
            }
            try
            {
                return JsonSerializer.Deserialize<T>(text);
            }
            catch (JsonException e)
            {
                throw HttpException.BadRequest(e.Message);
            }
        }
    }

    /// <summary>An exception answered with its status code.</summary>
    public class HttpException : Exception
    {
        public HttpException(HttpStatusCode statusCode, string message = null) : base(message ?? statusCode.ToString())
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }

        public static HttpException BadRequest(string message = null) => new HttpException(HttpStatusCode.BadRequest, message);
    }
}
