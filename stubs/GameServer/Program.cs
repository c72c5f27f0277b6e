// Stand-in of the game's server: the loopback HTTP front (forward-proxy requests), pub/sub, SMS API and images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace GameServer
{
    public static class Program
    {
        /// <summary>Port from args[0] (default 8642); runs until the process is killed.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            RunningServer server = GameServerHost.Start(port);
            Console.WriteLine("Game server stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>One SMS received by the SMS API stand-in.</summary>
    public sealed class SmsMessage
    {
        public string AccountSid, To, From, Body;
    }

    /// <summary>A started server: its loopback URL (set it as the HTTP proxy) and its state.</summary>
    public sealed class RunningServer : IDisposable
    {
        internal WebApplication App;
        public int Port { get; internal set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public ServerState State { get; internal set; }
        internal readonly Dictionary<string, List<JsonNode>> Channels = new Dictionary<string, List<JsonNode>>();

        /// <summary>Appends a message to a pub/sub channel; returns the channel's new length.</summary>
        public int Publish(string channel, JsonNode message)
        {
            lock (Channels)
            {
                if (!Channels.TryGetValue(channel, out List<JsonNode> list)) Channels[channel] = list = new List<JsonNode>();
                list.Add(message);
                return list.Count;
            }
        }

        internal int ChannelLength(string channel)
        {
            lock (Channels) return Channels.TryGetValue(channel, out List<JsonNode> list) ? list.Count : 0;
        }

        public void Stop()
        {
            if (App == null) return;
            App.StopAsync().GetAwaiter().GetResult();
            App.DisposeAsync().AsTask().GetAwaiter().GetResult();
            App = null;
        }

        public void Dispose() { Stop(); }
    }

    /// <summary>Leaves Ctrl-C and SIGTERM to the process (the default console lifetime would swallow them).</summary>
    sealed class PlainLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
        public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
    }

    public static class GameServerHost
    {
        /// <summary>Every SMS the SMS API stand-in received (all servers of this process). Lock it to read.</summary>
        public static readonly List<SmsMessage> Sms = new List<SmsMessage>();

        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        const string WebPage = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\"><body>ok</body></html>";

        /// <summary>Starts a server on 127.0.0.1:port (0 picks a free port) with a fresh copy of seed.json.</summary>
        public static RunningServer Start(int port)
        {
            string seedPath = Path.Combine(AppContext.BaseDirectory, "seed.json");
            RunningServer server = new RunningServer();
            server.State = new ServerState(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject(), (ch, msg) => server.Publish(ch, msg));

            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            builder.Services.AddSingleton<IHostLifetime, PlainLifetime>();
            WebApplication app = builder.Build();
            app.Run(ctx => Handle(ctx, server));
            app.StartAsync().GetAwaiter().GetResult();
            server.App = app;
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server.Port = new Uri(address).Port;
            return server;
        }

        static async Task Handle(HttpContext ctx, RunningServer server)
        {
            HttpRequest req = ctx.Request;
            string host = req.Host.Host.ToLowerInvariant();
            string path = req.Path.Value ?? "/";
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            if (host == "api.example")
            {
                Dictionary<string, string> form = await ReadForm(req);
                string method = parts.Length > 0 ? parts[parts.Length - 1] : "";
                await WriteJson(ctx, 200, server.State.Call(method, form));
            }
            else if (host == "pubsub.example")
            {
                await PubSub(ctx, server, parts);
            }
            else if (host == "api.twilio.com" && path.EndsWith("/Messages.json") && req.Method == "POST")
            {
                Dictionary<string, string> form = await ReadForm(req);
                // The account SID is taken as the third path segment, as in Twilio's
                // Accounts/{sid}/Messages.json path.
                SmsMessage sms = new SmsMessage { AccountSid = parts.Length > 2 ? parts[2] : "", To = Get(form, "To"), From = Get(form, "From"), Body = Get(form, "Body") };
                lock (Sms) Sms.Add(sms);
                int digits = sms.To.Count(char.IsDigit);
                // No credentials are checked, unlike Twilio, which rejects a request without valid
                // basic auth; a number passes on its form alone, a plus followed only by digits
                // with at least eight of them, so +4915112345 gives 201 and 0151 12345 gives 400,
                // and either way the message is already recorded in Sms.
                if (!sms.To.StartsWith("+") || digits < 8 || digits != sms.To.Length - 1)
                    await WriteJson(ctx, 400, new JsonObject { ["code"] = 21614, ["message"] = "The 'To' number " + sms.To + " is not a valid mobile number.", ["status"] = 400 });
                else
                    await WriteJson(ctx, 201, new JsonObject { ["sid"] = "SM" + Guid.NewGuid().ToString("N"), ["status"] = "queued", ["to"] = sms.To, ["from"] = sms.From, ["body"] = sms.Body });
            }
            else if (host == "img.example" || path.EndsWith(".png") || path.EndsWith(".jpg") || path.EndsWith(".jpeg"))
            {
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(Png);
            }
            else
            {
                ctx.Response.ContentType = "text/html";
                await ctx.Response.WriteAsync(WebPage);
            }
        }

        /// <summary>GET /subscribe/{channel}/{cursor} long-polls up to 5 s; cursor -1 answers the current end at once.
        /// POST /publish/{channel} with a JSON body appends it.</summary>
        static async Task PubSub(HttpContext ctx, RunningServer server, string[] parts)
        {
            if (parts.Length >= 2 && parts[0] == "publish")
            {
                string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
                int end = server.Publish(parts[1], JsonNode.Parse(body));
                await WriteJson(ctx, 200, new JsonObject { ["cursor"] = end });
                return;
            }
            if (parts.Length < 3 || parts[0] != "subscribe" || !int.TryParse(parts[2], out int cursor))
            {
                await WriteJson(ctx, 404, new JsonObject { ["error"] = "use /subscribe/{channel}/{cursor} or /publish/{channel}" });
                return;
            }
            string channel = parts[1];
            JsonArray messages = new JsonArray();
            if (cursor >= 0)
            {
                DateTime deadline = DateTime.UtcNow.AddSeconds(5);
                while (server.ChannelLength(channel) <= cursor && DateTime.UtcNow < deadline && !ctx.RequestAborted.IsCancellationRequested)
                    await Task.Delay(50);
            }
            int next;
            lock (server.Channels)
            {
                List<JsonNode> list = server.Channels.TryGetValue(channel, out List<JsonNode> l) ? l : new List<JsonNode>();
                next = list.Count;
                for (int i = Math.Max(cursor, 0); cursor >= 0 && i < list.Count; i++) messages.Add(list[i]?.DeepClone());
            }
            await WriteJson(ctx, 200, new JsonObject { ["cursor"] = next, ["messages"] = messages });
        }

        static async Task<Dictionary<string, string>> ReadForm(HttpRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> kv in req.Query) form[kv.Key] = kv.Value.ToString();
            if (req.HasFormContentType)
            {
                IFormCollection f = await req.ReadFormAsync();
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> kv in f) form[kv.Key] = kv.Value.ToString();
            }
            return form;
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string v) ? v : "";
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static async Task WriteJson(HttpContext ctx, int status, JsonNode body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(body.ToJsonString(JsonOptions));
        }
    }
}
