/*
 * Slides a banner in, fades its title and icon in, holds them, then slides it back and deactivates
 * the notification object. Start hides all three pieces with near-instant fades. SetNotification
 * runs a coroutine that moves the banner to its hidden position and waits one second before
 * building the DOTween sequence.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class NotificationDropDown : MonoBehaviour {

	public RectTransform imgNotification;
	public Image imgMail;
	public TMPro.TextMeshProUGUI txtTitle;

	Color colorTransparent;

	public RectTransform notification;

	public bool hasBeginAnimationDone { get; set; }

	public void Start()
	{
		txtTitle.DOFade(0,0.001f);
		imgMail.DOFade(0, 0.001f);
		imgNotification.GetComponent<Image> ().DOFade (0, 0.001f);

		hasBeginAnimationDone = false;
	}

	public void SetNotification()
	{
		StartCoroutine (AnimateBeginHelper ());
	}

	public IEnumerator AnimateBeginHelper()
	{
		// The current y is kept as the shown position. The hidden y equals the banner's own
		// height.
		float shownY = imgNotification.anchoredPosition.y;
		Vector3 hiddenPosition = imgNotification.anchoredPosition;
		hiddenPosition.y = imgNotification.rect.height;

		imgNotification.anchoredPosition = hiddenPosition;

		yield return new WaitForSeconds (1f);
		AnimateBanner(shownY, hiddenPosition.y);
	}

	public void AnimateBanner(float oldY, float newY)
	{
		Sequence seqBanner = DOTween.Sequence();
		seqBanner.Append(imgNotification.GetComponent<Image>().DOFade(1, 0.5f));
		// Join runs alongside the previous Append, so the fade and the slide share 0.5 s. In all,
		// 0.5 + 0.5 + 3 + 0.5 = 4.5 s pass before the callback.
		seqBanner.Join (imgNotification.DOAnchorPosY (oldY, 0.5f));
		seqBanner.Append (txtTitle.DOFade (1, 0.5f));
		seqBanner.Join (imgMail.DOFade (1, 0.5f));
		seqBanner.AppendInterval (3);
		seqBanner.Append(imgNotification.DOAnchorPosY(newY, 0.5f));
		seqBanner.Join (txtTitle.DOFade (0, 0.3f));
		seqBanner.Join (imgMail.DOFade (0, 0.3f));
		seqBanner.AppendCallback (delegate {
			notification.gameObject.SetActive(false);
		});

	}
}
