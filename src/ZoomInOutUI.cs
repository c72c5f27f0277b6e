/*
 * Pulses a UI element's scale between zoomInSize and zoomOutSize with DOTween, each completed
 * tween starting the other; Move restarts the loop and Stop ends it.
 */
using DG.Tweening;
using UnityEngine;


public class ZoomInOutUI : MonoBehaviour
{
    public float time;
    public bool active;
    public float zoomInSize;
    public float zoomOutSize;
    private RectTransform rectTransform;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        ZoomIn();
    }

    public void Move()
    {
        active = true;
        ZoomIn();
    }

    public void Stop()
    {
        // The current tween still finishes; only the next leg is skipped.
        active = false;
    }

    public void ZoomIn()
    {
        if (active)
        {
            rectTransform.DOScale(zoomInSize, time).OnComplete(ZoomOut);
        }
    }

    public void ZoomOut()
    {
        if (active)
        {
            rectTransform.DOScale(zoomOutSize, time).OnComplete(ZoomIn);
        }
    }
}
