/*
 * Pulses the object's uniform scale between zoomInSize and zoomOutSize with DOTween, each
 * completed tween starting the other until active is false.
 */
using DG.Tweening;
using UnityEngine;


public class ZoomInOut : MonoBehaviour
{
    public float time;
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
            this.transform.DOScale(zoomInSize, time).OnComplete(ZoomOut);
        }
    }

    public void ZoomOut()
    {
        if (active)
        {
            this.transform.DOScale(zoomOutSize, time).OnComplete(ZoomIn);
        }
    }
}
