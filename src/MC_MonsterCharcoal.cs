/*
 * Runs one pooled charcoal enemy. Init spawns it just outside the camera view, either past a side
 * edge in the top or bottom quarter of the screen or past the top or bottom edge at a random x,
 * faces it relative to the pot and tweens it straight to the pot. An explosion trigger hit gives a
 * score award, hides it and returns it to gameLoop's pool; a ritual charcoal is set on fire once
 * instead. A rainbow variant cycles colours every frame in Update and gives an ingredient plus
 * extra score and credit when hit.
 */
using UnityEngine;
using DG.Tweening;
using MarchingBytes;

public class MC_MonsterCharcoal : MonoBehaviour {
    public Sprite[] eyeSprite;
    public bool isMoveIn
    {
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
    /// <summary>
    /// Read from this object in Awake; Update, Init and CreateCapture recolour it.
    /// </summary>
    private SpriteRenderer spriteRenderer;
    private SpriteRenderer spriteEye;

    protected bool startMoving;
    protected Vector3 target;

    private CameraBounds cameraBounds;
    private bool isSide;
    private bool isLeft;
    private bool isTop;

    private Vector3 bound;
    private Vector3 startPosition;

    /// <summary>
    /// World height between the camera's top and bottom edges; it sizes the side-spawn y bands.
    /// </summary>
    private float cameraHeight;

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

    private int currentColor;

    private float colorDuration = 0.2f;

    private float colorLerpControl;

    private Vector3 createPosition;

    void Awake() {
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();
        pot = GameObject.FindGameObjectWithTag("Pot");
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        spriteEye = transform.Find("Eye").GetComponent<SpriteRenderer>();

        if (cameraBounds == null) {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();

            // Measured once, from the edges as they are at Awake.
            cameraHeight = Mathf.Abs(cameraBounds.topEdge - cameraBounds.bottomEdge);
        }

        if (bound == Vector3.zero) {
            bound = transform.GetComponent<SpriteRenderer>().bounds.size;
        }

        createPosition = transform.position;
    }

    public void Update() {
        if (IsRainbow) {
            // t rises each frame until Color.Lerp clamps to the exact target; the equality check
            // then resets t and advances the index, wrapping after the last colour.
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

    public void Init()
    {
        if (!gameLoop.gameStarted) {
            return;
        }

        spriteRenderer.color = Color.white;
        DeleteCapture();
        SetEye();

        // One coin flip picks side or top/bottom and a second picks which edge, so each of the
        // four edges has a one-in-four chance.
        isSide = UnityEngine.Random.Range(0, 2) == 0;
        if (isSide)
        {
            isLeft = UnityEngine.Random.Range(0, 2) == 0;
        }
        else
        {
            isTop = UnityEngine.Random.Range(0, 2) == 0;
        }

        if (isSide)
        {
            startPosition.x = isLeft ? (cameraBounds.leftEdge - bound.x / 2) : (cameraBounds.rightEdge + bound.x / 2);
            startPosition.y = UnityEngine.Random.Range(cameraBounds.topEdge, cameraBounds.bottomEdge);
            // y lands in the top or bottom quarter of the view. With edges 5 and −5 (height 10),
            // it falls in [2.5, 5] or [−5, −2.5].
            startPosition.y = (UnityEngine.Random.Range(0, 2) == 0) ? (UnityEngine.Random.Range(cameraBounds.topEdge - cameraHeight / 4, cameraBounds.topEdge)) : (UnityEngine.Random.Range(cameraBounds.bottomEdge, cameraBounds.bottomEdge + cameraHeight / 4));
        }
        else
        {
            // Past the top or bottom edge by half the sprite width, at a random x.
            startPosition.y = isTop ? (cameraBounds.topEdge + bound.x / 2) : (cameraBounds.bottomEdge - bound.x / 2);
            startPosition.x = UnityEngine.Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge);
        }

        // Local up is turned to the pot-to-start direction. For example, a start directly right of
        // the pot gives 0° − 90° = −90°.
        Vector3 direction = startPosition - pot.transform.position;
        if (direction != Vector3.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            angle -= 90;
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        gameObject.transform.position = startPosition;

        // Cancels tweens left from the previous use before MoveIn.
        transform.DOKill();

        MoveIn();

        if (IsRainbow) {
            currentColor = 0;
            spriteRenderer.color = rainbowColors[currentColor];
        }
    }

    private void SetEye() {
        if (isRitual) {
            spriteEye.sprite = eyeSprite[1];
        } else {
            spriteEye.sprite = eyeSprite[0];
        }
    }

    public void CreateCapture() {
        GameObject monsterCapture = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>().GetObjectFromPool("MonsterCapture");
        SpriteRenderer captureRenderer = monsterCapture.GetComponent<SpriteRenderer>();
        captureRenderer.color = Color.white;
        monsterCapture.name = "capture";
        monsterCapture.transform.SetParent(this.gameObject.transform);
        // Local offset of the capture marker; the name "capture" is what DeleteCapture searches
        // for.
        monsterCapture.transform.localPosition = new Vector3(0, -0.5f, 0);
        monsterCapture.transform.localEulerAngles = Vector3.zero;

        SetEye();
    }

    public void DeleteCapture() 
    {
        // Clearing ritual state here makes each Init start the charcoal plain.
        this.isRitual = false;
        this.isOnFire = false;
        Transform capture = this.transform.Find("capture");
        if (capture != null) {
            GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>().ReturnObjectToPool(capture.gameObject);
        }
    }

    public void HideRitual() 
    {
        if (gameObject.activeInHierarchy)
        {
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
            // A non-ritual hit always ends in Hide. A rainbow charcoal also gives an ingredient,
            // 10 score and 15 credit; a plain one gives 2 score.
            if (!isRitual)
            {
                if (IsRainbow)
                {
                    gameLoop.CreateIngredient(transform.position, transform.position - pot.transform.position);
      
                    gameManager.IncreaseScore(10);
                    gameManager.IncreaseCredit(15);
                }
                else
                {
                    gameManager.IncreaseScore(2);
                }
                      
                Hide();
                
            }else
            {
                // The first hit on a ritual charcoal lights it and counts it; isOnFire makes later
                // hits do nothing.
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
    public void MoveIn()
    {
        isActive = true;
        // One tween covers the whole way to the pot in SpeedCharcoal seconds; isMoveIn is not set
        // here.
        transform.DOMove(pot.transform.position, gameLoop.SpeedCharcoal);
    }

    public void MoveOut()
    {
        transform.DOKill();
        gameObject.transform.eulerAngles = new Vector3(0f, 0f, gameObject.transform.eulerAngles.z + 180f);
        transform.DOKill();
        // Turned around 180° and tweened back to startPosition, after which Hide pools it.
        transform.DOMove(startPosition, gameLoop.SpeedCharcoal).OnComplete(Hide);
        
    }

    public void Hide()
    {
        isActive = false;
        transform.DOKill();
        // Parks the object at its Awake position before returning it to gameLoop.objPool.
        transform.position = createPosition;
        gameLoop.objPool.ReturnObjectToPool(this.gameObject);
    }
    /************************************/
}
