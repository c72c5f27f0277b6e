using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The nom page: the outlets nearest first, a page at a time through OutletLoader into
/// GlobalManager.Outlets and shown by RestaurantPanel; the search page's filter lists and the
/// filtered outlets; a tapped outlet opens the restaurant page. Opened for one outlet
/// (PreviousPage2 "HomePage"), it goes straight to that outlet's page and lists the outlets on the
/// way back.
/// </summary>
public class NomPageManager : MonoBehaviour
{
	public CanvasManager canvasManager;
	public ResPageManager resPageManager;
	public SearchPageManager searchPageManager;
	public RestaurantPanel restaurantPanel;
	public StylePanel stylePanel;
	public ObjLocation objLocation;
	public PopupFeedback popupFeedback;
	public GameObject objRedeeming;

	/// <summary>
	/// Set when an outlet is tapped, so a second tap does not open it twice; cleared on the way back.
	/// </summary>
	public bool isRestaurantClicked;

	/// <summary>
	/// Cleared for a second after coming back from the restaurant page, so the same back press does
	/// not also leave the nom page.
	/// </summary>
	public bool canBack;

	/// <summary>
	/// Set before a filter request: its outlets replace the list instead of being added to it.
	/// </summary>
	public bool IsFirstTimeDownload { get; set; }

	void Start()
	{
		canBack = true;
		PersistentSingleton<JsonManager>.Instance.GetDistricts(GetDistrictsCallback);
		PersistentSingleton<JsonManager>.Instance.GetCuisines(GetCuisinesCallback);
		PersistentSingleton<JsonManager>.Instance.GetServiceStyles(GetStylesCallback);
		if (PersistentSingleton<GlobalManager>.Instance.PreviousPage2.Equals("HomePage"))
		{
			canvasManager.SwitchToResPage();
		}
		else
		{
			CheckInternetConnection();
		}
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			BtnBackClick();
		}
	}

	public void BtnBackClick()
	{
		if (!canBack)
		{
			return;
		}
		canBack = false;
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		PersistentSingleton<GlobalManager>.Instance.LoadLevel("HomePage");
	}

	public void CheckInternetConnection()
	{
		if (!PersistentSingleton<GlobalManager>.Instance.CheckInternetConnection())
		{
			popupFeedback.gameObject.SetActive(true);
			popupFeedback.ShowPopup(7, "Yikes!", "You are not connected to any network! Galnotor requires a connection to continue.", "Got it!",
				new PopupFeedback.FunctionOk(CheckInternetConnection));
		}
		else
		{
			popupFeedback.gameObject.SetActive(false);
			canvasManager.ShowLoadingAnimation();
			PersistentSingleton<GlobalManager>.Instance.OutletPageIndex = 0;
			PersistentSingleton<GlobalManager>.Instance.HasFilterBefore = false;
			PersistentSingleton<OutletLoader>.Instance.GetOutletsV2(GetFirstOutletsCallback);
		}
	}

	void GetFirstOutletsCallback()
	{
		canvasManager.HideLoadingAnimation();
		ShowOutlets();
	}

	/// <summary>
	/// The next page of outlets has come (RestaurantPanel asked for it at the end of the list).
	/// </summary>
	public void AddOutletsCallback()
	{
		ShowOutlets();
	}

	void ShowOutlets()
	{
		restaurantPanel.totalCount = PersistentSingleton<GlobalManager>.Instance.Outlets.Count;
		restaurantPanel.RefillCells();
	}

	/// <summary>
	/// The outlets of one filter category; a filter answers all its outlets at once, so no next page
	/// is asked for.
	/// </summary>
	public void GetOutletsCallback(bool success, JObject json)
	{
		canvasManager.HideLoadingAnimation();
		if (success)
		{
			List<DiscountModel> outlets = PersistentSingleton<GlobalManager>.Instance.Outlets;
			if (IsFirstTimeDownload)
			{
				outlets.Clear();
				IsFirstTimeDownload = false;
			}
			JArray list = json["outlets"].AsArray;
			for (int i = 0; i < list.Count; i++)
			{
				outlets.Add(OutletLoader.ParseOutlet(list[i]));
			}
			PersistentSingleton<GlobalManager>.Instance.HasRequestedAllOulets = true;
			canvasManager.DeactiveSearchPage();
			ShowOutlets();
		}
	}

	/// <summary>
	/// The outlets of the combined filter (districts, cuisines and styles together) replace the list.
	/// </summary>
	public void GetDiscountCallBack(bool success, JObject json)
	{
		IsFirstTimeDownload = true;
		GetOutletsCallback(success, json);
	}

	public void GetDistrictsCallback(bool success, JObject json)
	{
		if (success)
		{
			PersistentSingleton<GlobalManager>.Instance.SaveAllDistricts(json.AsArray);
			FillFilterList(searchPageManager.listLocation, PersistentSingleton<GlobalManager>.Instance.Districts);
		}
	}

	public void GetCuisinesCallback(bool success, JObject json)
	{
		if (success)
		{
			PersistentSingleton<GlobalManager>.Instance.SaveAllCuisines(json.AsArray);
			FillFilterList(searchPageManager.listCuisine, PersistentSingleton<GlobalManager>.Instance.Cuisines);
		}
	}

	public void GetStylesCallback(bool success, JObject json)
	{
		if (success)
		{
			PersistentSingleton<GlobalManager>.Instance.SaveAllStyles(json.AsArray);
			stylePanel.totalCount = PersistentSingleton<GlobalManager>.Instance.Styles.Count;
			stylePanel.RefillCells();
		}
	}

	void FillFilterList(Transform list, List<SearchItemModel> models)
	{
		for (int i = 0; i < models.Count; i++)
		{
			ObjLocation item = Instantiate(objLocation, list, false);
			item.name = models[i].Name;
			item.gameObject.SetActive(true);
			item.SetValue(models[i]);
		}
	}

	/// <summary>
	/// An outlet card tapped (its button's event): the restaurant page opens on that outlet.
	/// </summary>
	public void RestaurantClick(ObjDiscount outlet)
	{
		if (isRestaurantClicked)
		{
			return;
		}
		isRestaurantClicked = true;
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		PersistentSingleton<GlobalManager>.Instance.CurrentResId = outlet.OutletId;
		resPageManager.IsClosed = outlet.IsClosed;
		canvasManager.SwitchToResPage();
	}

	/// <summary>
	/// Shows the redeeming notice while the last redemption's countdown still runs.
	/// </summary>
	public void ShowIsRedeeming()
	{
		objRedeeming.SetActive(resPageManager.CheckIsRedeeming() > 0);
	}

	public void DeactiveFeedbackPopup()
	{
		popupFeedback.gameObject.SetActive(false);
	}
}
