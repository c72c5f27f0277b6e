// Stand-in of the Facebook SDK: no one is logged in (unless a test sets IsLoggedIn), so a Graph call answers "not logged in" on the main loop.
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        class Result : IResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string RawResult { get; set; }
        }

        public static bool IsLoggedIn { get; set; }

        public static void LogOut() { IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback, WWWForm formData)
        {
            var result = new Result { Error = IsLoggedIn ? null : "Not logged in", RawResult = IsLoggedIn ? "{}" : "" };
            Debug.Log("FB.API " + method + " " + query + ": " + (result.Error ?? "ok"));
            if (callback != null) Scenes.Post(() => callback(result));
        }
    }
}
