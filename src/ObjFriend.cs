/*
 * Fills one pooled friend or leaderboard row from a FriendModel: rank, level, name, weekly points,
 * job star, rank badge, a galnotor figure with equipped items, and the avatar.
 * SetValue(FriendModel) picks one of two overloads: the row named "You" takes a ready Sprite and
 * runs synchronously, while other rows run as a coroutine that may wait on an HTTP download. Both
 * overloads repeat the same layout steps, so a change to one must be copied to the other. Scroll
 * lists reuse rows, so each call resets or overwrites the visual state it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System.Xml.Serialization;
using TMPro;
using BestHTTP.Caching;
using System.IO;

public class ObjFriend : MonoBehaviour
{
	public TextMeshProUGUI txtNumber;
	public TextMeshProUGUI txtLevel;
	public Image imgAvatar;
	public TextMeshProUGUI txtName;
	public TextMeshProUGUI txtCredits;
	public Image imgBackground;
	public Image imgLevelStar;
	public Image imgPrev;
	public Image imgTrophy;
	public RectTransform galnotorParent;
	public RectTransform[] galnotorPrefabs;
	public Sprite[] sprJobLevels;
	public Sprite[] sprTrophy;

	public Color color1, color2, color3, colorYellow;
	public Sprite defaultAvatar;

	private const string YOU = "You";
	/// <summary>
	/// Slots of the figure built by the latest SetValue call; each call reassigns them from the new
	/// instance.
	/// </summary>
	private RectTransform galnotorHead;
	private RectTransform galnotorHand;
	private RectTransform galnotorBehind;
	/// <summary>
	/// Only SetValue(FriendModel) assigns this, yet both overloads read it, so calling an overload
	/// directly before that method has run leaves it null.
	/// </summary>
	private ItemPanelManager itemPanelManager;

	void Start()
	{
	}

	/// <summary>
	/// Rows named "You" take the local sprite path and finish at once; every other row loads its
	/// avatar from a URL and runs as a coroutine, so this object must be active. A download still
	/// running for the row's last player is stopped, so it cannot overwrite this avatar.
	/// </summary>
	public void SetValue(FriendModel model)
	{
		StopAllCoroutines();
		// Looked up on every call; if no object carries this tag, FindGameObjectWithTag returns
		// null and this line throws.
		itemPanelManager = GameObject.FindGameObjectWithTag("ItemPanelManager").GetComponent<ItemPanelManager>();
		if (model.Name.Equals(YOU))
		{
			SetValue(model.Number, model.Level, model.Name, model.WeekRP, model.Avatar, model.JobId, model.IsPrevWeek, model.GalnotorType,  model.CurrentHeadItemId,  model.CurrentHandItemId,  model.IsYour, model.Type);
		}
		else
		{
			StartCoroutine(SetValue(model.Number, model.Level, model.Name, model.WeekRP, model.AvatarUrl, model.JobId, model.IsPrevWeek, model.GalnotorType,  model.CurrentHeadItemId,  model.CurrentHandItemId, model.IsYour, model.Type));
		}
	}
	/// <summary>
	/// Coroutine overload for rows with an avatar URL. Everything but the avatar is laid out before
	/// the first yield, so the row looks complete at once and only imgAvatar changes later.
	/// </summary>
	public IEnumerator SetValue(int number, int level, string name, double weekRP, string url, int jobId, bool isPrev, int galnotorType, int currentHeadItem, int currentHandItem,  bool isYour, int type)
	{
		txtLevel.text = level.ToString();
		txtName.text = name;
		txtName.color = name.Equals(YOU) ? new Color32(74,74,74,255) : new Color32(44,16,15,255);
		txtCredits.text = weekRP.ToString ();

		if (isYour)
		{
			imgBackground.color = color3;
		}
		else
		{
			// Stripes alternate by rank parity: rank 4 gets color1, rank 5 gets color2. The
			// player's own row overrides this with color3.
			imgBackground.color = number % 2 == 0 ? color1 : color2;
		}

		if (number == 1)
		{
			txtNumber.color = colorYellow;
		}

		// Job ids fall into three bands: 3 or less (zero and negatives included) uses star 0, 4 to
		// 6 uses star 1, 7 and above uses star 2, so sprJobLevels needs three entries.
		if (jobId <= 3)
		{
			imgLevelStar.sprite = sprJobLevels [0];
		}
		else if (jobId <= 6)
		{
			imgLevelStar.sprite = sprJobLevels [1];
		}
		else
		{
			imgLevelStar.sprite = sprJobLevels [2];
		}

		
		// All three rank markers are hidden first so a reused row drops the previous player's
		// badge; types other than 1 and 3 show none of them.
		imgPrev.gameObject.SetActive (false);
		imgTrophy.gameObject.SetActive (false);
		txtNumber.gameObject.SetActive (false);

		if (type == 1)
		{
			if (isPrev)
			{
				imgPrev.gameObject.SetActive (true);
			}
			else
			{
				txtNumber.gameObject.SetActive (true);
			}
		}

		if (type == 3)
		{
			if (isPrev)
			{
				imgPrev.gameObject.SetActive (true);
			}
			else
			{
				txtNumber.gameObject.SetActive (true);
				// Ranks 1 to 3 swap the number for a trophy: rank 2 shows sprTrophy[1], so
				// sprTrophy needs three entries.
				if ((number <= 3) && (number > 0))
				{
					txtNumber.gameObject.SetActive (false);
					imgTrophy.gameObject.SetActive (true);
					imgTrophy.sprite = sprTrophy [number - 1];
				}
			}
		}

		// Every rank but 1 is white; rank 1 keeps the yellow set above.
		if (number != 1)
			txtNumber.color = Color.white;
		// Ranks outside 1 to 100 hide the number even when the type enabled it, and its text is
		// then left unchanged.
		if (number > 100 || number <= 0)
		{
			txtNumber.gameObject.SetActive (false);
		}
		else
		{
			txtNumber.text = number.ToString ();
		}


		// Destroy takes effect only at the end of the frame, so childCount and the child indexes
		// stay fixed during the loop and every old figure is removed; the new instance is added
		// after the loop and survives.
		if (galnotorParent.childCount > 0) {
			for (int i = 0; i < galnotorParent.childCount; i++) 
			{
				Destroy(galnotorParent.GetChild(i).gameObject);
			}
		}

		// galnotorType indexes galnotorPrefabs directly; each prefab must have children named Hand,
		// Head and Behind.
		RectTransform galnotorInstance = Instantiate(galnotorPrefabs[galnotorType], Vector3.zero, Quaternion.identity);
		galnotorInstance.transform.SetParent(galnotorParent, false);
		galnotorInstance.gameObject.SetActive(true);
		galnotorInstance.transform.localPosition = new Vector3(0, 0f, 0);
		galnotorInstance.transform.localScale = Vector3.one;

		galnotorHand = galnotorInstance.FindChild("Hand").GetComponent<RectTransform>();
		galnotorHead = galnotorInstance.FindChild("Head").GetComponent<RectTransform>();
		galnotorBehind = galnotorInstance.FindChild("Behind").GetComponent<RectTransform>();

		// -1 means no item; any other value indexes itemPanelManager.Items directly. Only the Head
		// slot is switched on here; Hand keeps whatever active state the prefab gives it.
		if( currentHeadItem != -1)
		{
			galnotorHead.gameObject.SetActive(true);
			GameObject itemHeadInstance = Instantiate(itemPanelManager.Items[currentHeadItem], Vector3.zero, Quaternion.identity);
			itemHeadInstance.transform.SetParent(galnotorHead, false);
			itemHeadInstance.gameObject.SetActive(true);
			itemHeadInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemHeadInstance.transform.localScale = Vector3.one;
		}

		if( currentHandItem != -1)
		{
			GameObject itemHanddInstance = Instantiate(itemPanelManager.Items[currentHandItem], Vector3.zero, Quaternion.identity);
			itemHanddInstance.transform.SetParent(galnotorHand, false);
			itemHanddInstance.gameObject.SetActive(true);
			itemHanddInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemHanddInstance.transform.localScale = Vector3.one;
		}

		// The back piece comes from the head item first and falls back to the hand item only when
		// the head gives -1; any negative result draws no back piece.
		int backItemId = itemPanelManager.GetBackItemId(currentHeadItem);
		if (backItemId == -1)
		{
			backItemId = itemPanelManager.GetBackItemId(currentHandItem);
		} 

		if( backItemId >= 0 )
		{

			GameObject itemBackInstance = Instantiate(itemPanelManager.ItemBacks[backItemId], Vector3.zero, Quaternion.identity);
			itemBackInstance.transform.SetParent(galnotorBehind, false);
			itemBackInstance.gameObject.SetActive(true);
			itemBackInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemBackInstance.transform.localScale = Vector3.one;
		}


		Uri uri = null;
		// A null, empty, relative or malformed url leaves the default avatar.
		if( !Uri.TryCreate(url, UriKind.Absolute, out uri) || null == uri)
		{
			imgAvatar.sprite = defaultAvatar;
		}
		else
		{
			Sprite tempSprite = null;
			HTTPRequest request = new HTTPRequest(uri);
			// The cache is checked first; a hit builds the sprite without yielding, so the avatar
			// shows in the same frame.
			HTTPResponse response = HTTPCacheService.GetFullResponse(request);
			if (null != response)
			{
				// The sprite is the largest square anchored at the texture's bottom-left corner: a
				// 200 by 150 texture yields a 150 by 150 sprite and drops the right 50 columns.
				int sizeAvatar = response.DataAsTexture2D.width > response.DataAsTexture2D.height ? response.DataAsTexture2D.height : response.DataAsTexture2D.width;
				tempSprite = Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, sizeAvatar, sizeAvatar), Vector2.zero);
				response.Dispose();
				response = null;
			}
			else
			{
				request.Send();
				// A BestHTTP request is itself an enumerator, so this waits until it ends;
				// meanwhile imgAvatar keeps whatever sprite the row showed before.
				yield return StartCoroutine(request);
				switch (request.State)
				{
				case HTTPRequestStates.Finished:
					// An error status carries no picture, so the default avatar stays.
					if (!request.Response.IsSuccess)
						break;
					int sizeAvatar = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
					tempSprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, sizeAvatar, sizeAvatar), Vector2.zero);
					break;
				case HTTPRequestStates.Error:
					break;
				}
			}
			// Errors and any state not listed in the switch leave tempSprite null, which falls
			// back to defaultAvatar.
			imgAvatar.sprite = tempSprite == null ? defaultAvatar : tempSprite;
			request.Dispose();
			request = null;
		}
	}

	/// <summary>
	/// Synchronous overload for the "You" row: the same layout as the coroutine overload, but the
	/// avatar is a ready Sprite, with null falling back to defaultAvatar.
	/// </summary>
	public void SetValue(int number, int level, string name, double weekRP, Sprite avatar, int jobId, bool isPrev, int galnotorType, int currentHeadItem, int currentHandItem,  bool isYour, int type)
	{
		txtLevel.text = level.ToString();
		txtName.text = name;
		txtName.color = name.Equals(YOU) ? new Color32(74,74,74,255) : new Color32(44,16,15,255);
		txtCredits.text = weekRP.ToString ();
		imgAvatar.sprite = avatar == null ? defaultAvatar : avatar;
		if (isYour)
		{
			imgBackground.color = color3;
		}
		else
		{
			imgBackground.color = number % 2 == 0 ? color1 : color2;
		}

		if (number == 1)
		{
			txtNumber.color = colorYellow;
		}

		if (jobId <= 3)
		{
			imgLevelStar.sprite = sprJobLevels [0];
		}
		else if (jobId <= 6)
		{
			imgLevelStar.sprite = sprJobLevels [1];
		}
		else
		{
			imgLevelStar.sprite = sprJobLevels [2];
		}

		
		// The same marker reset as the coroutine overload, needed because rows are pooled.
		imgPrev.gameObject.SetActive (false);
		imgTrophy.gameObject.SetActive (false);
		txtNumber.gameObject.SetActive (false);

		if (type == 1)
		{
			if (isPrev)
			{
				imgPrev.gameObject.SetActive (true);
			}
			else
			{
				txtNumber.gameObject.SetActive (true);
			}
		}

		if (type == 3)
		{
			if (isPrev)
			{
				imgPrev.gameObject.SetActive (true);
			}
			else
			{
				txtNumber.gameObject.SetActive (true);
				if ((number <= 3) && (number > 0))
				{
					txtNumber.gameObject.SetActive (false);
					imgTrophy.gameObject.SetActive (true);
					imgTrophy.sprite = sprTrophy [number - 1];
				}
			}
		}

		if (number != 1)
			txtNumber.color = Color.white;
		if (number > 100 || number <= 0)
		{
			txtNumber.gameObject.SetActive (false);
		}
		else
		{
			txtNumber.text = number.ToString ();
		}


		// Old figures are cleared before the new one is added, as in the coroutine overload.
		if (galnotorParent.childCount > 0) {
			for (int i = 0; i < galnotorParent.childCount; i++) 
			{
				Destroy(galnotorParent.GetChild(i).gameObject);
			}
		}
		RectTransform galnotorInstance = Instantiate(galnotorPrefabs[galnotorType], Vector3.zero, Quaternion.identity);
		galnotorInstance.transform.SetParent(galnotorParent, false);
		galnotorInstance.gameObject.SetActive(true);
		galnotorInstance.transform.localPosition = new Vector3(0, 0f, 0);
		galnotorInstance.transform.localScale = Vector3.one;

		galnotorHand = galnotorInstance.FindChild("Hand").GetComponent<RectTransform>();
		galnotorHead = galnotorInstance.FindChild("Head").GetComponent<RectTransform>();
		galnotorBehind = galnotorInstance.FindChild("Behind").GetComponent<RectTransform>();

		if( currentHeadItem != -1)
		{
			galnotorHead.gameObject.SetActive(true);
			GameObject itemHeadInstance = Instantiate(itemPanelManager.Items[currentHeadItem], Vector3.zero, Quaternion.identity);
			itemHeadInstance.transform.SetParent(galnotorHead, false);
			itemHeadInstance.gameObject.SetActive(true);
			itemHeadInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemHeadInstance.transform.localScale = Vector3.one;
		}

		if( currentHandItem != -1)
		{
			GameObject itemHanddInstance = Instantiate(itemPanelManager.Items[currentHandItem], Vector3.zero, Quaternion.identity);
			itemHanddInstance.transform.SetParent(galnotorHand, false);
			itemHanddInstance.gameObject.SetActive(true);
			itemHanddInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemHanddInstance.transform.localScale = Vector3.one;
		}
		int backItemId = itemPanelManager.GetBackItemId(currentHeadItem);
		if (backItemId == -1)
		{
			backItemId = itemPanelManager.GetBackItemId(currentHandItem);
		} 

		if( backItemId >= 0 )
		{

			GameObject itemBackInstance = Instantiate(itemPanelManager.ItemBacks[backItemId], Vector3.zero, Quaternion.identity);
			itemBackInstance.transform.SetParent(galnotorBehind, false);
			itemBackInstance.gameObject.SetActive(true);
			itemBackInstance.transform.localPosition = new Vector3(0, 0f, 0);
			itemBackInstance.transform.localScale = Vector3.one;
		}
	}

	void OnDestroy()
	{
	}
}
