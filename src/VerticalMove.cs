/*
 * Bobs the object vertically with DOTween, moving by top then by bottom in turn, each finished
 * move starting the next while active is true.
 */
using DG.Tweening;
using UnityEngine;

public class VerticalMove : MonoBehaviour
{

    public float time;
    public bool active;
    public float top;
    public float bottom;
    private Vector3 topVector;
    private Vector3 bottomVector;

    void Start()
    {
        // Moves are relative, so with top 2 and bottom -2 each cycle ends back at the start.
        topVector = new Vector3(0, top, 0);
        bottomVector = new Vector3(0, bottom, 0);
        GoUp();
    }

    public void GoUp()
    {
        if (active)
        {
            this.transform.DOBlendableMoveBy(topVector, time).OnComplete(GoDown);
        }
    }

    public void GoDown()
    {
        if (active)
        {
            this.transform.DOBlendableMoveBy(bottomVector, time).OnComplete(GoUp);
        }
    }
}
