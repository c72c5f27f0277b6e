/*
 * Drives a leaderboard and friends screen: tapping a row asks the JSON service for that player's
 * info page, and the callback clears the popup, animates it open, then a coroutine fills in the
 * name, the rank or job icon, trophies, equipped items on the chosen character model, and the
 * latest check-in or redemption. One toggle grows or shrinks three list panels together. Friend
 * search results go into the GlobalManager's SearchFriends list, partly at once and partly as
 * avatar downloads finish, and searchFriendLength tells the last arrival when to rebuild the
 * panel. Friend requests, a guest profile prompt and a location prompt all use feedback popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene component whose public fields are wired in the inspector; its click handlers are the entry
/// points, and the remaining methods are callbacks passed to the JSON and HTTP requests.
/// </summary>
public class LeaderBoard : MonoBehaviour {

	#region CONSTANTS 
	/// <summary>
	/// Number of extra rows each list panel gains or loses when the more button is toggled.
	/// </summary>
	const int NUMBER_LIST_INCREASE = 3;

	/// <summary>
	/// {0} is the outlet name and {1} the elapsed-time string from UIUtility.ConvertTimeInTicks.
	/// </summary>
	const string INFO_CHECKIN = "Last seen at {0} {1} ago";
	/// <summary>
	/// {0} is the discount title and {1} the elapsed-time string.
	/// </summary>
	const string INFO_REDEMTION = "Redeemed {0} {1} ago";
	/// <summary>
	/// {0} is the player's nickname.
	/// </summary>
	const string INFO_NO_ACTION = "{0} has not visited any outlets yet";

	const string TXT_RECENT_PLAY = "Recently played:";
	const string TXT_TROPHIES_EARN = "Trophies Earned:";
	const string TXT_TOTAL_XP = "Total XP:";
	#endregion

	#region VARIABLES

	//CLICK MORE
	[Header("Click More")]
	public RectTransform 	panelTop;	
	/// <summary>
	/// The three panels are resized together, so all of them must be assigned even if only one is
	/// visible.
	/// </summary>
	public RectTransform	panelFriend;
	public RectTransform	panelAddFriend;
	/// <summary>
	/// Only this row's height is read, as the unit height for each added or removed row.
	/// </summary>
	public RectTransform	topObj;
	public Image			btnMoreImageTop;
	public Image			btnMoreImageFriend;
	public Image			btnMoreImageAddFriend;
	public Image			imgPanelFriend;
	public Image			imgPanelTop;
	public Image			imgPanelAddFriend;
	public Sprite			sprGoDown;
	public Sprite			sprGoUp;
	public Sprite			sprPanelDown;
	public Sprite			sprPanelUp;

	//More click
	bool isMore = false;

	//INFOPAGE
	[Header("INFOPAGE")]
	public RectTransform			panelInfo;
	public RectTransform			panelDarken;
	public RectTransform[]			galnotors;
	public TextMeshProUGUI			txtRecent;
	public TextMeshProUGUI			txtTrophies;
	public TextMeshProUGUI			txtTotalXp;
	public TextMeshProUGUI			txtName;
	public TextMeshProUGUI			txtLevel;
	public TextMeshProUGUI			txtJob;
	public Image					imgJob;
	public RectTransform			parentTrophy;
	public RectTransform			prefabTrophy;
	public TextMeshProUGUI			txtRP;
	public Image					itemHand;
	public Image					itemHead;
	public Image					itemHandBorder;
	public Image					itemHeadBorder;
	public TextMeshProUGUI			txtNoItem;
	public ItemPanelManager			itemPanelManager;
	public RectTransform			imgCheckInFrame;			
	public Image					imgCheckIn;			
	public TextMeshProUGUI			txtCheckIn;
	public TextMeshProUGUI			txtNoAction;
	public UnityEngine.UI.Text 		txtTitle;

	/// <summary>
	/// These three point at the anchor children of whichever character model was shown last, and
	/// are reassigned on each info page load.
	/// </summary>
	private RectTransform	galnotorHead;
	private RectTransform	galnotorHand;
	private RectTransform	galnotorBehind;
	/// <summary>
	/// Outlet from the shown player's latest action; -1 means no outlet, and BtnCheckInClick then
	/// does nothing for a registered user.
	/// </summary>
	private int				currentOutletId;
	private CanvasManager	canvasManager;

	//ADD FRIEND
	[Header("Add friends")]
	public PanelSearchFriend		panelSearchFriend;
	public HomePageManager			homePageManager;

	/// <summary>
	/// Expected number of search results; async avatar callbacks compare the list size to it to
	/// find the last arrival.
	/// </summary>
	public int						searchFriendLength;
	public PopupFeedback			popupFeedback;
	/// <summary>
	/// Set by AddFriendCallback on error code 6 and read later by AcceptFriendRequest, so it holds
	/// the most recent such requester.
	/// </summary>
	private int						friendRequestedId;
	#endregion

	#region OnCLICK events
	/// <summary>
	/// A row labelled "You" loads the current customer's own page; any other row parses its
	/// displayed number and uses it unchanged as the Leaderboards index, so a row showing "3" reads
	/// Leaderboards[3].
	/// </summary>
	public void LeaderBoardItemClick (ObjFriend obj)
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		if (obj.txtName.text.Equals("You"))
			PersistentSingleton<JsonManager>.Instance.GetInfoPage (GetInfoPageCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, -1);
		else
			PersistentSingleton<JsonManager>.Instance.GetInfoPage (GetInfoPageCallback, PersistentSingleton<GlobalManager>.Instance.Leaderboards [int.Parse (obj.txtNumber.text)].Id, -1);
	}

	public void FriendsItemClick (ObjFriend obj)
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		// Unlike the leaderboard, the friend list index is the displayed number minus one, so a
		// row showing "3" reads Friends[2]; a non-numeric label makes int.Parse throw.
		PersistentSingleton<JsonManager>.Instance.GetInfoPage (GetInfoPageCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Friends [int.Parse (obj.txtNumber.text)-1].Id, -1);
	}

	//Click more events
	public void BtnMoreClick ()
	{
		// Expanding and collapsing add and subtract the same amount, so the panels return to their
		// size only if topObj's height has not changed in between; for example a 100-unit row adds
		// 300 to each panel's height.
		if(!isMore) {
			panelTop.sizeDelta = new Vector2(panelTop.sizeDelta.x, panelTop.sizeDelta.y + topObj.sizeDelta.y * NUMBER_LIST_INCREASE); 
			panelFriend.sizeDelta = new Vector2(panelFriend.sizeDelta.x, panelFriend.sizeDelta.y + topObj.sizeDelta.y * NUMBER_LIST_INCREASE);
			panelAddFriend.sizeDelta = new Vector2(panelAddFriend.sizeDelta.x, panelAddFriend.sizeDelta.y + topObj.sizeDelta.y * NUMBER_LIST_INCREASE);
			isMore = true;
			btnMoreImageTop.sprite = sprGoUp;
			btnMoreImageFriend.sprite = sprGoUp;
			btnMoreImageAddFriend.sprite = sprGoUp;
			imgPanelFriend.sprite = sprPanelDown;
			imgPanelTop.sprite = sprPanelDown;	
			imgPanelAddFriend.sprite = sprPanelDown;
		}
		else {
			panelTop.sizeDelta = new Vector2(panelTop.sizeDelta.x, panelTop.sizeDelta.y - topObj.sizeDelta.y * NUMBER_LIST_INCREASE); 
			panelFriend.sizeDelta = new Vector2(panelFriend.sizeDelta.x, panelFriend.sizeDelta.y - topObj.sizeDelta.y * NUMBER_LIST_INCREASE);
			panelAddFriend.sizeDelta = new Vector2(panelAddFriend.sizeDelta.x, panelAddFriend.sizeDelta.y - topObj.sizeDelta.y * NUMBER_LIST_INCREASE);
			isMore = false;
			btnMoreImageTop.sprite = sprGoDown;
			btnMoreImageFriend.sprite = sprGoDown;
			btnMoreImageAddFriend.sprite = sprGoDown;
			imgPanelTop.sprite = sprPanelUp;
			imgPanelFriend.sprite = sprPanelUp;
			imgPanelAddFriend.sprite = sprPanelUp;
		}
	}

	/// <summary>
	/// The page is cleared before the popup animates in so stale data from the previous player
	/// never shows while the response is applied. A failed request leaves the popup closed.
	/// </summary>
	public void GetInfoPageCallback (bool success, JObject json) {
		// On failure the popup is neither cleared nor opened.
		if (!success)
			return;
		ClearInfoPage();
		PersistentSingleton<UIUtility>.Instance.PopOut (panelInfo, 0.2f, panelDarken);
		// Filling is deferred to a coroutine so it runs while the popup is on screen.
		StartCoroutine (GetInfoPageCallbackHelper (json));
	}

	/// <summary>
	/// Resets every field the helper fills, so a page whose response lacks an action or items still
	/// shows nothing from the previous player.
	/// </summary>
	public void ClearInfoPage(){
		txtTitle.text 		= string.Empty;

		for (int i = 0; i < galnotors.Length; i++)
			galnotors[i].gameObject.SetActive(false);

		txtName.text 		= string.Empty;
		txtLevel.text 		= string.Empty;	
		txtJob.text 		= string.Empty;	
		imgJob.gameObject.SetActive(false);

		// Unity defers Destroy to the end of the frame, so removing children while enumerating
		// parentTrophy does not upset the loop.
		foreach (RectTransform child in parentTrophy){
			Destroy(child.gameObject);
		}

		txtRP.text 			= string.Empty;	

		itemHand.sprite 	= null;
		itemHead.sprite 	= null;
		itemHandBorder.gameObject.SetActive(false);
		itemHeadBorder.gameObject.SetActive(false);
		txtNoItem.gameObject.SetActive(true);

		imgCheckInFrame.gameObject.SetActive(false);
		txtCheckIn.gameObject.SetActive(false);		
		txtNoAction.gameObject.SetActive(false);
	}

	IEnumerator GetInfoPageCallbackHelper (JObject json) {
		// Waits 0.4 s, twice the 0.2 s pop-out duration, before writing any data.
		yield return new WaitForSeconds(0.4f);

		// The title is "My Info" when the response's customer_id matches the logged-in customer,
		// otherwise the nickname followed by "'s Info".
		txtTitle.text 		= json["customer_id"].AsInt == PersistentSingleton<GlobalManager>.Instance.Customer.Id ? "My Info" : (string)json["nickname"] + "'s Info";

		txtRecent.text 		= TXT_RECENT_PLAY;
		txtTrophies.text 	= TXT_TROPHIES_EARN;
		txtTotalXp.text 	= TXT_TOTAL_XP;

		for (int i = 0; i < galnotors.Length; i++)
			galnotors[i].gameObject.SetActive(false);
		// galnotor_type is used directly as an index into galnotors, so it must lie between 0 and
		// galnotors.Length - 1.
		int galnotorType = json["galnotor_type"].AsInt;
		galnotors[galnotorType].gameObject.SetActive(true);
		// Each character model must have children named Hand, Head and Behind, or the GetComponent
		// call fails on a null result.
		galnotorHand 	= galnotors[galnotorType].FindChild("Hand").GetComponent<RectTransform>();
		galnotorHead 	= galnotors[galnotorType].FindChild("Head").GetComponent<RectTransform>();
		galnotorBehind 	= galnotors[galnotorType].FindChild("Behind").GetComponent<RectTransform>();

		// Items from the previous load stay parented under these anchors, so they are removed
		// here; Destroy is deferred, so childCount stays the same during each loop and every child
		// is reached.
		if (galnotorHead.childCount > 0){
			for (int i = 0; i < galnotorHead.childCount; i++)
				Destroy(galnotorHead.GetChild(i).gameObject);
		}

		if (galnotorHand.childCount > 0){
			for (int i = 0; i < galnotorHand.childCount; i++)
				Destroy(galnotorHand.GetChild(i).gameObject);
		}
			
		if (galnotorBehind.childCount > 0){
			for (int i = 0; i < galnotorBehind.childCount; i++)
				Destroy(galnotorBehind.GetChild(i).gameObject);
		}

		txtName.text 		= json["nickname"];
		txtLevel.text 		= json["level"];	

		imgJob.gameObject.SetActive(true);
		// A leaderboard rank with a trophy takes priority over the job; trophy ids are shifted
		// down by one (id 1 reads sprite 0) while job_id is passed unchanged.
		if (json["lb_rank"].AsObject != null){
			txtJob.text 		= json["lb_rank"]["trophy"]["trophy_des"];
			imgJob.sprite 		= itemPanelManager.GetSpriteTrophy(json["lb_rank"]["trophy"]["trophy_id"].AsInt-1);
		} else{
			txtJob.text 		= json["job"]["job_des"];
			imgJob.sprite 		= itemPanelManager.GetSpriteRank(json["job"]["job_id"].AsInt);
		}

		JArray trophesArr		= json["trophies"].AsArray;
		foreach (RectTransform child in parentTrophy){
			Destroy(child.gameObject);
		}
		// Trophies are rebuilt one instance per array entry; the prefab is activated after
		// cloning, so it may be kept inactive in the scene.
		for (int i = 0; i < trophesArr.Count; i++){
			RectTransform trophyInstance	= Instantiate(prefabTrophy, Vector3.zero, Quaternion.identity);
			trophyInstance.gameObject.SetActive(true);
			trophyInstance.SetParent(parentTrophy, false);
			trophyInstance.GetComponent<Image>().sprite 	= itemPanelManager.GetSpriteTrophy(trophesArr[i]["trophy_id"].AsInt-1);
		}

		txtRP.text 			= json["experience"];	

		JArray itemsArr 	= json["current_items"].AsArray;
		// Equipment starts in the empty state with the "No Item Equipped" label, and the loop
		// hides the label only when a head or hand item is found.
		itemHand.sprite 	= null;
		itemHead.sprite 	= null;
		itemHandBorder.gameObject.SetActive(false);
		itemHeadBorder.gameObject.SetActive(false);
		txtNoItem.gameObject.SetActive(true);
		txtNoItem.text = "No Item Equipped";
		for (int i = 0; i < itemsArr.Count; i++){
			int itemId	= itemsArr[i]["item_id"].AsInt;
			// item_type 0 goes to the head slot and 1 to the hand slot; entries with any other
			// type skip both slots but can still add a back piece below.
			if (itemsArr[i]["item_type"].AsInt == 0){
				itemHeadBorder.gameObject.SetActive(true);
				// The border frame depends on the category; for virtual items it depends on rarity
				// 0, 1 or 2, and any other rarity leaves the border sprite as it was.
				if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.ITEM){
					itemHeadBorder.sprite = itemPanelManager.GetItemFrames(0,false);
				}else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.MERCH){
					itemHeadBorder.sprite = itemPanelManager.GetMerchItemFrames(0,true);
				}else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.VIRTUAL){
					if (itemsArr[i]["rarity"].AsInt == 0){	
						itemHeadBorder.sprite = itemPanelManager.GetItemFrames(0,false);
					}else if (itemsArr[i]["rarity"].AsInt == 1){	
						itemHeadBorder.sprite = itemPanelManager.GetRareItemFrames(0,false);
					}else if (itemsArr[i]["rarity"].AsInt == 2){	
						itemHeadBorder.sprite = itemPanelManager.GetSuperItemFrames(0,false);
					}
				}
				txtNoItem.gameObject.SetActive(false);

				itemHead.sprite 						= itemPanelManager.GetSpriteItem(itemId);
				// Each equipped item is also cloned from itemPanelManager.Items at the same id and
				// attached to the model's head anchor, reset to zero offset and unit scale so it
				// sits on the anchor.
				GameObject itemHeadInstance 			= Instantiate(itemPanelManager.Items[itemId], Vector3.zero, Quaternion.identity);
				itemHeadInstance.transform.SetParent(galnotorHead, false);
				itemHeadInstance.gameObject.SetActive(true);
				itemHeadInstance.transform.localPosition	= new Vector3(0, 0, 0);
				itemHeadInstance.transform.localScale		= Vector3.one;	 	
			} else if (itemsArr[i]["item_type"].AsInt == 1){
				itemHandBorder.gameObject.SetActive(true);
				
				if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.ITEM){
					itemHandBorder.sprite = itemPanelManager.GetItemFrames(0,false);
				}else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.MERCH){
					itemHandBorder.sprite = itemPanelManager.GetMerchItemFrames(0,true);
				}else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.VIRTUAL){
					if (itemsArr[i]["rarity"].AsInt == 0){	
						itemHandBorder.sprite = itemPanelManager.GetItemFrames(0,false);
					}else if (itemsArr[i]["rarity"].AsInt == 1){	
						itemHandBorder.sprite = itemPanelManager.GetRareItemFrames(0,false);
					}else if (itemsArr[i]["rarity"].AsInt == 2){	
						itemHandBorder.sprite = itemPanelManager.GetSuperItemFrames(0,false);
					}
				}
				txtNoItem.gameObject.SetActive(false);		
	
				itemHand.sprite 						= itemPanelManager.GetSpriteItem(itemId);
				GameObject itemHanddInstance 			= Instantiate(itemPanelManager.Items[itemId], Vector3.zero, Quaternion.identity);
				itemHanddInstance.transform.SetParent(galnotorHand, false);
				itemHanddInstance.gameObject.SetActive(true);
				itemHanddInstance.transform.localPosition	= new Vector3(0, 0, 0);
				itemHanddInstance.transform.localScale		= Vector3.one;
			}

			// A negative id from GetBackItemId means the item has no back piece; otherwise a clone
			// from ItemBacks goes under the Behind anchor.
			int backItemId	= itemPanelManager.GetBackItemId(itemId);
			if (backItemId >= 0){
				GameObject itemBackInstance 			= Instantiate(itemPanelManager.ItemBacks[backItemId], Vector3.zero, Quaternion.identity);
				itemBackInstance.transform.SetParent(galnotorBehind, false);
				itemBackInstance.gameObject.SetActive(true);
				itemBackInstance.transform.localPosition	= new Vector3(0, 0, 0);
				itemBackInstance.transform.localScale		= Vector3.one;			
			}
		}
		
		txtCheckIn.text 	= string.Empty;
		imgCheckIn.sprite 	= null;
		// Reset before reading the action, so only a checkin or redemption leaves an outlet id for
		// BtnCheckInClick.
		currentOutletId = -1;
		JObject objAction	= json["latest_action"].AsObject;

		// With an action, the frame and text are shown; an action whose type is neither checkin
		// nor redemption leaves them shown with empty text and no image.
		if (objAction != null){
			imgCheckInFrame.gameObject.SetActive(true);
			txtCheckIn.gameObject.SetActive(true);		
			txtNoAction.gameObject.SetActive(false);
			// Elapsed time since the action's timestamp, turned into the string that fills {1} of
			// the info formats.
			System.TimeSpan elapsed	= PersistentSingleton<UIUtility>.Instance.CountingEndTime(objAction["time"], false);
			string strTime	= PersistentSingleton<UIUtility>.Instance.ConvertTimeInTicks (elapsed);
						
			if (objAction["type"].Value.Equals("checkin")) {
				currentOutletId = objAction["outlet"]["outlet_id"].AsInt;

				string imageUrl = objAction["outlet"]["image1"];
		        System.Uri uri = null; 
		        // An image URL that does not parse as an absolute URI skips the download, leaving
		        // the sprite null.
		        if (System.Uri.TryCreate (imageUrl, UriKind.Absolute, out uri) && null != uri) {
			        new HTTPRequest(uri, (request, response) => {
				        if (response == null) return;
				        // The downloaded texture is cropped to a square of its shorter side from
				        // the bottom-left corner; an 800 by 600 image yields a 600 by 600 sprite
				        // pivoted at its centre.
				        int width = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
			            imgCheckIn.sprite	= Sprite.Create(request.Response.DataAsTexture2D, new Rect(0,0, width, width), new Vector2(0.5f, 0.5f));

			            request.Dispose ();
			            response.Dispose ();
			            request = null;
			            response = null;
			        }).Send();
		        }
		        txtCheckIn.text 	= string.Format(INFO_CHECKIN, objAction["outlet"]["outlet_name"], strTime);
			}else if (objAction["type"].Value.Equals("redemption")) {
				currentOutletId = objAction["outlet"]["outlet_id"].AsInt;

				string imageUrl = objAction["discount"]["image1"].Value;
		        System.Uri uri = null; 
		        if (System.Uri.TryCreate (imageUrl, UriKind.Absolute, out uri) && null != uri) {
			        new HTTPRequest(uri, (request, response) => {
			            if (response != null) {
				            int width = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
				            imgCheckIn.sprite	= Sprite.Create(request.Response.DataAsTexture2D, new Rect(0,0, width, width), new Vector2(0.5f, 0.5f));
			            }
			        }).Send();
		        }else {
		        	imgCheckIn.sprite = null;
		        }
				txtCheckIn.text 	= string.Format(INFO_REDEMTION, objAction["discount"]["title"], strTime);
			}
		}else {
			imgCheckInFrame.gameObject.SetActive(false);
			txtCheckIn.gameObject.SetActive(false);		
			txtNoAction.gameObject.SetActive(true);
			txtNoAction.text 	= string.Format(INFO_NO_ACTION, json["nickname"].Value.ToString());
		}
	}

	//X button
	public void BtnPanelInfoClose () {
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		PersistentSingleton<UIUtility>.Instance.PopIn (panelInfo, 0.2f, panelDarken);
	}
	
	public void GoToProfileSetting () {
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		DeactiveFeedbackPopup();
		BtnPanelInfoClose();
		PersistentSingleton<GlobalManager>.Instance.LoadLevelWithoutAnimation("HomePage");
	}

	#region DOWNLOAD OUTLETS
	/// <summary>
	/// If the user has location services off, shows the location popup and ends; when they are on,
	/// the coroutine ends without further action.
	/// </summary>
	public IEnumerator StartLocationService (System.Action<bool> callback)
	{
		if (!Input.location.isEnabledByUser){
			popupFeedback.gameObject.SetActive(true);
			popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.LOCATION, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
            yield break;
		}
	}
	#endregion

	public void BtnCheckInClick () {
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		// A missing isGuest key counts as guest because of the default of 1; guests get the
		// complete-profile popup and a fromLeaderBoardClick flag saved in PlayerPrefs.
		if (PlayerPrefs.GetInt("isGuest",1) == 1){
			PlayerPrefs.SetInt("fromLeaderBoardClick", 1);
			popupFeedback.gameObject.SetActive(true);
			popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.COMPLETE, "Complete Your Profile", "Complete your profile now to enjoy food deals and discounts!", "My Profile", "Later", GoToProfileSetting, DeactiveFeedbackPopup);
		} else{
			if (currentOutletId >= 0) {
				PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
				PersistentSingleton<GlobalManager>.Instance.CurrentResId = currentOutletId;
				// The CanvasManager is looked up by tag on each click, so an object tagged
				// CanvasManager must exist in the scene.
				canvasManager = GameObject.FindGameObjectWithTag("CanvasManager").GetComponent<CanvasManager>();

				// The page switch runs right after the coroutine starts, without waiting for the
				// location check.
				StartCoroutine(StartLocationService(DownloadFirstOutlets));
				canvasManager.SwitchToResPageFromInbox();
			} 
		}
	}

	/// <summary>
	/// Given true, requests outlets with a null callback; given false, shows the location-settings
	/// popup.
	/// </summary>
	public void DownloadFirstOutlets (bool success) {
		if (success){
			PersistentSingleton<OutletLoader>.Instance.GetOutletsV2 (null);
		} else {
			ShowPopupSettingLocation();
		}
	}

	public void ShowPopupSettingLocation() {
		popupFeedback.gameObject.SetActive(true);
		popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.LOCATION, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
	}

	public void GoToLocationSetting () {
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		DeactiveFeedbackPopup();
		PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately();
		// Opens the Android location settings screen after closing the popup and hiding the
		// loading animation.
		AndroidNative.OpenSettingsPage("android.settings.LOCATION_SOURCE_SETTINGS");
	}


	#endregion

	#region ADD FRIENDS
	public void SearchFriends (UnityEngine.UI.InputField input)
	{
		PersistentSingleton<JsonManager>.Instance.SearchFriends (SearchFriendsCallback, input.text);
	}

	public void SearchFriendsCallback (bool success, JObject json) 
	{
		if (success){
			// Clearing SearchFriends and storing the result count must happen before any entries
			// are added, since completion is detected by the list size reaching
			// searchFriendLength.
			JArray searchFriends	= json["search_result"].AsArray;
			searchFriendLength		= searchFriends.Count;
			PersistentSingleton<GlobalManager>.Instance.SearchFriends.Clear();

			if (searchFriends.Count == 0){
				homePageManager.popupFeedback.gameObject.SetActive(true);
				homePageManager.popupFeedback.ShowPopup(3, "Imaginary Friend?", "Oops, no one of that username can be found!", "He's real, I swear!", DeactiveFeedbackPopup);
			}else {
				// First pass: entries without an avatar (null or the literal text "null") are
				// added at once; sorting and the panel refill run here only if this pass adds the
				// last entry, meaning no result has an avatar.
				for (int i = 0; i < searchFriends.Count; i++){
					SearchFriendModel friend	= new SearchFriendModel();
					string avatarUrl			= searchFriends[i]["avatar"];
					if (avatarUrl == null || avatarUrl.Equals("null")){
						friend.SetData(searchFriends[i]["customer_id"].AsInt, searchFriends[i]["nickname"], null, searchFriends[i]["job_id"].AsInt, searchFriends[i]["level"].AsInt);
						PersistentSingleton<GlobalManager>.Instance.SearchFriends.Add (friend);
						if (PersistentSingleton<GlobalManager>.Instance.SearchFriends.Count == searchFriendLength) {
							PersistentSingleton<GlobalManager>.Instance.SortSearchFriend();
							panelSearchFriend.ClearCells(); 
							panelSearchFriend.totalCount = searchFriends.Count;
							panelSearchFriend.RefillCells(0);
						}
					}
				}
				// Second pass: each entry with an avatar is added when its download finishes, in
				// completion order; for 3 results with one avatar-less entry, the list holds 1
				// after the first pass and the panel refills when the second download lands.
				for (int i = 0; i < searchFriends.Count; i++){
					string avatarUrl			= searchFriends[i]["avatar"];
					if (avatarUrl != null && !avatarUrl.Equals("null")){
						AddSearchFriendItem(avatarUrl, searchFriends[i]);
					}
				}
			}
		}
    }

	public void AddSearchFriendItem(string avatarUrl, JObject json) {
		SearchFriendModel searchFriend	= new SearchFriendModel();
		Sprite	sprite					= null;
        // new Uri throws on a malformed URL before any request is sent, unlike the TryCreate used
        // for check-in images.
        new HTTPRequest(new Uri(avatarUrl), (request, response) => {
            if (response != null) {
	            int width = response.DataAsTexture2D.width > response.DataAsTexture2D.height ? response.DataAsTexture2D.height : response.DataAsTexture2D.width;
	            sprite	= Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, width, width), Vector2.zero);
            } 
			// The entry is added even when the download fails (null response), with a null sprite,
			// so the count can still reach searchFriendLength.
			searchFriend.SetData(json["customer_id"].AsInt, json["nickname"], sprite, json["job_id"].AsInt, json["level"].AsInt);
			PersistentSingleton<GlobalManager>.Instance.SearchFriends.Add (searchFriend);
			if (PersistentSingleton<GlobalManager>.Instance.SearchFriends.Count == searchFriendLength){
				panelSearchFriend.ClearCells(); 
				panelSearchFriend.totalCount = searchFriendLength;
				panelSearchFriend.RefillCells(0);
			}

            request.Dispose ();
            if (response != null) response.Dispose ();
            request = null;
            response = null;
        }).Send();
	}

	public void AddFriend (ObjSearchFriend item)
	{
		// Adding yourself is refused locally without calling the service.
		if (item.Model.Id == PersistentSingleton<GlobalManager>.Instance.Customer.Id){
			homePageManager.popupFeedback.gameObject.SetActive(true);
			homePageManager.popupFeedback.ShowPopup(3, "You're too Friendly!", "You cannot add yourself :)", "OK", DeactiveFeedbackPopup);
		}else
			PersistentSingleton<JsonManager>.Instance.RequestFriend(AddFriendCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, item.Model.Id, 1);
	}

	public void AddFriendCallback (bool success, JObject json)
	{
		if (success){
			homePageManager.popupFeedback.gameObject.SetActive(true);
			homePageManager.popupFeedback.ShowPopup(3, "Request Sent!", "Your friend request has been sent!", "OK",  DeactiveFeedbackPopup);
		} else {
			// Code 5 means the request was already sent; code 6 means the other player already
			// asked, so their id is kept for AcceptFriendRequest; other failure codes show no
			// popup.
			int errCode = json["message"]["error_code"].AsInt;
			if (errCode == 5){
				homePageManager.popupFeedback.gameObject.SetActive(true);
				homePageManager.popupFeedback.ShowPopup(3, "You're too Friendly!", "Friend request was sent already.", "OK", DeactiveFeedbackPopup);
			} else if (errCode == 6){
				friendRequestedId	= json["data"]["customer_id"].AsInt;
				homePageManager.popupFeedback.gameObject.SetActive(true);
				homePageManager.popupFeedback.ShowPopup(3, "You're too Friendly!", string.Format("{0} has already attempted to add you as a friend! Accept their friend request?",json["data"]["nickname"].Value), "Yes", "No", AcceptFriendRequest, DeactiveFeedbackPopup);
			}	
		}
		// Runs after success and failure alike, reloading the customer through homePageManager's
		// callback.
		PersistentSingleton<JsonManager>.Instance.GetCustomer(	homePageManager.GetCustomerDataCallback, 
																PersistentSingleton<GlobalManager>.Instance.Customer.Id);
	}

	public void AcceptFriendRequest ()
	{
		PersistentSingleton<JsonManager>.Instance.RequestFriend(AcceptFriendRequestCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, friendRequestedId, 2);
	}

	public void AcceptFriendRequestCallback (bool success, JObject json)
	{
		// Removes only the first pending request whose FriendId matches the response's friend_id,
		// re-sorts notifications and closes the popup; with no match, the popup stays open.
		for(int i =0; i< PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest.Count; i++){
			if (json["data"]["friend_id"].AsInt == PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest[i].FriendId){
				PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest.RemoveAt(i);
				PersistentSingleton<GlobalManager>.Instance.Customer.SortNotification();
				DeactiveFeedbackPopup();
				break;
			}
		}	
	}

	/// <summary>
	/// Hides the popup held by homePageManager, not the popupFeedback field of this component.
	/// </summary>
	public void DeactiveFeedbackPopup(){
		homePageManager.popupFeedback.gameObject.SetActive(false);
	}
	#endregion

}
