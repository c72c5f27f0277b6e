using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pooled slime: crawls to the pot from a random screen edge; a hit sends it back the way it
/// came, and it returns to the pool.
/// </summary>
public class MC_Slime : MonoBehaviour
{
    private GameLoopScript gameLoop;

    private GameObject pot;

    private CameraBounds cameraBounds;
    private Vector3 bound;

    private Vector3 startPosition;
    private Vector3 createPosition;

    void Awake()
    {
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
        pot = GameObject.FindGameObjectWithTag("Pot");

        if (cameraBounds == null)
        {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();
        }

        if (bound == Vector3.zero)
        {
            bound = transform.GetComponent<SpriteRenderer>().bounds.size;
        }

        // The spawn spot of this pooled object; Hide puts it back here before pooling.
        createPosition = transform.position;
    }

    public void Init()
    {
        if (!gameLoop.gameStarted)
        {
            return;
        }

        // Starts just outside a random edge: left or right at a random height, or top or bottom
        // at a random width.
        if (Random.Range(0, 2) == 0)
        {
            startPosition.x = Random.Range(0, 2) == 0 ? (cameraBounds.leftEdge - bound.x / 2) : (cameraBounds.rightEdge + bound.x / 2);
            startPosition.y = Random.Range(cameraBounds.bottomEdge, cameraBounds.topEdge);
        }
        else
        {
            startPosition.y = Random.Range(0, 2) == 0 ? (cameraBounds.topEdge + bound.y / 2) : (cameraBounds.bottomEdge - bound.y / 2);
            startPosition.x = Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge);
        }

        // Points the sprite's up axis away from the pot.
        Vector3 distance = startPosition - pot.transform.position;
        if (distance != Vector3.zero)
        {
            float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg - 90;
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        gameObject.transform.position = startPosition;

        transform.DOKill();
        transform.DOMove(pot.transform.position, gameLoop.SpeedCharcoal);
    }

    public void MoveOut()
    {
        transform.DOKill();
        gameObject.transform.eulerAngles = new Vector3(0f, 0f, gameObject.transform.eulerAngles.z + 180f);
        transform.DOMove(startPosition, gameLoop.SpeedCharcoal).OnComplete(Hide);
    }

    public void Hide()
    {
        transform.DOKill();
        transform.position = createPosition;
        gameLoop.objPool.ReturnObjectToPool(gameObject);
    }
}
