/*
 * Controls one entry in a scrollable discount list. SetValue fills its texts and icons, Update
 * counts its minutes down, and OnBannerClick uses DOTween to animate the detail panel open or
 * shut. Opening first closes any other open sibling, then grows the banner, slides the panel in,
 * shifts sibling entries and resizes the list layout owned by ResPageManager. State shared with
 * ResPageManager (IsOtherExpanding, HasExpanded and the stored expanded height) blocks a second
 * entry from starting to open while one is opening. BtnNomClick starts a redemption, and
 * BtnMoreClick swaps between short and full descriptions, correcting dependent heights after the
 * frame renders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResPageDiscountObj : MonoBehaviour
{
	[Header("Main Object")]
	public RectTransform objDiscount;
	public RectTransform objDiscountMask;
	public RectTransform objBanner;
	public RectTransform objBannerMid;

	[Header("Background")]
	public Image imgNameBg;

	[Header("Name Button")]
	public Image btnNom;

	[Header("Info Group")]
	public CanvasGroup groupInfo;
	public RawImage imgAvatar;
	public Text txtCredits;
	public Text txtLocation;
	public Text txtTime;
	public Text txtExpGain;

	[Header("Name Text")]
	public TextMeshProUGUI txtName;

	[Header("Type Text")]
	public TextMeshProUGUI txtType;

	[Header("Description Text")]
	public Text txtDescription;
	public Image btnMore;
	public Image imgTime;
	public Image imgCredits;
	public Sprite sprTimeOn;
	public Sprite sprTimeOff;
	public Sprite sprCreditsOn;
	public Sprite sprCreditsOff;

	/// <summary>
	/// Seconds left in the current minute, reset to 60 each time a minute is taken off.
	/// </summary>
	private float countingTime;
	
	/// <summary>
	/// Minutes still shown in txtTime; at 0, Update does nothing.
	/// </summary>
	private int minutes;

	public bool IsExpand { get; set; }
	public int Id { get; set; }


	/// <summary>
	/// True while an open or close sequence runs; OnBannerClick ignores clicks until it ends.
	/// </summary>
	private bool isExpanding;
	
	private ResPageManager resPageManager;

	/// <summary>
	/// Collapsed banner height captured in SetValue and restored when the entry shrinks.
	/// </summary>
	private float oldBannerSize;

	private bool hasMoreBtn;

	private ResPageDiscountModel model;

	private bool isMore;

	private bool IsMoreExpanding;
	/// <summary>
	/// Set when another entry was open and is being closed for this one. In that case the list
	/// height is left alone, since switching entries keeps it the same.
	/// </summary>
	private bool hasDiscountExpand;


	public void Start()
	{
		countingTime = 60;
		resPageManager =  GameObject.FindGameObjectWithTag("ResPageManager").GetComponent<ResPageManager>();
	}

	public void Update()
	{
		// For example, with minutes at 3, the text changes to 2 after about 60 s of frame time,
		// and counting stops at 0.
		if (minutes > 0)
		{
			if (countingTime <= 0)
			{
				countingTime = 60;
				minutes--;
				txtTime.text = PersistentSingleton<UIUtility>.Instance.ConvertTimeInMinutes(minutes);
			}
			else
			{
				countingTime -= Time.deltaTime;
			}
		}
	}

	public void SetValue(ResPageDiscountModel _model, int _id, string _name, string _description, Texture2D _texture, float _credits, string _location, string _time, int _minutes, string _type)
	{
		// Fills txtExpGain later through the callback, independent of the values set below.
		PersistentSingleton<JsonManager>.Instance.GetExpGainFromRedemption(GetExpGainFromRedemptionCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);

		model = _model;

		Id = _id;
		txtName.text = _name;
		txtDescription.text = _description;
		// Only a description that ShortDescription has cut gets the "more" button.
		if (_model == null || _description.Equals(_model.Description))
		{
			hasMoreBtn = false;
		} else
		{
			hasMoreBtn = true;
		}
		// A null texture leaves the current avatar in place.
		if (_texture != null)
		{
			imgAvatar.texture = _texture;
		}
		if (_credits <= 0)
		{
			imgCredits.sprite = sprCreditsOff;
			txtCredits.text = string.Empty;
		} else
		{
			imgCredits.sprite = sprCreditsOn;
			txtCredits.text = _credits.ToString();
		}
		txtLocation.text = _location;
		// An empty time hides the clock and zeroes minutes, so Update does not count.
		if (_time.Equals(string.Empty))
		{
			imgTime.sprite = sprTimeOff;
			txtTime.text = string.Empty;
			minutes = 0;
		} else
		{
			imgTime.sprite = sprTimeOn;
			txtTime.text = _time;
			minutes = _minutes;
		}
		txtType.text = _type;

		// Captured while collapsed, before any expansion.
		oldBannerSize = objBannerMid.sizeDelta.y;

	}

	private void GetExpGainFromRedemptionCallback(bool success, JObject json)
	{
		if (success)
		{
			txtExpGain.text = json["exp_redemption"].AsFloat.ToString();
		}
	}

	public void OnBannerClick(bool isClick)
	{
		if (isExpanding)
		{
			return;
		}

		// After the first expansion the stored height is reused. Before it, the current height is
		// taken plus the panel's excess over 400: 1000 with a 600-high panel gives 1200.
		var newDiscountHeight = resPageManager.HasExpanded ? resPageManager.layoutListDiscountHeightExpanded : resPageManager.layoutListDiscount.preferredHeight + (objDiscount.rect.height - 400);

		// Runs on both paths, closing other open entries and setting hasDiscountExpand.
		MoveExpandingDiscount();

		if (!IsExpand)
		{
			// By this point, other open entries have already been told to close, but IsExpand is
			// not flipped.
			if (resPageManager.IsOtherExpanding)
			{
				return;
			}

			resPageManager.IsOtherExpanding = true;
			
			isExpanding = true;
			objDiscount.gameObject.SetActive(true);
			// Offsets the panel by its own height, so the tween to 0 slides it into view.
			objDiscount.anchoredPosition = new Vector2(0, objDiscount.sizeDelta.y);

			objDiscount.gameObject.SetActive(true);

			imgNameBg.gameObject.SetActive(true);

			btnNom.gameObject.SetActive(true);

			txtType.gameObject.SetActive(true);

			groupInfo.gameObject.SetActive(true);

			txtDescription.gameObject.SetActive(true);
			btnMore.gameObject.SetActive(hasMoreBtn);

			// Every faded element starts transparent, so the sequence fades it in.
			groupInfo.alpha = 0;
			imgNameBg.color = new Color32(255, 255, 255, 0);
			btnNom.color = new Color32(255, 255, 255, 0);
			txtType.color = new Color32(255, 255, 255, 0);
			txtDescription.color = new Color32(255, 255, 255, 0);
			btnMore.color = new Color32(255, 255, 255, 0);

			// The first 0.5 s fades the name background and grows the banner by 200. At 0.5 s the
			// siblings move, and the button, type, panel and possibly the list animate. The info
			// texts fade in last.
			Sequence seq = DOTween.Sequence();
			seq.Append(imgNameBg.DOFade(1, 0.5f));
			seq.Join(objBannerMid.DOSizeDelta(new Vector2(objBannerMid.sizeDelta.x, objBannerMid.sizeDelta.y + 200), 0.5f));
			seq.AppendCallback(() =>
			{
				MoveBelowDiscount(false, isClick);
			});
			seq.Join(btnNom.DOFade(1, 0.5f));
			seq.Join(txtType.DOFade(1, 0.5f));
			seq.Join(objDiscount.DOLocalMoveY(0, 0.5f));
			if (!hasDiscountExpand)
			{
				Debug.Log("ALEX OPEN");
				seq.Join(resPageManager.layoutListDiscount.DOPreferredSize(new Vector2(resPageManager.layoutListDiscount.preferredWidth, newDiscountHeight), 0.5f));
			}
			seq.Append(groupInfo.DOFade(1, 0.5f));
			seq.Join(txtDescription.DOFade(1, 0.5f));
			seq.Join(btnMore.DOFade(1, 0.5f));
			seq.OnComplete(OnBannerClickExpandCompleted);
		
		} else
		{
			isExpanding = true;
			Sequence seq = DOTween.Sequence();
			seq.Append(groupInfo.DOFade(0, 0.5f));
			seq.Join(txtDescription.DOFade(0, 0.5f));
			seq.Join(btnMore.DOFade(0, 0.5f));
			seq.AppendCallback(() =>
			{
				MoveBelowDiscount(true, isClick);
			});
			seq.Append(objDiscount.DOLocalMoveY(objDiscount.sizeDelta.y, 0.5f));
			// The list height is restored only when the user clicked and no other entry was open.
			if (!hasDiscountExpand && isClick)
			{
				Debug.Log("ALEX CLOSED");
				seq.Join(resPageManager.layoutListDiscount.DOPreferredSize(new Vector2(resPageManager.layoutListDiscount.preferredWidth, resPageManager.layoutListDiscountHeight), 0.5f));
			}
			seq.Join(btnNom.DOFade(0, 0.5f));
			seq.Join(txtType.DOFade(0, 0.5f));
			// The banner returns to its collapsed height last, after the panel has slid out.
			seq.Append(objBannerMid.DOSizeDelta(new Vector2(objBannerMid.sizeDelta.x, oldBannerSize), 0.5f));
			seq.Join(imgNameBg.DOFade(0, 0.5f));

			seq.OnComplete(OnBannerClickShrinkCompleted);
		}
		// Flips at once, so other entries see the new state before the animation ends.
		IsExpand = !IsExpand;
	}

	private void OnBannerClickExpandCompleted()
	{
		isExpanding = false;
		resPageManager.IsOtherExpanding = false;
		
		// The first completed expansion records the list height, which later openings reuse.
		if (!resPageManager.HasExpanded)
		{
			resPageManager.HasExpanded = true;
			resPageManager.layoutListDiscountHeightExpanded = resPageManager.layoutListDiscount.preferredHeight;
		}
		
		StartCoroutine(resPageManager.FixMainContentHeight());
	}

	private void OnBannerClickShrinkCompleted()
	{
		isExpanding = false;

		// Hidden only after the fades finish, so the elements vanish without a visible jump.
		objDiscount.gameObject.SetActive(false);

		imgNameBg.gameObject.SetActive(false);

		btnNom.gameObject.SetActive(false);

		txtType.gameObject.SetActive(false);

		groupInfo.gameObject.SetActive(false);

		txtDescription.gameObject.SetActive(false);
		btnMore.gameObject.SetActive(false);

		StartCoroutine(resPageManager.FixMainContentHeight());
	}

	private void MoveBelowDiscount(bool isExpand, bool isClick)
	{
		// With a 600-high panel and a banner of 100, collapsing gives 300 and expanding gives
		// -300. Siblings with a lower index than this entry move by that amount, and mainContent
		// grows by 300 on expand.
		var height = isExpand ? objDiscount.sizeDelta.y - oldBannerSize - 200 : -objDiscount.sizeDelta.y + oldBannerSize + 200;
		for (int i = 0; i < resPageManager.discountContent.transform.childCount; i++)
		{
			if (resPageManager.discountContent.transform.GetChild(i).GetSiblingIndex() < gameObject.transform.GetSiblingIndex())
			{
				resPageManager.discountContent.transform.GetChild(i).DOBlendableLocalMoveBy(new Vector3(0, height, 0), 0.5f);
			}
		}
		
		if (!hasDiscountExpand && isClick)
		{
			resPageManager.mainContent.DOSizeDelta(new Vector3(resPageManager.mainContent.sizeDelta.x, resPageManager.mainContent.sizeDelta.y - height, 0),
				0.5f);
		}
	}

	/// <summary>
	/// Shifts the same siblings by a given description height change and resizes mainContent to
	/// match.
	/// </summary>
	private void MoveBelowDiscount(float oldDescriptionHeight)
	{
		for (int i = 0; i < resPageManager.discountContent.transform.childCount; i++)
		{
			if (resPageManager.discountContent.transform.GetChild(i).GetSiblingIndex() < gameObject.transform.GetSiblingIndex())
			{
				resPageManager.discountContent.transform.GetChild(i).DOBlendableLocalMoveBy(new Vector3(0, oldDescriptionHeight, 0), 0.5f);
			}
		}
		resPageManager.mainContent.DOSizeDelta(new Vector3(resPageManager.mainContent.sizeDelta.x, resPageManager.mainContent.sizeDelta.y - oldDescriptionHeight, 0),
				0.5f);
	}

	private void MoveExpandingDiscount()
	{
		hasDiscountExpand = false;
		// Starts at index 1, skipping the first child. Every later child must carry a
		// ResPageDiscountObj, or the IsExpand check throws.
		for (int i = 1; i < resPageManager.discountContent.transform.childCount; i++)
		{
			if (resPageManager.discountContent.transform.GetChild(i).gameObject != gameObject && 
				resPageManager.discountContent.transform.GetChild(i).GetComponent<ResPageDiscountObj>().IsExpand)
			{
				hasDiscountExpand = true;
				resPageManager.discountContent.transform.GetChild(i).GetComponent<ResPageDiscountObj>().OnBannerClick(false);
			}
		}
	}

	public void BtnNomClick()
	{
		// A running redemption blocks unlocking another deal and shows a popup instead.
		if (resPageManager.CheckIsRedeeming() > 0)
		{
			resPageManager.popupFeedback.gameObject.SetActive(true);
			resPageManager.popupFeedback.ShowPopup(0, "Oops!",
				"Please wait for the redemption timer to end before attempting to unlock another deal", "OK",
				resPageManager.DeactiveFeedbackPopup);
		} else
		{
			if (resPageManager.IsClosed)
			{
				return;
			}

			// Id must be a valid key into DiscountModels.
			PersistentSingleton<GlobalManager>.Instance.CurrentDiscount = resPageManager.DiscountModels[Id];
			StartCoroutine(resPageManager.StartLocationService(resPageManager.RedemptionHelper));
		}

	}

	public void BtnMoreClick()
	{
		// Read before the text changes, because the layout only resizes later.
		float oldHeight = txtDescription.rectTransform.sizeDelta.y;
		if (!isMore)
		{
			isMore = true;
			txtDescription.text = model.Description;
			StartCoroutine(FixLayoutDiscountHeight(oldHeight));
		}
		else
		{
			isMore = false;
			txtDescription.text = model.ShortDescription;
			StartCoroutine(FixLayoutDiscountHeight(oldHeight));
		}
	}

	private IEnumerator FixLayoutDiscountHeight(float oldHeight)
	{
		// Waits for the end of the frame so the text rect reports its new height. Going from 60 to
		// 120 adds 60 to the list and the stored height, moves siblings by -60 and grows
		// mainContent by 60.
		yield return new WaitForEndOfFrame();
		resPageManager.layoutListDiscount.preferredHeight +=  - oldHeight + txtDescription.rectTransform.sizeDelta.y;
		// Keeps the mask the same size as the resized panel.
		objDiscountMask.sizeDelta = objDiscount.sizeDelta;
		MoveBelowDiscount(-(txtDescription.rectTransform.sizeDelta.y - oldHeight));
		resPageManager.layoutListDiscountHeightExpanded +=  - oldHeight + txtDescription.rectTransform.sizeDelta.y;
	}

	public void DestroyTexture()
	{
		// Destroys the avatar texture, so nothing may use it afterward.
		Destroy(imgAvatar.texture);
	}
}
