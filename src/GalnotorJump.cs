/*
 * Plays a scripted hop for the galnotor. Jump checks the horizontal limit, marks the manager
 * Hyped, moves the shadow onto the ground parent and picks a direction. FixedUpdate then adds the
 * jump acceleration to the body's velocity on every physics step. The upward push turns into a
 * downward pull once vertical speed reaches 7, and the shadow shrinks on the way up and grows on
 * the way down. Landing at or below the take-off height ends the jump, puts the shadow back under
 * the galnotor and returns the manager to Idle.
 */
using UnityEngine;

public class GalnotorJump : MonoBehaviour
{
    public Rigidbody2D galnotor;
    public Animator animator;
    public GalnotorManager galnotorManager;
    public RectTransform galnotorShadow;
    private Vector2 startPosition;
    /// <summary>
    /// Accelerations per second are 4 sideways and 30 upward. Vector2 is a struct, so copying one
    /// into jumpVector lets FixedUpdate change jumpVector.y without altering these templates.
    /// </summary>
    private Vector2 jumpLeft = new Vector3(-4, 30);
    private Vector2 jumpRight = new Vector3(4, 30);
    private Vector2 jumpVector;
    private bool isFalling;
    private float scale;
    private int jumpSoundCount;

    private RectTransform galnotorParent;
    private RectTransform galnotorRect;

    public bool canJump
    {
        get;
        set;
    }

    void Start()
    {
        startPosition = galnotor.transform.position;
        jumpVector = jumpLeft;
        scale = 1f;
        galnotorParent = GameObject.FindGameObjectWithTag("GalnotorParent").GetComponent<RectTransform>();
        galnotorRect = galnotor.GetComponent<RectTransform>();
    }

    void FixedUpdate()
    {
        // Runs only while a jump is active; canJump doubles as the "jump in progress" flag read by
        // GalnotorManager.
        if (!canJump)
            return;

        galnotor.velocity += jumpVector * Time.deltaTime;
        // Once vertical speed reaches 7 the acceleration becomes 30 downward. For example, from
        // rest the body gains 30 per second, reaches 7 after about 0.23 seconds of steps, then
        // slows, reverses and falls.
        if (galnotor.velocity.y >= 7f)
            jumpVector.y = -30f;
        if (galnotor.velocity.y < 0f && !isFalling)
            isFalling = true;
        CalculateShadownSize();
        UpdateShadow();

        // The jumpVector.y < 0 test keeps the jump from ending on its first step, while the body
        // is still at its starting height.
        if (galnotor.transform.position.y <= startPosition.y && jumpVector.y < 0)
        {
            canJump = false;
            isFalling = false;
            scale = 1f;
            galnotor.velocity = new Vector2(0f, 0f);
            galnotor.transform.position = new Vector3(galnotor.transform.position.x, startPosition.y, galnotor.transform.position.z);
            // The shadow is moved back under the galnotor so it follows walking again; during a
            // jump it sits on the parent so it stays on the ground line.
            galnotorShadow.transform.SetParent(galnotor.transform);
            galnotorShadow.transform.SetAsFirstSibling();
            galnotorManager.State = GalnotorManager.GalnotorState.Idle;
            galnotorManager.playTime = 0;
            galnotor.velocity = new Vector2(0f, 0f);
            galnotorShadow.localScale = new Vector3(scale, scale, 1f);
        }        
    }

    public void Jump(bool isLeft)
    {
        if (isLeft)
        {
            // Refuses to jump further out when already past 200 local units from centre, keeping
            // the galnotor on screen.
            if (galnotorRect.localPosition.x < -200)
                return;
        }
        else
        {
            if (galnotorRect.localPosition.x > 200)
                return;
        }

        canJump = true;
        galnotorManager.State = GalnotorManager.GalnotorState.Hyped;
        galnotorManager.AnimState = GalnotorManager.AnimationState.Hyped;
        // The landing height is captured again for each jump, so the galnotor lands at whatever
        // height it took off from.
        startPosition = galnotor.transform.position;
        galnotorShadow.transform.SetParent(galnotorParent);
        galnotorShadow.transform.SetAsFirstSibling();

        jumpVector = (isLeft ? jumpLeft : jumpRight);
        if (jumpVector.x >= 0)
            animator.PlayInFixedTime("Hyped");
        else
            animator.PlayInFixedTime("Hyped1");

        // The sound plays on the first, sixth and eleventh jump, and so on.
        if (jumpSoundCount % 5 == 0)
            PersistentSingleton<SoundController>.Instance.PlayRandomSound(SoundController.Galnotor.Hith);
        jumpSoundCount++;
        
    }

    public void CalculateShadownSize()
    {
        // Each step shrinks the shadow by 0.02 until falling begins, then grows it back. Ten
        // rising steps give a scale of 0.8.
        if (!isFalling)
            scale -= 0.02f;
        else
            scale += 0.02f;
        galnotorShadow.localScale = new Vector3(scale, scale, 1f);
    }

    void UpdateShadow()
    {
        Vector3 shadowPosition = galnotorShadow.transform.position;
        // Only x follows this object, so the shadow keeps its ground-line height.
        shadowPosition = new Vector3(gameObject.transform.position.x, shadowPosition.y, shadowPosition.z);
        galnotorShadow.transform.position = shadowPosition;
    }
}
