// Stand-in for the Owin, Microsoft.Owin.Hosting and Microsoft.AspNet.WebApi.Owin packages: WebApp.Start
// listens with HttpListener and hands every request to Web API's own HttpServer.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpServer(configuration));
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new Host();
            typeof(TStartup).GetMethod("Configuration").Invoke(Activator.CreateInstance<TStartup>(), new object[] { app });
            app.Listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            app.Listener.Start();
            app.Loop();
            return app;
        }

        class Host : global::Owin.IAppBuilder, IDisposable
        {
            internal readonly HttpListener Listener = new HttpListener();
            HttpMessageInvoker invoker;

            public global::Owin.IAppBuilder Use(object middleware, params object[] args)
            {
                // Each call replaces the handler, so only the last middleware given to Use
                // receives requests, unlike Katana, which chains every registered middleware in
                // order.
                invoker = new HttpMessageInvoker((HttpMessageHandler)middleware);
                return this;
            }

            internal async void Loop()
            {
                while (Listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await Listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    Task.Run(() => Handle(ctx));
                }
            }

            async Task Handle(HttpListenerContext ctx)
            {
                var resp = ctx.Response;
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(ctx.Request.HttpMethod), ctx.Request.Url);
                    if (ctx.Request.HasEntityBody)
                        request.Content = new StreamContent(ctx.Request.InputStream);
                    foreach (string name in ctx.Request.Headers)
                    {
                        string[] values = ctx.Request.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values))
                            request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }

                    using (HttpResponseMessage response = await invoker.SendAsync(request, CancellationToken.None))
                    {
                        resp.StatusCode = (int)response.StatusCode;
                        var headers = response.Content == null ? response.Headers : response.Headers.Concat(response.Content.Headers);
                        foreach (var h in headers)
                        {
                            if (h.Key != "Content-Length" && h.Key != "Transfer-Encoding")
                                resp.Headers.Add(h.Key, string.Join(", ", h.Value));
                        }
                        if (response.Content != null)
                        {
                            byte[] body = await response.Content.ReadAsByteArrayAsync();
                            resp.ContentLength64 = body.Length;
                            await resp.OutputStream.WriteAsync(body, 0, body.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    resp.StatusCode = 500;
                }
                finally
                {
                    resp.Close();
                }
            }

            public void Dispose()
            {
                Listener.Close();
                invoker?.Dispose();
            }
        }
    }
}
