/*
 * Runs the galnotor's mood state machine. Each frame Update first returns early if the home page
 * is not ready or a rank-up Awe is running. Otherwise it either holds Happy for an active
 * redemption, or calls UpdateAnimator and then picks the next State from health, idle timers, taps
 * and holds. UpdateAnimator plays the clip for State, and AnimState records the clip last started
 * so each AnimateTo method plays it only once per change. Coroutines started by the animate
 * methods return timed states to Idle after their clip length. GalnotorJump, GalnotorWalk and
 * pointer input also write State.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the galnotor state machine: Update picks a State, UpdateAnimator maps it to an animation
/// clip, and coroutines return timed states to Idle.
/// </summary>
public class GalnotorManager : MonoBehaviour
{
    public enum GalnotorState
    {
        Idle,
        Bored,
        Hungry1,
        Hungry2,
        Collapse,
        Awe,
        Annoyed,
        Happy,
        Walk,
        Walk1,
        Play,
        Hyped,
        Hyped1
    }

    /// <summary>
    /// AnimationState has an extra None value, set in Awake, so the first UpdateAnimator call never
    /// matches the current clip and always starts one.
    /// </summary>
    public enum AnimationState
    {
        None,
        Idle,
        Bored,
        Hungry1,
        Hungry2,
        Collapse,
        Awe,
        Annoyed,
        Happy,
        Walk,
        Walk1,
        Play,
        Hyped,
        Hyped1
    }

    public GalnotorState State
    {
        get;
        set;
    }

    [HideInInspector]
    public AnimationState AnimState
    {
        get;
        set;
    }

    public Animator galnotorAnimator;
    public RectTransform galnotorRect;
    public GalnotorJump galnotorJump;
    public GalnotorWalk galnotorWalk;
    public HomePageManager homePageManager;
    public AnimationClip[] galnotorClips;
    public RectTransform effectCloudPuff;
    public bool isHypedJumping;
    public float countHoldTime
    {
        get;
        set;
    }

    public bool IsRankUp
    {
        get;
        set;
    }

    public bool IsMakeRedemption
    {
        get;
        set;
    }

    public bool IsHolding
    {
        get;
        set;
    }

    private float hpPercent;
    private int tapCount = 0;
    private int holdCount = 0;
    private int happyTime;
    private bool hadAwe;
    /// <summary>
    /// Counts Play clips that have finished. GalnotorJump and several coroutines here reset it to
    /// zero.
    /// </summary>
    public int playTime = 0;

    //Cooldown of Each Galnotor State
    private float countWalkTime;
    private float countBoredTime;
    private float countAnnoyedTime;
    private float countHungry2Time;
    private bool isHungry1;
    private bool isHungry2;
    private bool isGalnotorPlaying;
    private bool isUserJustTap;
    private double galnotorMakeRedemptionTime;
    private int idleSoundCount = 0;

    void Awake()
    {
        State = GalnotorState.Idle;
        AnimState = AnimationState.None;
        countWalkTime = GalnotorConstant.GALNOTOR_TIME_TO_START_WALK;
        countBoredTime = GalnotorConstant.GALNOTOR_TIME_TO_BE_BORED;
        countHoldTime = GalnotorConstant.GALNOTOR_TIME_HOLD;
        homePageManager = GameObject.FindGameObjectWithTag("HomePageManager").GetComponent<HomePageManager>();
        // The saved redemption time keeps the Happy mood across restarts. For a save made 20
        // minutes ago, diff is 1200 seconds, so 2400 seconds of Happy remain.
        string savedRedemptionTime = PlayerPrefs.GetString("GalnotorMakeRedemptionTime", string.Empty);
        if (!savedRedemptionTime.Equals(string.Empty))
        {
            System.DateTime date = System.DateTime.Parse(savedRedemptionTime);
            System.TimeSpan diff = System.DateTime.Now.Subtract(date);
            // Happy for one hour after the redemption.
            if (diff.TotalHours < 1)
            {
                IsMakeRedemption = true;
                galnotorMakeRedemptionTime = 3600d - diff.TotalSeconds;
            }
            else
                IsMakeRedemption = false;
        }
    }

    #region AnimateTo Function

    public void AnimateToIdle()
    {
        if (AnimState != AnimationState.Idle)
        {
            // The idle sound plays on the first, fourth and seventh entry into Idle, and so on.
            if (idleSoundCount % 3 == 0)
                PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Idle);
            idleSoundCount++;
            galnotorAnimator.CrossFade("Idle", 0f);
            AnimState = AnimationState.Idle;
            // When the walk has paused at a path edge, Idle is only temporary and IdleToWalk
            // resumes walking after five seconds.
            if (galnotorWalk.IsStoppingOnEdge)
                StartCoroutine(IdleToWalk());
        }
    }

    public void AnimateToAnnoyed()
    {
        if (AnimState != AnimationState.Annoyed)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.No);
            galnotorAnimator.CrossFade("Annoyed", 0f);
            AnimState = AnimationState.Annoyed;
        }
    }

    public void AnimateToAwe()
    {
        if (AnimState != AnimationState.Awe)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Wey);
            galnotorAnimator.CrossFade("Awe", 0f);
            AnimState = AnimationState.Awe;            
            // Index 2 of galnotorClips is taken as the Awe clip length; the array order must match
            // these indices.
            StartCoroutine(AweToIdle(galnotorClips[2]));
        }
    }

    public void AnimateToBored()
    {
        if (AnimState != AnimationState.Bored)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Discust);
            galnotorAnimator.CrossFade("Bored", 0f);
            AnimState = AnimationState.Bored;            
        }
    }

    public void AnimateToHappy()
    {
        if (AnimState != AnimationState.Happy)
        {            
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Tat);
            galnotorAnimator.CrossFade("Happy", 0f);
            AnimState = AnimationState.Happy;

            // During a redemption Update keeps State at Happy, so no timer is started to return to
            // Idle. Otherwise index 4 of galnotorClips is taken as the Happy clip length.
            if (!IsMakeRedemption)
                StartCoroutine(HappyToIdle(galnotorClips[4]));
        }
    }

    public void AnimateToHungry1()
    {
        if (AnimState != AnimationState.Hungry1)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Ah);
            galnotorAnimator.CrossFade("Hungry1", 0f);
            AnimState = AnimationState.Hungry1;
        }
    }

    public void AnimateToHungry2()
    {
        if (AnimState != AnimationState.Hungry2)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Ah);
            galnotorAnimator.CrossFade("Hungry2", 0f);
            AnimState = AnimationState.Hungry2;
        }
    }

    public void AnimateToPlay()
    {
        if (AnimState != AnimationState.Play)
        {
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Wak);
            galnotorAnimator.CrossFade("Play", 0f);
            AnimState = AnimationState.Play;
            // Index 9 is taken as the Play clip length. countHoldTime is reset so the next Play
            // needs another full hold.
            StartCoroutine(PlayToIdle(galnotorClips[9]));
            countHoldTime = GalnotorConstant.GALNOTOR_TIME_HOLD;
        }
    }

    public void AnimateToWalk()
    {
        if (AnimState != AnimationState.Walk)
        {
            galnotorAnimator.CrossFade("Walk", 0f);
            AnimState = AnimationState.Walk;            
        }
    }

    public void AnimateToWalk1()
    {
        if (AnimState != AnimationState.Walk1)
        {
            galnotorAnimator.CrossFade("Walk1", 0f);
            AnimState = AnimationState.Walk1;
        }
    }

    public void AnimateToHyped()
    {
        if (AnimState != AnimationState.Hyped)
        {
            galnotorAnimator.CrossFade("Hyped", 0f);
            AnimState = AnimationState.Hyped;
        }
    }

    public void AnimateToHype1()
    {
        if (AnimState != AnimationState.Hyped1)
        {            
            galnotorAnimator.CrossFade("Hyped1", 0f);
            AnimState = AnimationState.Hyped1;

            // Index 7 is taken as the Hyped1 clip length. No return to Idle is scheduled while
            // isHypedJumping is set.
            if (!isHypedJumping)
                StartCoroutine(HypedToIdle(galnotorClips[7]));
        }
    }

    #endregion
    IEnumerator HappyToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        // A mood set while the Happy clip ran, such as Annoyed from the fifteenth tap or Hyped
        // from a jump, is kept instead of being replaced by Idle.
        if (State != GalnotorState.Annoyed && State != GalnotorState.Hyped)
            State = GalnotorState.Idle;
    }

    IEnumerator AweToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        State = GalnotorState.Idle;
    }

    IEnumerator PlayToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        State = GalnotorState.Idle;
        playTime++;
    }

    IEnumerator HypedToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        State = GalnotorState.Idle;
        playTime = 0;
    }

    IEnumerator Hungry1ToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length*2);
        State = GalnotorState.Idle;
        playTime = 0;
    }

    IEnumerator IdleToWalk()
    {
        yield return new WaitForSeconds(5f);
        State = GalnotorState.Walk;
        playTime = 0;
    }

    /// <summary>
    /// Plays Awe for the given number of clip lengths; Update returns early throughout because
    /// IsRankUp is set. Clearing IsRankUp at the end hands control back. With times 3 and a 2
    /// second clip, the wait is 6 seconds.
    /// </summary>
    public IEnumerator Awe(int times)
    {
        PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Wey);
        galnotorAnimator.CrossFade("Awe", 0f);
        yield return new WaitForSeconds(galnotorClips[2].length * times);
        State = GalnotorState.Idle;
        IsRankUp = false;
    }

    void UpdateAnimator()
    {
        // This runs every frame. The AnimState check inside each AnimateTo method keeps the clip
        // from restarting.
        switch (State)
        {
            case GalnotorState.Idle:
                AnimateToIdle();
                break;
            case GalnotorState.Annoyed:
                AnimateToAnnoyed();
                break;
            case GalnotorState.Awe:
                AnimateToAwe();
                break;
            case GalnotorState.Bored:
                AnimateToBored();
                break;
            case GalnotorState.Happy:
                AnimateToHappy();
                break;
            case GalnotorState.Hungry1:
                AnimateToHungry1();
                break;
            case GalnotorState.Hungry2:
                AnimateToHungry1();
                break;
            case GalnotorState.Play:
                AnimateToPlay();
                break;
            case GalnotorState.Walk:
                AnimateToWalk();
                break;
            case GalnotorState.Walk1:
                AnimateToWalk1();
                break;
            // Hyped states are animated by GalnotorJump itself, so nothing is played here.
            case GalnotorState.Hyped:
                break;
            case GalnotorState.Hyped1:
                break;            
        }
    }

    void Update()
    {
        if (!homePageManager.ReadyForAnimate)
            return;

        if (IsRankUp)
            return;

        // An active redemption overrides every other mood. The remaining seconds count down here,
        // and at zero the saved time is cleared so Awake does not restore it.
        if (IsMakeRedemption)
        {
            if (State != GalnotorState.Happy)
            {
                State = GalnotorState.Happy;
                galnotorAnimator.CrossFade("Happy", 0f);
            }

            if (galnotorMakeRedemptionTime <= 0)
            {
                IsMakeRedemption = false;
                PlayerPrefs.SetString("GalnotorMakeRedemptionTime", string.Empty);
            }
            else
                galnotorMakeRedemptionTime -= Time.deltaTime;
            return;
        }

        UpdateAnimator();
        
        // At one health or below the galnotor stays hungry and skips all timers and tap handling
        // below.
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Hp <= 1)
        {
            if (State != GalnotorState.Hungry1)
                State = GalnotorState.Hungry1;
            return;
        }
        else if (State == GalnotorState.Hungry1)
            State = GalnotorState.Idle;
        
        // Timers and hold handling run only in Idle. The bored countdown advances only in frames
        // where the walk countdown has not expired, because it sits in the else-if.
        // Random.Range(0, 2) yields 0 or 1, so walking and jumping are equally likely, and a
        // jump's direction is chosen the same way.
        if (State == GalnotorState.Idle)
        {
            //set cd for each galnotor animation state
            if ((countWalkTime -= Time.deltaTime) <= 0f)
            {
                //if 0 then walk else jump
                if (Random.Range(0, 2) == 0)
                    State = GalnotorState.Walk;
                else
                {
                    // No new jump starts while one is in progress. The walk timer resets either
                    // way.
                    if (!galnotorJump.canJump)
                        galnotorJump.Jump(Random.Range(0, 2) == 0);
                }
                countWalkTime = GalnotorConstant.GALNOTOR_TIME_TO_START_WALK;
            }
            else if ((countBoredTime -= Time.deltaTime) <= 0f)
            {
                State = GalnotorState.Bored;
                countBoredTime = GalnotorConstant.GALNOTOR_TIME_TO_BE_BORED;
            }

            // countHoldTime counts down only while Idle and held, and OnPointerUp resets it, so
            // the hold must be continuous.
            if (IsHolding)
            {
                GalnotorHold();
            }
        }

        if (State == GalnotorState.Annoyed)
        {
            // Each tap sets countAnnoyedTime to 2, and taps are ignored while Annoyed, so the mood
            // lasts two seconds from the fifteenth tap. tapCount is cleared only here, so taps add
            // up across separate Happy periods.
            if ((countAnnoyedTime -= Time.deltaTime) <= 0f)
            {
                State = GalnotorState.Idle;
                tapCount = 0;
                countBoredTime = GalnotorConstant.GALNOTOR_TIME_TO_BE_BORED;
                countWalkTime = GalnotorConstant.GALNOTOR_TIME_TO_START_WALK;
            }
        }
    }

    public void GalnotorClick()
    {
        // Taps made during these states are ignored and add nothing to tapCount.
        if (State == GalnotorState.Annoyed || State == GalnotorState.Play || State == GalnotorState.Hyped || State == GalnotorState.Hyped1 || State == GalnotorState.Hungry1)
            return;

        tapCount++;
        countAnnoyedTime = 2f;

        // The fifteenth tap since the last annoyance makes the galnotor annoyed; earlier taps make
        // it happy.
        if (tapCount >= 15)
        {
            if (State != GalnotorState.Annoyed)
                State = GalnotorState.Annoyed;
        }
        else
        {
            if (State != GalnotorState.Happy)
                State = GalnotorState.Happy;
        }
    }

    public void GalnotorHold()
    {
        if (State == GalnotorState.Hyped || State == GalnotorState.Hyped1 || State == GalnotorState.Hungry1 || State == GalnotorState.Hungry2)
            return;

        // Play starts in the frame when the remaining hold time reaches zero. AnimateToPlay then
        // restores countHoldTime.
        if ((countHoldTime -= Time.deltaTime) <= 0f)
            if (State != GalnotorState.Play)
                State = GalnotorState.Play;
    }

    private void OnParticleCollision(GameObject obj)
    {
        // Destroys the object whose particles hit this galnotor.
        Destroy(obj.gameObject);
    }

    private void DestroySpawnCoin(GameObject coin)
    {
        // Leaves a cloud puff where the coin was before removing it.
        Instantiate(effectCloudPuff, coin.transform.position, Quaternion.identity);
        Destroy(coin.gameObject);
    }

    #region App42 Callback
    public void CollectCoinCallback(bool success, SimpleJSON.JObject json)
    {
        // On failure the stored credits and the credit text are left unchanged.
        if (success)
        {
            PersistentSingleton<GlobalManager>.Instance.Customer.Credits = json["credits"].AsFloat;
            homePageManager.txtCredit.text = PersistentSingleton<GlobalManager>.Instance.Customer.Credits.ToString();
        }
    }
    #endregion
}
