using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shared UI helpers: the pop-out and pop-in of panels, time and distance texts, text cutting, sorting of outlets
/// and images loaded from a URL.
/// </summary>
public class UIUtility : PersistentSingleton<UIUtility>
{
	private const double EARTH_RADIUS_KM = 6371d;

	#region Panels
	/// <summary>
	/// Shows the panel: it grows from nothing to full size in the given time.
	/// </summary>
	public void PopOut(RectTransform panel, float time)
	{
		panel.gameObject.SetActive(true);
		panel.DOKill();
		panel.localScale = Vector3.zero;
		panel.DOScale(1f, time).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Shows the panel over a darkened background.
	/// </summary>
	public void PopOut(RectTransform panel, float time, RectTransform darken)
	{
		darken.gameObject.SetActive(true);
		PopOut(panel, time);
	}

	public void PopOutTranspanrent(RectTransform panel, float time, GameObject transparent)
	{
		if (transparent != null)
		{
			transparent.SetActive(true);
		}
		PopOut(panel, time);
	}

	/// <summary>
	/// Hides the panel: it shrinks to nothing in the given time, then is deactivated.
	/// </summary>
	public void PopIn(RectTransform panel, float time)
	{
		panel.DOKill();
		panel.DOScale(0f, time).SetEase(Ease.InBack).OnComplete(() => panel.gameObject.SetActive(false));
	}

	public void PopIn(RectTransform panel, float time, RectTransform darken)
	{
		PopIn(panel, time);
		darken.gameObject.SetActive(false);
	}

	public IEnumerator WaitForDeactiveObject(GameObject obj, float time)
	{
		yield return new WaitForSeconds(time);
		obj.SetActive(false);
	}

	public IEnumerator SetImageFromUrl(string url, RawImage image)
	{
		if (string.IsNullOrEmpty(url) || url.Equals("null"))
		{
			yield break;
		}
		BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
		request.Send();
		yield return StartCoroutine(request);
		if (request.State == BestHTTP.HTTPRequestStates.Finished && image != null)
		{
			image.texture = request.Response.DataAsTexture2D;
		}
		request.Dispose();
	}
	#endregion

	#region Time
	/// <summary>
	/// With isEndTime, the time left until the given moment; otherwise the time passed since it.
	/// </summary>
	public TimeSpan CountingEndTime(string dateTime, bool isEndTime)
	{
		DateTime moment = DateTime.Parse(dateTime, CultureInfo.InvariantCulture);
		return isEndTime ? moment - DateTime.Now : DateTime.Now - moment;
	}

	/// <summary>
	/// The time left until the given date at the given time of day.
	/// </summary>
	public TimeSpan CountingEndTime(string date, string time)
	{
		return CountingEndTime(date + " " + time, true);
	}

	/// <summary>
	/// The largest two units of the span, for example "2d 5h", "3h 20m" or "45m".
	/// </summary>
	public string ConvertTimeInTicks(TimeSpan time)
	{
		if (time.TotalDays >= 1)
		{
			return string.Format("{0}d {1}h", time.Days, time.Hours);
		}
		if (time.TotalHours >= 1)
		{
			return string.Format("{0}h {1}m", time.Hours, time.Minutes);
		}
		return string.Format("{0}m", Math.Max(0, time.Minutes));
	}

	/// <summary>
	/// Minutes as hours and minutes, for example 75 gives "01:15".
	/// </summary>
	public string ConvertTimeInMinutes(int minutes)
	{
		return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
	}

	/// <summary>
	/// Seconds as minutes and seconds, for example 125.4 gives "02:05".
	/// </summary>
	public string ConverTimeInSecond(float seconds)
	{
		int total = Mathf.Max(0, (int)seconds);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}
	#endregion

	#region Text and places
	/// <summary>
	/// The first length characters; byWord cuts at the last space inside them so no word is split.
	/// </summary>
	public string SubString(string text, int length, bool byWord)
	{
		if (text.Length <= length)
		{
			return text;
		}
		string cut = text.Substring(0, length);
		int space = cut.LastIndexOf(' ');
		return byWord && space > 0 ? cut.Substring(0, space) : cut;
	}

	/// <summary>
	/// The great-circle distance in kilometres from the device's last location.
	/// </summary>
	public double CountDistanceFromUserLocation(float lat, float lng)
	{
		double lat1 = Input.location.lastData.latitude * Mathf.Deg2Rad;
		double lat2 = lat * Mathf.Deg2Rad;
		double dLat = lat2 - lat1;
		double dLng = (lng - Input.location.lastData.longitude) * Mathf.Deg2Rad;
		double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
		return EARTH_RADIUS_KM * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
	}

	/// <summary>
	/// The outlets nearest first.
	/// </summary>
	public List<DiscountModel> SortDiscounts(List<DiscountModel> discounts)
	{
		List<DiscountModel> sorted = new List<DiscountModel>(discounts);
		sorted.Sort((a, b) => a.Distance.CompareTo(b.Distance));
		return sorted;
	}
	#endregion
}
