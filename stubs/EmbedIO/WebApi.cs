// Stand-in for the EmbedIO library (not served by the registry): WebApi controllers and the [Route] attribute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using EmbedIO.Routing;

namespace EmbedIO.Routing
{
    /// <summary>Binds a controller method to a verb and a path under its module's base route.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(HttpVerbs verb, string route)
        {
            Verb = verb;
            Route = route;
        }

        public HttpVerbs Verb { get; }
        public string Route { get; }
    }
}

namespace EmbedIO.WebApi
{
    /// <summary>Base of the classes whose [Route] methods answer requests.</summary>
    public abstract class WebApiController
    {
        public IHttpContext HttpContext { get; internal set; }
    }

    /// <summary>The controllers served under one base route.</summary>
    public class WebApiModule
    {
        private readonly List<(HttpVerbs Verb, string Route, MethodInfo Method, Func<WebApiController> Factory)> routes = new();

        public WebApiModule(string baseRoute)
        {
            BaseRoute = "/" + baseRoute.Trim('/');
        }

        public string BaseRoute { get; }

        public WebApiModule WithController<TController>(Func<TController> factory) where TController : WebApiController
        {
            foreach (var method in typeof(TController).GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                foreach (var route in method.GetCustomAttributes<RouteAttribute>())
                {
                    routes.Add((route.Verb, "/" + route.Route.Trim('/'), method, () => factory()));
                }
            }
            return this;
        }

        internal bool Matches(string path) =>
            BaseRoute == "/" || path.Equals(BaseRoute, StringComparison.OrdinalIgnoreCase) || path.StartsWith(BaseRoute + "/", StringComparison.OrdinalIgnoreCase);

        internal async Task<bool> HandleAsync(IHttpContext context, string path)
        {
            var local = BaseRoute == "/" ? path : path.Substring(BaseRoute.Length);
            local = "/" + local.Trim('/');
            var verb = Enum.TryParse<HttpVerbs>(context.Request.HttpMethod, true, out var v) ? v : HttpVerbs.Any;
            var match = routes.FirstOrDefault(r => (r.Verb == verb || r.Verb == HttpVerbs.Any) && string.Equals(r.Route, local, StringComparison.OrdinalIgnoreCase));
            if (match.Method == null)
            {
                return false;
            }

            var controller = match.Factory();
            controller.HttpContext = context;
            object result;
            try
            {
                result = match.Method.Invoke(controller, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }

            if (result is Task task)
            {
                await task.ConfigureAwait(false);
                var type = task.GetType();
                result = type.IsGenericType && type.GetGenericArguments()[0].Name != "VoidTaskResult"
                    ? type.GetProperty("Result").GetValue(task)
                    : null;
            }
            await WebServer.WriteAsync(context.Response, 200, result).ConfigureAwait(false);
            return true;
        }
    }
}
