/*
 * GetOutletsV2 stores the caller's callback, empties the list when starting from page zero, then
 * asks JsonManager for that page at the device's last latitude and longitude. The reply reaches
 * GetOutletsCallback, which parses each outlet with ParseOutlet, hands them to
 * GlobalManager.SaveAllOutlets and records is_last_page before running the stored callback.
 * NomPageManager also uses ParseOutlet for filter replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Loads the outlets a page at a time (page GlobalManager.OutletPageIndex) into GlobalManager.Outlets, nearest to
/// the device first, and says when the last page has come.
/// </summary>
public class OutletLoader : PersistentSingleton<OutletLoader>
{
	public delegate void OutletsLoaded();

	/// <summary>
	/// Only one callback is held; each call replaces it.
	/// </summary>
	private OutletsLoaded onLoaded;

	public void GetOutletsV2(OutletsLoaded callback)
	{
		onLoaded = callback;
		GlobalManager manager = PersistentSingleton<GlobalManager>.Instance;
		// Page zero starts over, so the list and the last-page flag are cleared before the
		// request.
		if (manager.OutletPageIndex == 0)
		{
			manager.Outlets.Clear();
			manager.HasRequestedAllOulets = false;
		}
		PersistentSingleton<JsonManager>.Instance.GetOutletsV2(GetOutletsCallback, manager.Customer.Id, manager.OutletPageIndex,
			Input.location.lastData.latitude, Input.location.lastData.longitude);
	}

	private void GetOutletsCallback(bool success, JObject json)
	{
		if (success)
		{
			JArray outlets = json["outlets"].AsArray;
			List<DiscountModel> models = new List<DiscountModel>();
			for (int i = 0; i < outlets.Count; i++)
			{
				models.Add(ParseOutlet(outlets[i]));
			}
			PersistentSingleton<GlobalManager>.Instance.SaveAllOutlets(models);
			PersistentSingleton<GlobalManager>.Instance.HasRequestedAllOulets = json["is_last_page"].AsBool;
		}
		// This runs after a failed request too, so a caller's loading animation still hides.
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>
	/// One outlet of the reply, with its best discount when it has one.
	/// </summary>
	public static DiscountModel ParseOutlet(JObject json)
	{
		GoogleMapLocation location = new GoogleMapLocation();
		location.latitude = json["latitude"].AsFloat;
		location.longitude = json["longitude"].AsFloat;
		float distance = (float)PersistentSingleton<UIUtility>.Instance.CountDistanceFromUserLocation(location.latitude, location.longitude);
		// An outlet with discount_id 0 gets no discount and a zero remaining time, and to_date and
		// to_time are not parsed.
		bool hasDiscount = json["discount_id"].AsInt > 0;
		TimeSpan remain = hasDiscount ? PersistentSingleton<UIUtility>.Instance.CountingEndTime(json["to_date"], json["to_time"]) : TimeSpan.Zero;
		DiscountModel model = new DiscountModel();
		model.SetData(json["outlet_id"].AsInt, json["discount_id"].AsInt, json["outlet_name"], json["type"], json["image1"], (Sprite)null,
			json["description"], json["credits"].AsInt, distance, remain, json["status"].AsInt, json["is_feature"].AsBool, location, hasDiscount);
		return model;
	}
}
