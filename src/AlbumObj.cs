/*
 * Shows one outlet entry (name, slogan, image) with a heart button that pins or unpins the outlet
 * for the current customer, and a button that opens that outlet's page. A heart click sends
 * PinOutlet, then its success refetches the customer, then the avatar is resolved (downloaded or
 * default) and passed to Customer.SetData together with SetValueCallback. SetValueCallback is the
 * only place after SetValue where isFavourite and the heart sprite change, so a failure at either
 * request leaves the heart as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BestHTTP;
using SimpleJSON;

public class AlbumObj : MonoBehaviour {
    #region properties
    public Text txtName, txtDescription;
    public RawImage imgAvatar;
    public RectTransform rect;
    public Image btnFavourite;
    public Sprite sprRedHeart, sprEmptyHeart, defaultAvatar;
    /// <summary>
    /// Looked up by tag on each restaurant click rather than kept from setup.
    /// </summary>
    private CanvasManager canvasManager;

    /// <summary>
    /// Set by SetValue; read by both button handlers, so SetValue must run before either is
    /// clicked.
    /// </summary>
    private int outletId;
    /// <summary>
    /// Chooses which action code the heart click sends; kept in step with the heart sprite.
    /// </summary>
    private bool isFavourite;
    #endregion

    #region methods
    public void SetValue(JObject json) {
        // Reads the outlet fields from the JSON by key; outlet_id goes through AsInt and the rest
        // are cast to string.
        SetValue(json["outlet_id"].AsInt, (string)json["outlet_name"], (string)json["slogan"], (string)json["image1"]);
    }

    public void SetValue(int _id, string _name, string _description, string _avatarUrl) {
        outletId = _id;
        txtName.text = _name;
        txtDescription.text = _description;
        // The image loads in a coroutine on this component, so it stops if this object is disabled
        // or destroyed first.
        StartCoroutine(PersistentSingleton<UIUtility>.Instance.SetImageFromUrl(_avatarUrl, imgAvatar));
        // SetValue always starts the entry as favourite with the red heart, whatever the JSON
        // holds.
        btnFavourite.sprite = sprRedHeart;
        isFavourite = true;
    }

    public void BtnFavouriteClick() {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        if (isFavourite) {
            // Action 2 is sent while marked favourite and 1 otherwise; the flag itself is not
            // changed here but in SetValueCallback.
            PersistentSingleton<JsonManager>.Instance.PinOutlet(new JsonManager.PinOutletCallback(PinOutletCallback), PersistentSingleton<GlobalManager>.Instance.Customer.Id, outletId, 2);
        }
        else {
            PersistentSingleton<JsonManager>.Instance.PinOutlet(new JsonManager.PinOutletCallback(PinOutletCallback), PersistentSingleton<GlobalManager>.Instance.Customer.Id, outletId, 1);
        }
    }

    public void PinOutletCallback(bool success, JObject json) {
        if (success) {
            // Refetches the whole customer so the local Customer matches the server after the pin
            // change.
            PersistentSingleton<JsonManager>.Instance.GetCustomer(new JsonManager.GetCustomerCallback(GetCustomerDataCallback), PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
    }
    
    public void GetCustomerDataCallback(bool success, JObject customerDataJson) {
        if (success) {
            Sprite avatar = defaultAvatar;
            string avatarUrl = (string)customerDataJson["avatar"];
            // A missing avatar or the literal text "null" skips the download and uses the default
            // avatar at once; the two SetData calls differ only in the avatar argument, so a field
            // change must be made in both.
            if (avatarUrl == null || avatarUrl.Equals("null")) {
                PersistentSingleton<GlobalManager>.Instance.Customer.SetData((string)customerDataJson["full_name"],
                                                                             (string)customerDataJson["nickname"], 
                                                                             customerDataJson["level"].AsInt, 
                                                                             customerDataJson["experience"].AsFloat, 
                                                                             customerDataJson["exp_week"].AsFloat, 
                                                                             customerDataJson["current_level"]["experience"].AsFloat, 
                                                                             customerDataJson["next_level"]["experience"].AsFloat, 
                                                                             customerDataJson["hp"].AsInt, 
                                                                             customerDataJson["max_hp"].AsInt, 
                                                                             (long)customerDataJson["credits"].AsFloat, 
                                                                             (long)customerDataJson["jellies"].AsFloat, 
                                                                             new JArray(), 
                                                                             customerDataJson["album"].AsArray, 
                                                                             defaultAvatar, 
                                                                             customerDataJson["list_friends"].AsArray, 
                                                                             customerDataJson["rank"].AsInt, 
                                                                             customerDataJson["items"].AsArray, 
                                                                             customerDataJson["item_capacity"].AsInt,
                                                                             customerDataJson["galnotor_type"].AsInt,
                                                                             customerDataJson["job"].AsObject,
                                                                             SetValueCallback,
                                                                             customerDataJson["is_guest"].AsInt);
            }
            else {
                // The request runs asynchronously, so this method returns before SetData is called
                // in this branch; the lambda captures avatar and customerDataJson.
                HTTPRequest avatarRequest = new HTTPRequest(new Uri(avatarUrl), delegate(HTTPRequest request, HTTPResponse response) {
                    // Crops the downloaded texture to a square from its bottom-left corner using
                    // the shorter side; a 300x200 picture gives a 200x200 sprite. A failed download
                    // keeps the default avatar.
                    if (response != null) {
                        int size = (request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height) ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
                        avatar = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
                    }
                    PersistentSingleton<GlobalManager>.Instance.Customer.SetData((string)customerDataJson["full_name"],
                                                                                 (string)customerDataJson["nickname"], 
                                                                                 customerDataJson["level"].AsInt, 
                                                                                 customerDataJson["experience"].AsFloat, 
                                                                                 customerDataJson["exp_week"].AsFloat, 
                                                                                 customerDataJson["current_level"]["experience"].AsFloat, 
                                                                                 customerDataJson["next_level"]["experience"].AsFloat, 
                                                                                 customerDataJson["hp"].AsInt, 
                                                                                 customerDataJson["max_hp"].AsInt, 
                                                                                 (long)customerDataJson["credits"].AsFloat, 
                                                                                 (long)customerDataJson["jellies"].AsFloat, 
                                                                                 new JArray(), 
                                                                                 customerDataJson["album"].AsArray, 
                                                                                 avatar, 
                                                                                 customerDataJson["list_friends"].AsArray, 
                                                                                 customerDataJson["rank"].AsInt, 
                                                                                 customerDataJson["items"].AsArray, 
                                                                                 customerDataJson["item_capacity"].AsInt,
                                                                                 customerDataJson["galnotor_type"].AsInt,
                                                                                 customerDataJson["job"].AsObject,
                                                                                 SetValueCallback,
                                                                                 customerDataJson["is_guest"].AsInt);
                });
                // Until this request finishes, further heart clicks can start more pin requests
                // from the same isFavourite value.
                avatarRequest.Send();
            }
        }
    }

    /// <summary>
    /// Flips the flag instead of reading it from the server, so each call inverts the heart once;
    /// favourite true becomes false and shows the empty heart.
    /// </summary>
    public void SetValueCallback() {
        isFavourite = !isFavourite;
        btnFavourite.sprite = (isFavourite) ? sprRedHeart : sprEmptyHeart;
    }

    public void BtnRestaurantClick() {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // The outlet id is stored in the shared GlobalManager before the page switch.
        PersistentSingleton<GlobalManager>.Instance.CurrentResId = outletId;
        canvasManager = GameObject.FindGameObjectWithTag("CanvasManager").GetComponent<CanvasManager>();
        canvasManager.SwitchToResPageFromInbox();
    }
    #endregion
}
