// Stand-in of the Unity engine: WWW and WWWForm, sent through the BestHTTP replacement's Transport.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        /// <summary>Kept for the callers; binary parts are not sent (the body is form-urlencoded).</summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
    }

    /// <summary>A GET (or a POST of the form) started at once; `yield return www` waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            BestHTTP.Transport.Request(form == null ? "GET" : "POST", url, form?.fields, null, null, (status, body, e) =>
            {
                bytes = body ?? new byte[0];
                if (e != null) error = e.Message;
                else if (status < 200 || status >= 300) error = status + " " + (System.Net.HttpStatusCode)status;
                isDone = true;
            });
        }

        public void Dispose() { }
    }
}
