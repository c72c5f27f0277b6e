/*
 * Pulses only the Y scale between zoomInSize and zoomOutSize, each finished DOTween tween starting
 * the other.
 */
using DG.Tweening;
using UnityEngine;


public class TweenColor : MonoBehaviour
{
    public float time;
    /// <summary>
    /// Read only when a leg starts, so clearing it lets the current tween finish and then stops.
    /// </summary>
    public bool active;
    public float zoomInSize;
    public float zoomOutSize;

    void Start()
    {
        ZoomIn();
    }

    public void ZoomIn()
    {
        if (active)
        {
            this.transform.DOScaleY(zoomInSize, time).OnComplete(ZoomOut);
        }
    }

    public void ZoomOut()
    {
        if (active)
        {
            this.transform.DOScaleY(zoomOutSize, time).OnComplete(ZoomIn);
        }
    }
}
