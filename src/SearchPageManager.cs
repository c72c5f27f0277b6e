/*
 * Runs the outlet search filters for three categories, districts, cuisines and styles, whose
 * choices live as IsChosen flags on GlobalManager's item lists. A done button rebuilds one
 * category's id list from those flags and asks JsonManager to filter outlets by that category,
 * with NomPageManager receiving the result; an empty choice shows a popup instead. ShowPanel swaps
 * which category panel is visible and records it, and ResetFilter uses that record to clear the
 * matching category's ticks, flags and summary text.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchPageManager : MonoBehaviour {

	public NomPageManager nomPageManager;
	public CanvasManager canvasManager;

	public RectTransform panelAdvanceSearch;
	public RectTransform panelDistrict;
	public RectTransform panelCuisine;
	public RectTransform panelStyle;

	public Transform listLocation;
	public Transform listCuisine;
	public Transform listOccassion;

	public UnityEngine.UI.Text txtLocation;
	public UnityEngine.UI.Text txtCuisine;
	public UnityEngine.UI.Text txtOccassion;

	/// <summary>
	/// Ids of the chosen items per category, rebuilt by DoneBtnClick and sent together by
	/// BtnFilterClick.
	/// </summary>
	public List<int> locations;
	public List<int> cuisines;
	public List<int> styles;

	/// <summary>
	/// Set by ShowPanel and read by ResetFilter; before any ShowPanel call it is null and
	/// ResetFilter clears nothing.
	/// </summary>
	private RectTransform currentPanel;

	void Start () {
		locations = new List<int>();
		cuisines = new List<int>();
		styles = new List<int>();
	}

	public void DoneBtnClick(int type)
	{	
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

		// The type comes from the button: 0 districts, 1 cuisines, 2 styles; the same number goes
		// on as the category of FilterOutletByOneCategory, and any other value does nothing.
		switch(type)
		{
		case 0: // update location by Id
			// Clearing first makes the list match the flags exactly, so districts with ids 3 and 7
			// chosen give [3, 7].
			locations.Clear();
			for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Districts.Count; i++)
			{
				if(PersistentSingleton<GlobalManager>.Instance.Districts[i].IsChosen)
				{
					locations.Add (PersistentSingleton<GlobalManager>.Instance.Districts[i].Id);
				}
			}
			
			if(locations.Count == 0)
			{
				NoticeNoFilter();
			}
			else
			{
				canvasManager.ShowLoadingAnimation();
				// The first-download flag, downloaded index 0 and HasFilterBefore are set before
				// the request is made, so they are in place when GetOutletsCallback runs.
				nomPageManager.IsFirstTimeDownload = true;
				PersistentSingleton<GlobalManager>.Instance.DownloadedDiscountIndex = 0;
				PersistentSingleton<GlobalManager>.Instance.HasFilterBefore = true;
				PersistentSingleton<JsonManager>.Instance.FilterOutletByOneCategory(nomPageManager.GetOutletsCallback, locations, 0);
			}
			break;
		case 1: // update cuisine by Id
			cuisines.Clear();
			for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Cuisines.Count; i++)
			{
				if(PersistentSingleton<GlobalManager>.Instance.Cuisines[i].IsChosen)
				{
					cuisines.Add (PersistentSingleton<GlobalManager>.Instance.Cuisines[i].Id);
				}
			}
			
			if(cuisines.Count == 0)
			{
				NoticeNoFilter();
			}
			else
			{
				canvasManager.ShowLoadingAnimation();
				nomPageManager.IsFirstTimeDownload = true;
				PersistentSingleton<GlobalManager>.Instance.DownloadedDiscountIndex = 0;
				PersistentSingleton<GlobalManager>.Instance.HasFilterBefore = true;
				PersistentSingleton<JsonManager>.Instance.FilterOutletByOneCategory(nomPageManager.GetOutletsCallback, cuisines, 1);
			}
			break;
		case 2: // update occasion by Id
			
			styles.Clear();
			for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Styles.Count; i++)
			{
				if(PersistentSingleton<GlobalManager>.Instance.Styles[i].IsChosen)
				{
					styles.Add (PersistentSingleton<GlobalManager>.Instance.Styles[i].Id);
				}
			}
			
			if(styles.Count == 0)
			{
				NoticeNoFilter();
			}
			else
			{
				canvasManager.ShowLoadingAnimation();
				nomPageManager.IsFirstTimeDownload = true;
				PersistentSingleton<GlobalManager>.Instance.DownloadedDiscountIndex = 0;
				PersistentSingleton<GlobalManager>.Instance.HasFilterBefore = true;
				PersistentSingleton<JsonManager>.Instance.FilterOutletByOneCategory(nomPageManager.GetOutletsCallback, styles, 2);
			}
			break;
		default:
			break;
		}
	}

	private void NoticeNoFilter()
	{
		// The popup is activated before ShowPopup fills it, and DeactiveFeedbackPopup is passed
		// along with the OK label as its callback.
		nomPageManager.popupFeedback.gameObject.SetActive(true);
		nomPageManager.popupFeedback.ShowPopup(0, "Beep Boop!", "Please select at least one filter!", "OK",nomPageManager.DeactiveFeedbackPopup);
	}
	
	public void ShowPanel(RectTransform showPanel)
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

		// All four panels are hidden first so only one ends up visible; a null argument falls back
		// to the district panel.
		panelAdvanceSearch.gameObject.SetActive (false);
		panelDistrict.gameObject.SetActive (false);
		panelCuisine.gameObject.SetActive (false);
		panelStyle.gameObject.SetActive (false);
		
		if (showPanel != null) {
			showPanel.gameObject.SetActive (true);
			currentPanel = showPanel;
		} else {
			panelDistrict.gameObject.SetActive (true);
			currentPanel = panelDistrict;
		}

		// panelAdvanceSearch is moved last among its siblings so it draws above them whenever it
		// is active.
		panelAdvanceSearch.SetAsLastSibling ();
	}

	public void ResetFilter()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		if (currentPanel == panelDistrict) {
			ClearDistrict();
		}
		else if (currentPanel == panelCuisine) {
			ClearCuisine();
		}
		else if (currentPanel == panelStyle) {
			ClearStyle();
		}
	}

	// uncheck all the items, set default filter model's data
	public void ClearDistrict()
	{
		// The ticks on the shown rows and the IsChosen flags on the models are cleared separately,
		// so both the view and the data read by DoneBtnClick are reset.
		for (int i = 0; i < listLocation.transform.childCount; i++) {
			ObjLocation objLocation = listLocation.transform.GetChild(i).GetComponent<ObjLocation>();
			if(objLocation.imgTick.gameObject.activeInHierarchy)
				objLocation.imgTick.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Districts.Count; i++)
		{
			PersistentSingleton<GlobalManager>.Instance.Districts[i].IsChosen = false;
		}

		txtLocation.text = string.Empty;
	}
	
	public void ClearCuisine()
	{
		for (int i = 0; i < listCuisine.transform.childCount; i++) {
			ObjLocation objLocation = listCuisine.transform.GetChild(i).GetComponent<ObjLocation>();
			if(objLocation.imgTick.gameObject.activeInHierarchy)
				objLocation.imgTick.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Cuisines.Count; i++)
		{
			PersistentSingleton<GlobalManager>.Instance.Cuisines[i].IsChosen = false;
		}

		txtCuisine.text = string.Empty;
	}
	
	public void ClearStyle()
	{
		for (int i = 0; i < listOccassion.transform.childCount; i++) {
			ObjLocation objLocation = listOccassion.transform.GetChild(i).GetComponent<ObjLocation>();
			if(objLocation.imgTick.gameObject.activeInHierarchy)
				objLocation.imgTick.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Styles.Count; i++)
		{
			PersistentSingleton<GlobalManager>.Instance.Styles[i].IsChosen = false;
		}

		txtOccassion.text = string.Empty;
	}
	
	public void BtnFilterClick()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		// Sends all three id lists as DoneBtnClick last built them; a list it never built is still
		// empty from Start.
		PersistentSingleton<JsonManager>.Instance.FilterOutlet (nomPageManager.GetDiscountCallBack, locations, cuisines, styles);
	}

	// nom page, click on 1 of 3 label to switch btw restaurant/deal/feeds
	// filter
	public void SwitchTab()
	{
		// user has not choose any filter item or just switch tab, don't filter anything
		if(locations.Count == 0 && cuisines.Count == 0 && styles.Count == 0)
		{
			return;
		}

		if(locations.Count > 0)
		{
		}
	}

	/// <summary>
	/// Hides each row whose Id is not in ids; this method does not show any row again.
	/// </summary>
	public void ShowFilterByIds(Transform listFilter, List<int> ids)
	{
		for (int i = 0; i < listFilter.transform.childCount; i++) {
			ObjLocation objLocation = listFilter.transform.GetChild(i).GetComponent<ObjLocation>();
			if(!IsFilterBeChosen(objLocation.Id, ids))
			{
				objLocation.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Linear search through ids, so the cost per row grows with the number of chosen ids.
	/// </summary>
	public bool IsFilterBeChosen(int id, List<int> ids)
	{
		for (int i = 0; i < ids.Count; i++) {
			if(id == ids[i])
				return true;
		}
		return false;
	}
}
