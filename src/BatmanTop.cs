/*
 * Loops a breathing animation on a head and two whiskers: after a 3 s pause the head stretches and
 * the whiskers tilt 30° over 0.5 s, then they return over 0.5 s. MoveOut and MoveIn call each
 * other through OnComplete for as long as active is true.
 */
using DG.Tweening;

using UnityEngine;

public class BatmanTop : MonoBehaviour
{
    public bool active;
    public float moveTime;

    public RectTransform head;
    public RectTransform whisker1;
    public RectTransform whisker2;
    Sequence seqMoveOut;
    Sequence seqMoveIn;
    // Use this for initialization
    public void Start()
    {
        // Objects whose grandparent name contains "Static" never start the loop.
        if (!transform.parent.parent.name.Contains("Static"))
        {
            MoveOut();
        }
    }

    public void MoveOut()
    {
        if (active == true)
        {
            seqMoveOut = DOTween.Sequence();
            seqMoveOut.AppendInterval(3);
            seqMoveOut.Append(head.DOScaleY(1.1f, 0.5f));
            seqMoveOut.Join(whisker1.DORotateQuaternion(Quaternion.Euler(0, 0, 30), 0.5f));
            seqMoveOut.Join(whisker2.DORotateQuaternion(Quaternion.Euler(0, -180, 30), 0.5f)).OnComplete(MoveIn);
        }
    }

    public void MoveIn()
    {
        if (active == true)
        {
            seqMoveIn = DOTween.Sequence();
            seqMoveIn.Append(head.DOScaleY(1f, 0.5f));
            seqMoveIn.Join(whisker1.DORotateQuaternion(Quaternion.Euler(0, 0, 0), 0.5f));
            seqMoveIn.Join(whisker2.DORotateQuaternion(Quaternion.Euler(0, -180, 0), 0.5f)).OnComplete(MoveOut);
        }
    }
}
