/*
 * Loads the login scene from a remote asset bundle at startup and shows download progress. Awake
 * asks JsonManager for the bundle version, and the callback builds the bundle name from it and
 * runs GetScene. GetScene runs Initialize, which points AssetBundleManager at the live or test
 * base URL and loads its manifest, then LoadSceneAsync, which starts the level load and passes it
 * to RequestLevel. RequestLevel writes a percentage while it waits and raises popupFeedback if the
 * download reports an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MarchingBytes;
using AssetBundles;
using SimpleJSON;

public class LoadResourceManager : PersistentSingleton<LoadResourceManager>
{

    [Header("Bundle Loader")]

    // Bundle
    private const string SCENE_UI_BUNDLE_NAME = "scene-ui";

    private const string URL_ASSET_BUNDLE_FOLDER = "https://assets.example/bundles/";

    private const string URL_ASSET_BUNDLE_FOLDER_TEST = "https://assets.example/bundles-test/";

    /// <summary>
    /// Initialize reads this to pick the base bundle URL, so it has to be set before the version
    /// callback starts a load.
    /// </summary>
    public bool isTestVersion = false;
    public GameObject loadResourceCanvas;
    public Text txtLoading;
    /// <summary>
    /// Optional: RequestLevel skips progress updates while this is null, and the three-argument
    /// GetScene replaces it.
    /// </summary>
    public Text txtPercent;

    public PopupFeedback popupFeedback;

  
    // Loader
    public int BundleVersion { get; set; }
    /// <summary>
    /// Holds the latest level load operation; LoadSceneAsync overwrites it on every load and leaves
    /// it null when the manager returns no operation.
    /// </summary>
    public AssetBundleLoadOperation currentRequest { get; set; }
    private float time;
    private float tempNumber;

    public override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        PersistentSingleton<GlobalManager>.Instance.Awake();
        PersistentSingleton<JsonManager>.Instance.GetAssetsBundleVersion(GetAssetsBundleCallback);

    }

    private void GetAssetsBundleCallback(bool success, JObject json)
    {
        if (success)
        {
            // Example: a version of 7 gives the bundle name "scene-ui7", and the "Login" scene is
            // loaded from that bundle.
            BundleVersion = json["version_bundle"].AsInt;
            StartCoroutine(GetScene(SCENE_UI_BUNDLE_NAME + BundleVersion.ToString(), "Login"));
        }
        else
        {
            // On failure the server's error text is shown instead, and no load is started.
            txtLoading.text = json["error_message"];
        }

    }
    #region Bundle Loader

    public IEnumerator GetScene(string bundleName, string sceneName)
    {
        yield return StartCoroutine(Initialize());
        yield return StartCoroutine(LoadSceneAsync(bundleName, sceneName, false));
    }

    public IEnumerator GetScene(string bundleName, string sceneName, Text _txtPercent)
    {
        txtPercent = _txtPercent;
        yield return StartCoroutine(Initialize());
        yield return StartCoroutine(LoadSceneAsync(bundleName, sceneName, false));

    }

    // Initialize the downloading url and AssetBundleManifest object.
    protected IEnumerator Initialize()
    {
        

        DontDestroyOnLoad(gameObject);
        if (isTestVersion)
        {
            AssetBundleManager.SetSourceAssetBundleURL(URL_ASSET_BUNDLE_FOLDER_TEST);
        }
        else
        {
            AssetBundleManager.SetSourceAssetBundleURL(URL_ASSET_BUNDLE_FOLDER);
            
        }
        
        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        // Initialize may return no operation, and then there is nothing to wait for.
        if (request != null)
        {
            yield return StartCoroutine(request);
        }

    }

    protected IEnumerator LoadSceneAsync(string bundleName, string levelName, bool isAdditive)
    {
        float startTime = Time.realtimeSinceStartup;

        currentRequest = AssetBundleManager.LoadLevelAsync(bundleName, levelName, isAdditive);

        if (currentRequest == null)
        {
            yield break;
        }
        yield return StartCoroutine(RequestLevel(currentRequest));

        float elapsedTime = Time.realtimeSinceStartup - startTime;

    }

    private IEnumerator RequestLevel(AssetBundleLoadOperation request)
    {
        
        // The operation runs as its own coroutine while the loop below polls it every tenth of a
        // second.
        StartCoroutine(request);
        
        while (!request.IsDone())
        {
            if(txtPercent != null)
            {
                // Example: progress 0.456 becomes 45.6, rounds to 46 and shows "46%"; the clamp
                // keeps the number between 0 and 100.
                txtPercent.text = Mathf.Clamp(Mathf.RoundToInt(request.DownloadProgress() * 100), 0, 100).ToString() + "%";
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (request.DownloadError() != null)
        {
            // Any download error opens the popup, and its button runs UpdateGalnotor.
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(0, "New version", "New version has been uploaded!", "Update!", UpdateGalnotor);
        }

        yield return request;


    }

    private void UpdateGalnotor()
    {
        Application.OpenURL("market://details?id=com.example.game");
    }
    #endregion
}
