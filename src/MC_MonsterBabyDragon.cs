/*
 * Runs one pooled baby dragon enemy. Init places it just past the top or bottom camera edge,
 * either at random or at one of six fixed spots for event spawns, turns it relative to the pot and
 * starts MoveIn. MoveIn walks it a third of the way toward the pot, then Flick blinks it for two
 * seconds before it dashes the rest of the way. An explosion trigger hit during the approach sends
 * it back through MoveOut, which ends in Hide returning it to gameLoop's pool; rainbow and ritual
 * dragons take other branches. isMoveIn, isRitual and isOnFire carry state between the trigger
 * handler and the move methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MarchingBytes;

public class MC_MonsterBabyDragon : MonoBehaviour {
    /// <summary>
    /// SetEye shows index 0 as the normal eye and index 1 as the ritual eye.
    /// </summary>
    public Sprite[] eyeSprite;
    public Color flickColor;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Renderer on the child object named "Eye", looked up once in Awake.
    /// </summary>
    private SpriteRenderer spriteEye;

    public bool isMoveIn {
        get;
        set;
    }

    public bool isActive {
        get;
        set;
    }

    private GameLoopScript gameLoop;

    private MC_GameManager gameManager;

    private GameObject pot;

    protected bool startMoving;
    protected Vector3 target;

    private CameraBounds cameraBounds;
    private bool isSide;
    private bool isLeft;
    private bool isTop;

    /// <summary>
    /// Size of the dragon's own sprite bounds; Init pushes the spawn point off screen by half of
    /// its x (the width).
    /// </summary>
    private Vector3 bound;
    /// <summary>
    /// Start of the current trip; MoveIn measures its stop point from here and MoveOut returns
    /// here.
    /// </summary>
    private Vector3 startPosition;

    public bool isEvent
    {
        get;
        set;
    }

    public bool isRitual {
        get;
        set;
    }

    public bool isOnFire {
        get;
        set;
    }

    public bool IsRainbow;
    public Color[] rainbowColors;

    /// <summary>
    /// Index into rainbowColors of the colour Update is fading toward.
    /// </summary>
    private int currentColor;

    /// <summary>
    /// Seconds for colorLerpControl to climb from 0 to 1, so each rainbow step lasts about 0.2 s.
    /// </summary>
    private float colorDuration = 0.2f;

    private float colorLerpControl;

    /// <summary>
    /// Position at Awake; Hide parks the dragon back here before pooling it.
    /// </summary>
    private Vector3 createPosition;

    void Awake() {
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();
        pot = GameObject.FindGameObjectWithTag("Pot");

        spriteEye = transform.Find("Eye").GetComponent<SpriteRenderer>();

        if (cameraBounds == null) {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();
        }

        if (bound == Vector3.zero) {
            bound = transform.GetComponent<SpriteRenderer>().bounds.size;
        }

        createPosition = transform.position;
    }

    public void Update() {
        if (IsRainbow) {
            // t keeps rising each frame; once it reaches 1, Color.Lerp clamps and returns exactly
            // the target, so the equality check below passes, t resets and the index moves on,
            // wrapping to 0 after the last colour.
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, rainbowColors[currentColor], colorLerpControl);
            if (colorLerpControl < 1) {
                colorLerpControl += Time.deltaTime / colorDuration;
            }
            if (spriteRenderer.color.Equals(rainbowColors[currentColor])) {
                colorLerpControl = 0f;
                currentColor++;
                if (currentColor >= rainbowColors.Length) {
                    currentColor = 0;
                }
            }
        }
    }

    public void Init(int positionId, float delayTime)
    {
        // Before the game has started Init does nothing, leaving the dragon where it is.
        if (!gameLoop.gameStarted) {
            return;
        }

        spriteRenderer.color = Color.white;
        // DeleteCapture also clears isRitual and isOnFire, so SetEye here always picks the normal
        // eye.
        DeleteCapture();
        SetEye();

        if (positionId < 0)
        {
            // Random spawn: a coin flip picks the top or bottom edge, pushed out by half the
            // sprite width, at a random x between the side edges.
            isTop = UnityEngine.Random.Range(0, 2) == 0;
            startPosition.y = isTop ? (cameraBounds.topEdge + bound.x / 2) : (cameraBounds.bottomEdge - bound.x / 2);
            startPosition.x = UnityEngine.Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge);

            isEvent = false;
        }else
        {
            // Event slots: 0 top-left, 1 bottom-left, 2 bottom-right, 3 top-right, 4 top-centre, 5
            // bottom-centre. Any other id keeps the startPosition left by the previous spawn.
            isEvent = true;

            switch (positionId)
            {
                case 0:
                    startPosition.y = cameraBounds.topEdge + bound.x / 2;
                    startPosition.x = cameraBounds.leftEdge;
                    break;
                case 1:
                    startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                    startPosition.x = cameraBounds.leftEdge;
                    break;
                case 2:
                    startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                    startPosition.x = cameraBounds.rightEdge;
                    break;
                case 3:
                    startPosition.y = cameraBounds.topEdge + bound.x / 2;
                    startPosition.x = cameraBounds.rightEdge;
                    break;
                case 4:
                    startPosition.y = cameraBounds.topEdge + bound.x / 2;
                    startPosition.x = (cameraBounds.leftEdge + cameraBounds.rightEdge) / 2;
                    break;
                case 5:
                    startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                    startPosition.x = (cameraBounds.leftEdge + cameraBounds.rightEdge) / 2;
                    break;
                default:
                    break;
            }
        }

        // Turns the dragon so its local up axis points along the pot-to-start direction. For
        // example, a start straight above the pot gives atan2 = 90°, and 90 − 90 = 0°, so there is
        // no rotation. A zero vector has no angle and is skipped.
        Vector3 direction = startPosition - pot.transform.position;
        if (direction != Vector3.zero) {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            angle -= 90;
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        gameObject.transform.position = startPosition;

        // Drops tweens left from an earlier use of this pooled object before the new approach
        // starts.
        transform.DOKill();

        MoveIn(delayTime);

        // Each spawn restarts the rainbow from the first colour.
        if (IsRainbow) {
            currentColor = 0;
            spriteRenderer.color = rainbowColors[currentColor];
        }

    }

    private void SetEye()
    {
        if (isRitual) {
            spriteEye.sprite = eyeSprite[1];
        } else {
            spriteEye.sprite = eyeSprite[0];
        }
    }

    /// <summary>
    /// Attaches a pooled "MonsterCapture" object as a child. Renaming it "capture" is what lets
    /// DeleteCapture find it. SetEye reads isRitual as it stands, so the ritual eye appears only if
    /// isRitual was set before this call.
    /// </summary>
    public void CreateCapture() {
        GameObject monsterCapture = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>().GetObjectFromPool("MonsterCapture");
        SpriteRenderer captureRenderer = monsterCapture.GetComponent<SpriteRenderer>();
        captureRenderer.color = Color.white;
        monsterCapture.name = "capture";
        monsterCapture.transform.SetParent(this.gameObject.transform);
        monsterCapture.transform.localPosition = new Vector3(-0.3f, -0.75f, 0);
        monsterCapture.transform.localEulerAngles = Vector3.zero;

        SetEye();
    }

    public void DeleteCapture() 
    {
        // Clearing these flags here makes each Init start the dragon as a plain, unlit one.
        this.isRitual = false;
        this.isOnFire = false;
        Transform capture = this.transform.Find("capture");
        if (capture != null) {
            GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>().ReturnObjectToPool(capture.gameObject);
        }
    }

    public void HideRitual() {
        // An inactive dragon is already back in the pool, so Hide is not repeated.
        if (gameObject.activeInHierarchy) {
            Hide();
            this.isRitual = false;
            this.isOnFire = false;
        }
    }

    /*********** Add to ExplosionCollider ***********/
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "ExplosionCollider")
        {
            // On a normal hit, a rainbow dragon is removed at once for an ingredient, 10 score and
            // 15 credit. Any other dragon retreats and scores 5 plus 3 credit for an event spawn,
            // or 4 for a random one.
            if (!isRitual)
            {
                if (IsRainbow)
                {
                    gameLoop.CreateIngredient(transform.position, transform.position - pot.transform.position);

                    Hide();
                    gameManager.IncreaseScore(10);
                    gameManager.IncreaseCredit(15);
                    return;
                }
                // A retreating dragon ignores further hits.
                if (!isMoveIn)
                {
                    return;
                }
                MoveOut();
                if (isEvent)
                {
                    gameManager.IncreaseScore(5);
                    gameManager.IncreaseCredit(3);
                }else
                {
                    gameManager.IncreaseScore(4);
                }
            }
            else
            {
                // On a ritual dragon, the first hit sets it on fire and adds it to
                // ritualMonsterNumber; isOnFire makes later hits do nothing.
                if (!isOnFire)
                {
                    gameLoop.CreateFireOnMonster(transform);

                    gameLoop.ritualMonsterNumber += 1;

                    isOnFire = true;
                }
            }
        }
    }
    /************************************************/

    /*********** Move Animation ***********/
    public void MoveIn(float delayTime)
    {
        isActive = true;
        isMoveIn = true;

        // (pot − start).normalized × distance equals pot − start, so the target is one third of
        // the way in. A start 9 units from the pot stops 3 units along, 6 from the pot. The tween
        // takes SpeedNormalBabyDragon seconds, begins after delayTime, and only its completion
        // starts the flicking.
        transform.DOMove(
            startPosition + (pot.transform.position - startPosition).normalized * (Vector3.Distance(pot.transform.position, startPosition)) / 3
            , gameLoop.SpeedNormalBabyDragon)
            .SetEase(Ease.Linear)
            .OnComplete(FlickHelper)
            .SetDelay(delayTime);
    }

    void FlickHelper() {        
        StartCoroutine(Flick(4, 0.125f));
    }

    private IEnumerator Flick(int count, float interval) {
        // The loop runs count * 2 times and each pass waits twice, so Flick(4, 0.125f) lasts 8 ×
        // 0.25 = 2 seconds.
        for (int i = 0; i < count * 2; i++) {
            spriteRenderer.color = Color.white;
            yield return new WaitForSeconds(interval);
            spriteRenderer.color = flickColor;
            yield return new WaitForSeconds(interval);
        }

        spriteRenderer.color = Color.white;

        // After the blinking, the dragon tweens all the way to the pot over SpeedFastBabyDragon
        // seconds.
        transform.DOMove(pot.transform.position, gameLoop.SpeedFastBabyDragon);
    }
    

    public void MoveOut()
    {
        isMoveIn = false;
        // Stops the flashing too, so it cannot send the dragon back to the pot.
        StopAllCoroutines();
        transform.DOKill();
        // Turns the dragon around by 180° for the retreat.
        gameObject.transform.eulerAngles = new Vector3(0f, 0f, gameObject.transform.eulerAngles.z + 180f);
        transform.DOKill();
        // Reaching its start point pools the dragon through Hide.
        transform.DOMove(startPosition, gameLoop.SpeedNormalBabyDragon).OnComplete(Hide);
        
    }

    public void Hide()
    {
        // Cancels tweens, moves the object back to createPosition and hands it to
        // gameLoop.objPool.
        isActive = false;
        transform.DOKill();
        transform.position = createPosition;
        gameLoop.objPool.ReturnObjectToPool(this.gameObject);
    }
    /************************************/
}
