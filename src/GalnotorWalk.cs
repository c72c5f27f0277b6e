/*
 * Walks the galnotor along the tagged path points while the manager is in Walk or Walk1. Each
 * frame it moves the rect toward the current point and advances CurrentPoint once the rect is
 * within MaxDistanceToGoal. Points 3 through 8 use Walk with no rotation; the other points use
 * Walk1, mirrored 180 degrees about Y. At points 2 and 8 it sets Idle and IsStoppingOnEdge.
 * GalnotorManager.AnimateToIdle sees that flag and sets Walk again five seconds later. While the
 * flash item is in hand, the walk also leaves fading afterimages.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Moves the galnotor along the tagged path points, turning to face the walking direction and
/// pausing once at points 2 and 8.
/// </summary>
public class GalnotorWalk : MonoBehaviour
{
    public enum FollowType
    {
        MoveTowards,
        Lerp
    }

    public FollowType Type = FollowType.MoveTowards;
    public PathRectTransform Path;
    public float Speed = 1f;
    public float MaxDistanceToGoal = .1f;
    public RectTransform rect;
    public GalnotorManager galnotorManager;
    public int CurrentPoint { get; set; }
    public bool IsStoppingOnEdge { get; set; }
    private float walkSoundCounter;

    public Image galnotorImage;
    public Image flashPrefab;
    private List<Image> flashImages;
    private float flashCounter;

    private RectTransform galnotorParent;

    void Start()
    {
        Path = GameObject.FindGameObjectWithTag("GalnotorPath").GetComponent<PathRectTransform>();
        if (Path == null)
        {
            Debug.LogError("Path Cannot be null", gameObject);
            return;
        }
        CurrentPoint = 0;
        walkSoundCounter = 0.3f;
        flashImages = new List<Image>();
        galnotorParent = GameObject.FindGameObjectWithTag("GalnotorParent").GetComponent<RectTransform>();        
    }
	
	// Update is called once per frame
	void Update()
    {
        // Only the walk states move the galnotor, so Idle pauses and jumps stop path movement.
        if (galnotorManager.State != GalnotorManager.GalnotorState.Walk && galnotorManager.State != GalnotorManager.GalnotorState.Walk1)
            return;

        if (CurrentPoint < 0)
            return;

        if (CurrentPoint >= 3 && CurrentPoint <= 8)
        {
            galnotorManager.State = GalnotorManager.GalnotorState.Walk;
            galnotorManager.galnotorRect.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            galnotorManager.State = GalnotorManager.GalnotorState.Walk1;
            galnotorManager.galnotorRect.eulerAngles = new Vector3(0, 180f, 0);
        }

        // MoveTowards moves at a steady Speed units per second. Lerp covers a Time.deltaTime *
        // Speed share of the remaining gap each frame, so it slows near the point.
        if (Type == FollowType.MoveTowards)
            rect.anchoredPosition = Vector3.MoveTowards(rect.anchoredPosition, Path.Points[CurrentPoint].anchoredPosition, Time.deltaTime * Speed);
        else if (Type == FollowType.Lerp)
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, Path.Points[CurrentPoint].anchoredPosition, Time.deltaTime * Speed);

        // Comparing squared distances avoids a square root. With MaxDistanceToGoal 0.1, the point
        // counts as reached inside 0.01.
        var distanceSquared = (rect.anchoredPosition -Path.Points[CurrentPoint].anchoredPosition).sqrMagnitude;
        if (distanceSquared < MaxDistanceToGoal * MaxDistanceToGoal)
        {
            // For example, reaching point 2 sets Idle and the flag. When walking resumes the
            // galnotor is still within range, so the else branch advances to point 3 and clears
            // the flag.
            if ((CurrentPoint == 2 || CurrentPoint == 8) && !IsStoppingOnEdge)
            {
                galnotorManager.State = GalnotorManager.GalnotorState.Idle;
                IsStoppingOnEdge = true;
            }
            else
            {
                CurrentPoint++;
                IsStoppingOnEdge = false;
            }

            // After the last point the walk restarts from point 0 and the galnotor goes Idle until
            // the next walk timer.
            if (CurrentPoint >= Path.Points.Length)
            {
                CurrentPoint = 0;
                galnotorManager.State = GalnotorManager.GalnotorState.Idle;
            }
        }

        PlayWalkingSound();

        if (PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand == GalnotorConstant.ITEM_FLASH_ACC_ID)
            AnimateFlash();
    }

    public void PlayWalkingSound()
    {
        // A footstep sound plays every 0.3 seconds of walking.
        if ((walkSoundCounter -= Time.deltaTime) < 0f)
        {
            walkSoundCounter = 0.3f;
            PersistentSingleton<SoundController>.Instance.PlaySound("GalnotorWalking");
        }
    }

    private void AnimateFlash()
    {
        // One afterimage starts every 0.2 seconds. The pool grows by one image per tick up to
        // seven, and each new image starts inactive so the loop below uses it at once.
        if ((flashCounter -= Time.deltaTime) < 0f)
        {
            flashCounter = 0.2f;
            Image flashImg;
            if (flashImages.Count < 7)
            {
                flashImg = Instantiate(flashPrefab, gameObject.transform.position, Quaternion.identity);
                flashImg.rectTransform.SetParent(galnotorParent);
                flashImg.rectTransform.SetAsFirstSibling();
                flashImg.rectTransform.localScale = new Vector3(2f, 2f, 2f);
                flashImg.color = new Color(255, 255, 255, 0);
                flashImg.gameObject.SetActive(false);
                flashImages.Add(flashImg);
            }

            for (int i = 0; i < flashImages.Count; i++)
            {
                if (!flashImages[i].gameObject.activeInHierarchy)
                {
                    flashImages[i].gameObject.SetActive(true);
                    flashImages[i].sprite = galnotorImage.sprite;
                    flashImages[i].color = new Color32(255, 255, 255, 220);
                    flashImages[i].rectTransform.position = galnotorImage.transform.position;
                    // The image fades out over one second and is then deactivated, which returns
                    // it to the pool. At five starts per second about five are visible at once,
                    // and a tick that finds no inactive image shows nothing.
                    flashImages[i].DOFade(0f, 1f).OnComplete(() => HideFlashImage(flashImages[i]));
                    break;
                }
            }
        }
    }

    void HideFlashImage(Image img)
    {
        img.gameObject.SetActive(false);
    }
}
