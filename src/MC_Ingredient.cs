/*
 * Moves one pooled ingredient sprite from a spawn point: it drifts outward, flies into the pot,
 * fades, and then returns itself to the game loop's object pool. Awake looks up the game loop,
 * game manager, pot and camera bounds by tag and records where the object was created. Init picks
 * a random sprite, rotates the object relative to the pot and starts the tween chain, whose
 * callback raises the loop's ingredient count just before Hide.
 */
using UnityEngine;
using DG.Tweening;

public class MC_Ingredient : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    /* Game */
    public int Type { get; set; }

    private GameLoopScript gameLoop;
    private MC_GameManager gameManager;

    private GameObject pot;

    private CameraBounds cameraBounds;
    private Vector3 bound;

    private Vector3 startPosition;
    private Vector3 createPosition;

    void Awake()
    {
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();

        pot = GameObject.FindGameObjectWithTag("Pot");

        if (cameraBounds == null)
        {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();
        }

        // A zero size means it has not been measured yet, so the sprite bounds are read only once.
        if (bound == Vector3.zero)
        {
            bound = transform.GetComponent<SpriteRenderer>().bounds.size;
        }

        createPosition = transform.position;
    }

    public void Init(Vector3 rainbowMonsterPosition, Vector3 direction)
    {
        // Integer Random.Range excludes the upper bound, so Type is always a valid sprite index.
        Type = Random.Range(0, sprites.Length);

        spriteRenderer.sprite = sprites[Type];

        spriteRenderer.color = Color.white;

        gameObject.transform.position = rainbowMonsterPosition;
        startPosition = rainbowMonsterPosition;

        // Stops transform tweens left over from an earlier use of this pooled object.
        transform.DOKill();

        // The angle of the spawn point from the pot is offset by 90 degrees so the sprite's up axis
        // lines up with that vector.
        Vector3 targetDir = startPosition - pot.transform.position;
        // Skips rotation when spawning exactly on the pot's position.
        if (targetDir != Vector3.zero)
        {
            float angle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
            angle -= 90f;
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        Float(direction);
    }

    private void Float(Vector3 direction)
    {
        Sequence Seq = DOTween.Sequence();

        // The whole trip takes 2 s: a 1 s drift of 2 units along the direction, 0.5 s into the
        // pot, then a 0.5 s fade.
        Seq.Append(transform.DOMove(gameObject.transform.position + direction.normalized * 2, 1.0f));
        Seq.Append(transform.DOMove(pot.transform.position, 0.5f));
        Seq.Append(spriteRenderer.DOFade(0, 0.5f));
        Seq.AppendCallback(gameLoop.IncreaseIngredients);
        Seq.OnComplete(Hide);
    }

    public void Hide()
    {
        transform.DOKill();
        // The object goes back to its creation position before re-entering the pool.
        transform.position = createPosition;

        gameLoop.objPool.ReturnObjectToPool(gameObject);
    }
}
