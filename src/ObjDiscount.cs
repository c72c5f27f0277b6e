/*
 * Fills one outlet card from a DiscountModel or from loose values: long names and descriptions are
 * cut and get "...", the credit, distance and time icons switch between on and off sprites, and
 * featured and status-0 outlets get their own background, ribbon, badge and text colours. The
 * DiscountModel path runs the coroutine overload, which sets all text at once and then loads the
 * avatar texture as passed in, from the BestHTTP cache, or by downloading it. SetToDefault empties
 * the card and releases the avatar texture, and OnDisable and OnDestroy call it so a card does not
 * keep old content.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObjDiscount : MonoBehaviour
{
	public int OutletId { get; set; }
	/// <summary>
	/// True when the last SetValue call got status 0.
	/// </summary>
	public bool IsClosed { get; set; }

	public GameObject outletPanel;

	public Text txtName;
	public Text txtType;
	public Image imgAvatar;
	public RawImage imgAvatarRaw;
	public Text txtCredits;
	public Image imgCredits;
	public Text txtDistance;
	public Image imgDistance;
	public Text txtTime;
	public Image imgTime;
	public Text txtDescription;
	public Image imgBackground;
	public Image imgRibbon;
	public Image imgDiscount;
	public Image imgNewAvatar;
	public Image imgOpen;

	public Sprite sprNormal;
	public Sprite sprNormalShort;
	public Sprite sprFeature;
	public Sprite[] sprStatus;
	public Sprite sprCreditsOn;
	public Sprite sprCreditsOff;
	public Sprite sprDistanceOn;
	public Sprite sprDistanceOff;
	public Sprite sprTimeOn;
	public Sprite sprTimeOff;

	public RectTransform rect;
	
	#region Private members
	private int minutes;
	#endregion

	public Color outletColor;
	public Color discountNameColor;
	public Color discountTypeColor;

	public void Update ()
	{
	}

	public void SetValue (DiscountModel model)
	{
		// The coroutine runs up to its first yield inside this StartCoroutine call, so the card's
		// text and icons are set before it returns and only the avatar arrives later.
		StartCoroutine (SetValue (
			model.OutletId,
			model.OutletName,
			model.Type,
			model.AvatarUrl,
			model.AvatarRaw,
			model.Credit,
			model.Distance,
			model.RemainTime,
			model.Description,
			model.IsFeature,
			model.Status,
			model.HasDiscount
		));
	}

	public void SetValue(int _id, string _name, string _type, Sprite _avatar, float _credits, float _distance, TimeSpan _time, string _description, bool _isFeature, int _status, bool _hasDiscount)
	{
		int nameLength = 0;
		// The name limit shrinks as the type text grows: a type of 8 characters gives 20 + (12 -
		// 8) = 24 characters of name before the cut.
		if(_type.Length < 15)
		{
			nameLength = 20 + (12 - _type.Length);	
		}

		OutletId = _id;
		// A cut name gets "..." appended, so the shown text can run three characters past the
		// limit.
		if(_name.Length > nameLength)
		{
			_name = PersistentSingleton<UIUtility>.Instance.SubString(_name, nameLength, false) + "...";
		}

		txtName.text = _name;

		if(txtType != null)
		{
			txtType.text = _type;
		}

		imgAvatar.sprite = _avatar;

		// With no discount the icons use their off sprites and the credit and time texts are
		// cleared; this overload writes empty strings, the coroutine overload writes "-".
		imgDiscount.gameObject.SetActive(_hasDiscount);
		if(_hasDiscount)
		{
			imgCredits.sprite = sprCreditsOn;
			imgDistance.sprite = sprDistanceOn;
			imgTime.sprite = sprTimeOn;

			txtCredits.text = _credits.ToString();
			txtTime.text = PersistentSingleton<UIUtility>.Instance.ConvertTimeInTicks(_time);
		}
		else
		{
			imgCredits.sprite = sprCreditsOff;
			imgDistance.sprite = sprDistanceOff;
			imgTime.sprite = sprTimeOff;

			txtCredits.text = string.Empty;
			txtTime.text = string.Empty;
		}
		// Distance always shows two decimals, so 1.5 becomes "1.50 km".
		txtDistance.text = _distance.ToString("0.00") + " km";

		// Descriptions over 55 characters are cut to 55 and get "...".
		if(_description.Length > 55)
		{
			_description = PersistentSingleton<UIUtility>.Instance.SubString(_description, 55, true) + "...";
		}
		txtDescription.text = _description;

		imgBackground.sprite = _isFeature ? sprFeature : sprNormal;

		imgRibbon.gameObject.SetActive(_isFeature);

		imgNewAvatar.gameObject.SetActive(_isFeature);

		// Only status 0 shows imgOpen, and it then always uses sprStatus[0].
		if(_status == 0)
		{
			imgOpen.gameObject.SetActive(true);
			imgOpen.sprite = sprStatus[_status];
		}
		else
		{
			imgOpen.gameObject.SetActive(false);
		}

		// Status 0 forces the off icons even when a discount was set above, so this block has to
		// stay after the discount block.
		if(_status == 0)
		{
			imgCredits.sprite = sprCreditsOff;
			imgDistance.sprite = sprDistanceOff;
			imgTime.sprite = sprTimeOff;
			
			txtName.color = outletColor;
			txtType.color = outletColor;
		}
		else
		{
			txtName.color = discountNameColor;
			txtType.color = discountTypeColor;
		}
		
		IsClosed = _status == 0;
	}

	public IEnumerator SetValue(int _id, string _name, string _type, string _avatarUrl, Texture2D _avatar, float _credits, float _distance, TimeSpan _time, string _description, bool _isFeature, int _status, bool _hasDiscount)
	{
		int nameLength = 0;
		if(_type.Length < 15)
		{
			nameLength = 20 + (12 - _type.Length);	
		}

		OutletId = _id;
		if(_name.Length > nameLength)
		{
			_name = PersistentSingleton<UIUtility>.Instance.SubString(_name, nameLength, false) + "...";
		}

		txtName.text = _name;

		if(txtType != null)
		{
			txtType.text = _type;
		}

		imgDiscount.gameObject.SetActive(_hasDiscount);
		if(_hasDiscount)
		{
			imgCredits.sprite = sprCreditsOn;
			imgDistance.sprite = sprDistanceOn;
			imgTime.sprite = sprTimeOn;

			txtCredits.text = _credits.ToString();
			txtTime.text = PersistentSingleton<UIUtility>.Instance.ConvertTimeInTicks(_time);
		}
		else
		{
			imgCredits.sprite = sprCreditsOff;
			imgDistance.sprite = sprDistanceOff;
			imgTime.sprite = sprTimeOff;

			txtCredits.text = "-";
			txtTime.text = "-";
		}
		txtDistance.text = _distance.ToString("0.00") + " km";

		if(_description.Length > 55)
		{
			_description = PersistentSingleton<UIUtility>.Instance.SubString(_description, 55, true) + "...";
		}
		txtDescription.text = _description;

		imgBackground.sprite = _isFeature ? sprFeature : sprNormal;

		imgRibbon.gameObject.SetActive(_isFeature);

		if(_status == 0)
		{
			imgOpen.gameObject.SetActive(true);
			imgOpen.sprite = sprStatus[_status];
		}
		else
		{
			imgOpen.gameObject.SetActive(false);
		}
		
		if(_status == 0)
		{
			imgCredits.sprite = sprCreditsOff;
			imgDistance.sprite = sprDistanceOff;
			imgTime.sprite = sprTimeOff;
			
			txtName.color = outletColor;
			txtType.color = outletColor;
		}
		else
		{
			txtName.color = discountNameColor;
			txtType.color = discountTypeColor;
		}
		
		IsClosed = _status == 0;

		if(_avatar == null)
		{
			Uri uri = null;
			// A missing or non-absolute URL ends the coroutine and leaves whatever texture the
			// card already had.
			if (!Uri.TryCreate (_avatarUrl, UriKind.Absolute, out uri) || null == uri) {
				yield break;
			}
			
			var request = new BestHTTP.HTTPRequest (uri);
			// A full cached response is used at once, without a network request.
			var cachedResponse = BestHTTP.Caching.HTTPCacheService.GetFullResponse (request);
			if (null != cachedResponse)
			{
				// The old texture is destroyed before the new one is assigned, so each reload of a
				// card frees the previous avatar.
				Destroy(imgAvatarRaw.texture);
				imgAvatarRaw.texture = cachedResponse.DataAsTexture2D;

				cachedResponse.Dispose();
				cachedResponse = null;
			}
			else
			{
				request.Send();
				// Execution waits here until the request ends; the texture is replaced only when
				// it finished, otherwise the old avatar stays.
				yield return StartCoroutine (request);
				if (BestHTTP.HTTPRequestStates.Finished == request.State)
				{
					Destroy(imgAvatarRaw.texture);
					imgAvatarRaw.texture = request.Response.DataAsTexture2D;
				}
				request.Dispose();
				request = null;
			}
		}
		else
		{
			imgAvatarRaw.texture = _avatar;
		}
	}
	
	#region Private methods
	private void OnDisable()
	{
		// The card is reset only when it is disabled while its panel is still active; hiding the
		// whole panel keeps the card's content.
		if(outletPanel.gameObject.activeInHierarchy)
			SetToDefault();
	}

	private void OnDestroy()
	{
		SetToDefault();
	}

	public void SetToDefault()
	{
		Destroy(imgAvatarRaw.texture);
		imgAvatarRaw.texture = null;

		txtName.text = string.Empty;
		txtType.text = string.Empty;
		txtCredits.text = string.Empty;
		txtDistance.text = string.Empty;
		txtTime.text = string.Empty;
		txtDescription.text = string.Empty;

		imgBackground.sprite = sprNormal;

		imgOpen.gameObject.SetActive(false);
		imgRibbon.gameObject.SetActive(false);
		imgDiscount.gameObject.SetActive(false);
	}
	#endregion
}
