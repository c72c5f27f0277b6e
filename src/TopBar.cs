/*
 * Runs the top bar's two panels. The weekly ranking panel pops in and out through UIUtility. The
 * real prize button shows the loading animation and asks JsonManager for prize ad data. The
 * callback reads the rpa_image URL, and a coroutine loads that image from the BestHTTP cache or
 * the network. A Y-axis flip then swaps the ranking panel for the prize panel, and
 * HidePanelRealPrizeAds flips back and destroys the texture. Every exit path shown hides the
 * loading animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using BestHTTP;
using BestHTTP.Caching;
using SimpleJSON;

public class TopBar : MonoBehaviour 
{
	public RectTransform panelTopRanking;
	public RectTransform panelTopRealPrize;
	public Image panelTopRealPrizeImage;
	
	//=== WeeklyRanking ==============================================================================
	public void BtnWeeklyRankingClick()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		// The ranking panel opens with PopOut and closes with PopIn, each over 0.2 seconds.
		PersistentSingleton<UIUtility>.Instance.PopOut(panelTopRanking, 0.2f);
	}
	
	public void BtnWeeklyRankingClose()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");		
		PersistentSingleton<UIUtility>.Instance.PopIn(panelTopRanking, 0.2f);	
	}
	//================================================================================================
	
	//=== Real Prize ==============================================================================
	public void BtnRealPrizeClick()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
		// The reply arrives in GetRealPrizeAdsClickCallback, which must end the loading animation
		// shown above.
		PersistentSingleton<JsonManager>.Instance.GetRealPrizeAds(GetRealPrizeAdsClickCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, 0, -1);
	}	
	/// <summary>
	/// Failure, null data or a non-absolute rpa_image all hide the loading animation here;
	/// otherwise hiding it is left to the image coroutine.
	/// </summary>
	public void GetRealPrizeAdsClickCallback(bool success, JObject json)
	{
		if (success)
		{
			// check data null or not
			if (json.Value == null || json.Value.ToString().Equals("null"))
			{
				PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
				return;
			}
			
			// load image
			string url = json["rpa_image"].Value;
			
			System.Uri uri = null;
			// Only an absolute URI starts a download; relative or malformed values only hide the
			// loading animation, as a failed request does.
			if (System.Uri.TryCreate(url, System.UriKind.Absolute, out uri) && uri != null)
			{
				StartCoroutine(GetPanelPrizeAdsImage(uri));
				return;
			}
		}
		PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
	}
	
	/// <summary>
	/// A stored full response is used if the cache has one, else the image is downloaded; either
	/// way the sprite spans the whole texture with pivot Vector2.zero, e.g. a 512x256 texture gives
	/// a 512x256 sprite.
	/// </summary>
	public IEnumerator GetPanelPrizeAdsImage(System.Uri uri)
	{
		Sprite sprite = null;
		HTTPRequest request = new HTTPRequest(uri);
		
		// Already cached?
		HTTPResponse response = HTTPCacheService.GetFullResponse(request);
		if (response != null)
		{
			sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, response.DataAsTexture2D.width, response.DataAsTexture2D.height), Vector2.zero);			
			GetPanelPrizeAdsImageHelper(sprite);
		
			// Only the cached response is disposed here; the request is disposed after both
			// branches.
			response.Dispose();
			response = null;
		}
		else
		{
			request.Send ();
			// Yielding on the request waits until it stops processing; only Finished produces a
			// sprite, and any other end hides the loading animation.
			yield return StartCoroutine (request);
			if (request.State == HTTPRequestStates.Finished)
			{
				sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), Vector2.zero);			
				GetPanelPrizeAdsImageHelper(sprite);
			}
			else
			{
				PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
			}
		}
		
		// Runs after either branch, so the request is released whether the image came from cache
		// or network.
		request.Dispose();
		request = null;
	}
	/// <summary>
	/// Hides the loading animation and shows the prize panel edge-on. A 0.6 second sequence then
	/// turns the ranking panel edge-on, raises the prize panel, turns it face-on and finally
	/// deactivates the ranking panel.
	/// </summary>
	private void GetPanelPrizeAdsImageHelper(Sprite sprite)
	{
		PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
		panelTopRealPrize.gameObject.SetActive(true);
		panelTopRealPrizeImage.sprite = sprite;
		
		// At 90 degrees around Y the panel shows no face until its half of the flip.
		panelTopRealPrize.eulerAngles = new Vector3(0, 90, 0);
		Sequence sequenceShowPanelRealPrizeAds = DOTween.Sequence();
		sequenceShowPanelRealPrizeAds.Append(panelTopRanking.DORotate(new Vector3(0, 90, 0), 0.3f));
		sequenceShowPanelRealPrizeAds.AppendCallback(() => {
			// Raising it only once the ranking panel is edge-on hides the change in draw order.
			panelTopRealPrize.SetAsLastSibling();
		});
		sequenceShowPanelRealPrizeAds.Append(panelTopRealPrize.DORotate(new Vector3(0, 0, 0), 0.3f));
		sequenceShowPanelRealPrizeAds.AppendCallback(() => {
			panelTopRanking.gameObject.SetActive(false);
		});
	}
	
	/// <summary>
	/// Mirrors the show flip. The prize panel turns edge-on, the ranking panel is raised and turned
	/// face-on, then HidePanelRealPrizeHelper deactivates the prize panel.
	/// </summary>
	public void HidePanelRealPrizeAds()
	{	
		panelTopRanking.gameObject.SetActive(true);
		
		panelTopRanking.eulerAngles = new Vector3(0, 90, 0);
		Sequence sequenceHidePanelRealPrizeAds = DOTween.Sequence();
		sequenceHidePanelRealPrizeAds.Append(panelTopRealPrize.DORotate(new Vector3(0, 90, 0), 0.3f));
		sequenceHidePanelRealPrizeAds.AppendCallback(() => {
			panelTopRanking.SetAsLastSibling();
		});
		sequenceHidePanelRealPrizeAds.Append(panelTopRanking.DORotate(new Vector3(0, 0, 0), 0.3f));
		sequenceHidePanelRealPrizeAds.AppendCallback(HidePanelRealPrizeHelper);
	}
	private void HidePanelRealPrizeHelper()
	{
		panelTopRealPrize.gameObject.SetActive(false);
		if (panelTopRealPrizeImage.sprite != null)
		{
			// Frees the texture behind the shown sprite; the sprite reference itself stays on the
			// image.
			Destroy(panelTopRealPrizeImage.sprite.texture);
		}
	}
}
