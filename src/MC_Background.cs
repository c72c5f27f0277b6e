/*
 * Flashes two overlay sprites above the background: both start fully transparent, and MakeItHot
 * plays one queued tween sequence of red pulses followed by light pulses.
 */
using UnityEngine;
using DG.Tweening;

public class MC_Background : MonoBehaviour
{

    public SpriteRenderer layerRed;
    public SpriteRenderer layerLight;
    public float lightSpeed;
    public float redSpeed;

    Color transparent = new Color32(255, 255, 255, 0);

    // Use this for initialization
    void Start()
    {
        layerRed.color = transparent;
        layerLight.color = transparent;
    }

    public void MakeItHot()
    {
        // Appended tweens run one after another: two red fades up to 0.4 alpha and back, each step
        // taking redSpeed seconds, then two full light flashes at lightSpeed.
        var sequence = DOTween.Sequence();
        sequence.Append(layerRed.DOFade(0.4f, redSpeed));
        sequence.Append(layerRed.DOFade(0f, redSpeed));
        sequence.Append(layerRed.DOFade(0.4f, redSpeed));
        sequence.Append(layerRed.DOFade(0f, redSpeed));
        sequence.Append(layerLight.DOFade(1f, lightSpeed));
        sequence.Append(layerLight.DOFade(0f, lightSpeed));
        sequence.Append(layerLight.DOFade(1f, lightSpeed));
        sequence.Append(layerLight.DOFade(0f, lightSpeed));
    }

}
