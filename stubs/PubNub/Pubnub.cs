// Replacement of PubNubMessaging.Core: Subscribe long-polls the game-server stand-in's pub/sub over HTTP (through HTTP_PROXY).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;

namespace PubNubMessaging.Core
{
    public class PubnubClientError
    {
        public string Message { get; private set; }
        public string Channel { get; private set; }
        internal PubnubClientError(string message, string channel) { Message = message; Channel = channel; }
    }

    public class PubnubJsonLibrary
    {
        /// <summary>The elements of a JSON array: nodes (ToString is their JSON text) and strings as text.</summary>
        public List<object> DeserializeToListOfObject(string json)
        {
            var list = new List<object>();
            if (JSON.Parse(json) is JArray a)
                for (int i = 0; i < a.Count; i++)
                    list.Add(a[i].kind == JObject.Kind.String ? a[i].Value : (object)a[i]);
            return list;
        }
    }

    public class Pubnub
    {
        const string Host = "http://pubsub.example/subscribe/";

        public PubnubJsonLibrary JsonPluggableLibrary { get; } = new PubnubJsonLibrary();

        /// <summary>
        /// Both keys are ignored here; the real client uses the subscribe key in its requests to
        /// reach the account's channels.
        /// </summary>
        public Pubnub(string publishKey, string subscribeKey) { }

        /// <summary>Each message comes to userCallback on the main loop as `[message, "timetoken", "channel"]`. The
        /// loop runs while HTTP_PROXY keeps the value it started with; without it, one error and no loop.</summary>
        public void Subscribe<T>(string channel, Action<T> userCallback, Action<T> connectCallback, Action<PubnubClientError> errorCallback)
        {
            string proxy = BestHTTP.Transport.Proxy;
            if (proxy == null)
            {
                Scenes.Post(() => errorCallback?.Invoke(new PubnubClientError("No network: HTTP_PROXY is not set", channel)));
                return;
            }
            Task.Run(() => Poll(channel, proxy, s => userCallback?.Invoke((T)(object)s), s => connectCallback?.Invoke((T)(object)s), errorCallback));
        }

        static async Task Poll(string channel, string proxy, Action<string> user, Action<string> connect, Action<PubnubClientError> error)
        {
            string cursor = "-1";
            bool connected = false;
            while (BestHTTP.Transport.Proxy == proxy)
            {
                try
                {
                    var (status, body) = await BestHTTP.Transport.Send("GET", Host + Uri.EscapeDataString(channel) + "/" + cursor, null, null, null);
                    JObject reply = status >= 200 && status < 300 ? JSON.Parse(Encoding.UTF8.GetString(body)) : null;
                    if (reply == null || reply["cursor"] == null) throw new Exception("subscribe failed: HTTP " + status);
                    if (BestHTTP.Transport.Proxy != proxy) return;
                    if (!connected)
                    {
                        connected = true;
                        Scenes.Post(() => connect("[1,\"Connected\",\"" + channel + "\"]"));
                    }
                    JArray messages = reply["messages"].AsArray ?? new JArray();
                    for (int i = 0; i < messages.Count; i++)
                    {
                        // The timetoken here is the local clock in 100-nanosecond units at the
                        // moment the message is read, not the time the server stored the message,
                        // as the real client gives.
                        string text = "[" + messages[i].ToString() + ",\"" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 10000 + "\",\"" + channel + "\"]";
                        Scenes.Post(() => user(text));
                    }
                    cursor = reply["cursor"].Value;
                }
                catch (Exception e)
                {
                    if (BestHTTP.Transport.Proxy != proxy) return;
                    string message = e.Message;
                    Scenes.Post(() => error?.Invoke(new PubnubClientError(message, channel)));
                    await Task.Delay(1000);
                }
            }
        }
    }
}
