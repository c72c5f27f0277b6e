using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI alpha pulse that can be started and stopped at runtime, like ZoomInOutUI for the scale.
/// </summary>
public class FadeInOutUI : MonoBehaviour
{
    public float time = 0.8f;
    public bool active;
    public float fadeInAlpha = 1f;
    public float fadeOutAlpha = 0.3f;

    public void Move()
    {
        active = true;
        FadeOut();
    }

    public void Stop()
    {
        // The current tween completes before the loop halts.
        active = false;
    }

    public void FadeIn()
    {
        if (active)
        {
            GetComponent<Graphic>().DOFade(fadeInAlpha, time).OnComplete(FadeOut);
        }
    }

    public void FadeOut()
    {
        if (active)
        {
            GetComponent<Graphic>().DOFade(fadeOutAlpha, time).OnComplete(FadeIn);
        }
    }
}
