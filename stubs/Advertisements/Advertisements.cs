// Stand-in of the Unity Ads service: an advert is ready (unless a test says not) and answers NextResult (Finished unless a test sets it) on the main loop.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>The result the next advert answers; only tests change it.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        /// <summary>Whether an advert is ready; only tests change it.</summary>
        public static bool Ready = true;

        public static bool IsReady() { return Ready; }
        public static bool IsReady(string zoneId) { return Ready; }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = NextResult;
            Debug.Log("Advert shown (" + zoneId + "): " + result);
            if (options != null && options.resultCallback != null) Scenes.Post(() => options.resultCallback(result));
        }
    }
}
