/*
 * Swings a UI element between two anchored positions with DOTween, each finished tween starting
 * the other; Move and Stop turn the loop on and off.
 */
using DG.Tweening;
using UnityEngine;

public class VerticalMoveUI : MonoBehaviour
{

    public float time;
    public bool active;
    public float top;
    public float bottom;
    private RectTransform rectTransform;
    private Vector2 topPos;
    private Vector2 bottomPos;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // Targets are absolute offsets from the start, e.g. y 100, top 20 and bottom -20 give 120
        // and 80.
        topPos = new Vector2(0, top) + rectTransform.anchoredPosition;
        bottomPos = new Vector2(0, bottom) + rectTransform.anchoredPosition;
        GoUp();
    }

    public void Move()
    {
        active = true;
        GoUp();
    }

    public void Stop()
    {
        active = false;
    }

    public void GoUp()
    {
        if (active)
        {
            rectTransform.DOAnchorPos(topPos, time).OnComplete(GoDown);
        }
    }

    public void GoDown()
    {
        if (active)
        {
            rectTransform.DOAnchorPos(bottomPos, time).OnComplete(GoUp);
        }
    }
}
