// Stand-in of the AssetBundle manager: nothing is downloaded; a level "from a bundle" is the scene of that name in the host's scene table.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public class AssetBundleLoadOperation : IEnumerator
    {
        readonly AsyncOperation operation;
        readonly string error;

        internal AssetBundleLoadOperation(AsyncOperation operation, string error) { this.operation = operation; this.error = error; }

        public bool IsDone() { return operation == null || operation.isDone; }
        public float DownloadProgress() { return IsDone() ? 1f : operation.progress; }
        public string DownloadError() { return error; }

        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
    }

    public static class AssetBundleManager
    {
        public static void SetSourceAssetBundleURL(string url) { }

        /// <summary>There is no manifest to fetch: null, nothing to wait for.</summary>
        public static AssetBundleLoadOperation Initialize() { return null; }

        public static AssetBundleLoadOperation LoadLevelAsync(string bundleName, string levelName, bool isAdditive)
        {
            if (!SceneManager.SceneTable.ContainsKey(levelName))
                return new AssetBundleLoadOperation(null, "There is no scene '" + levelName + "' in bundle " + bundleName);
            return new AssetBundleLoadOperation(SceneManager.LoadSceneAsync(levelName), null);
        }
    }
}
