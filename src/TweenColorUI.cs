/*
 * Cycles the attached Image's color between color1 and color2 with DOTween, each completed fade
 * starting the opposite one while active stays true.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class TweenColorUI : MonoBehaviour
{
    public float time;
    public bool active;
    public Color color1;
    public Color color2;
    private Image img;

    private void Start()
    {
        img = GetComponent<Image>();
        // Without an Image no loop starts and img stays null.
        if (img != null)
        {
            ChangeColor1();
        }
    }

    public void ChangeColor1()
    {
        if (active)
        {
            img.DOColor(color1, time).OnComplete(ChangeColor2);
        }
    }

    public void ChangeColor2()
    {
        if (active)
        {
            img.DOColor(color2, time).OnComplete(ChangeColor1);
        }
    }
}
