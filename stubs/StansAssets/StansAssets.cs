// Stand-in of Stan's Assets (Android native and billing plugins): a blank gallery image, logged popups, and billing that always answers unpaid unless a test sets TestPurchasesSucceed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : class, new()
{
    static T instance;
    public static T Instance { get { return instance ?? (instance = new T()); } }
}

public class AndroidImagePickResult
{
    public bool IsSucceeded { get; private set; }
    public Texture2D Image { get; private set; }
    public AndroidImagePickResult(bool succeeded, Texture2D image) { IsSucceeded = succeeded; Image = image; }
}

public class AndroidCamera
{
    public event Action<AndroidImagePickResult> OnImagePicked;

    public void GetImageFromGallery()
    {
        Scenes.Post(() => OnImagePicked?.Invoke(new AndroidImagePickResult(true, new Texture2D { name = "gallery" })));
    }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) { Debug.Log("Popup: " + title + ": " + message); }
}

public static class AndroidNative
{
    public static void OpenSettingsPage(string action) { Debug.Log("Open settings page: " + action); }
}

public class UM_InAppProduct
{
    public string id;
    public string Description;
    public string LocalizedPrice;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager
{
    /// <summary>Purchases answer unpaid unless a test sets this.</summary>
    public static bool TestPurchasesSucceed;

    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    public bool IsInited { get; private set; }

    public readonly List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>
    {
        new UM_InAppProduct { id = "50Jelly", Description = "50 Jellies", LocalizedPrice = "$0.99" },
        new UM_InAppProduct { id = "150Jelly", Description = "150 Jellies", LocalizedPrice = "$2.99" },
        new UM_InAppProduct { id = "300Jelly", Description = "300 Jellies", LocalizedPrice = "$4.99" },
    };

    public void Init()
    {
        IsInited = true;
        Scenes.Post(() => OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult { isSuccess = true }));
    }

    /// <summary>
    /// No store dialog opens here and the result depends only on TestPurchasesSucceed, unlike the
    /// plugin, which asks the store.
    /// </summary>
    public void Purchase(string id)
    {
        var result = new UM_PurchaseResult
        {
            isSuccess = TestPurchasesSucceed,
            product = InAppProducts.Find(p => p.id == id) ?? new UM_InAppProduct { id = id },
        };
        Debug.Log("Purchase " + id + ": " + (result.isSuccess ? "paid (test)" : "unpaid"));
        Scenes.Post(() => OnPurchaseFlowFinishedAction?.Invoke(result));
    }
}
