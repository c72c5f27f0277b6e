/*
 * Loops a three-part slash effect by chaining two DOTween sequences. MoveOut waits 2 s and then
 * shows slash1, slash2 and slash3 0.2 s apart. When it completes, MoveIn waits 0.6 s, hides all
 * three at once and starts MoveOut again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WolverineSlash : MonoBehaviour
{
    public RectTransform slash1, slash2, slash3;
    Sequence seqMoveOut;
    Sequence seqMoveIn;
    // Use this for initialization
    void Start () {
        // Starts only when the grandparent's name lacks "Static".
        if (!transform.parent.parent.name.Contains("Static")) {
            MoveOut();
        }
    }

    public void MoveOut() {
        seqMoveOut = DOTween.Sequence();
        seqMoveOut.AppendInterval(2f);
        seqMoveOut.AppendCallback(()=> {
            slash1.gameObject.SetActive(true);
        });
        seqMoveOut.AppendInterval(0.2f);
        seqMoveOut.AppendCallback(()=> {
            slash2.gameObject.SetActive(true);
        });
        seqMoveOut.AppendInterval(0.2f);
        seqMoveOut.AppendCallback(()=> {
            slash3.gameObject.SetActive(true);
        });

        seqMoveOut.OnComplete(MoveIn);
    }
    public void MoveIn()
    {
        seqMoveIn = DOTween.Sequence();
        seqMoveIn.AppendInterval(0.6f);
        seqMoveIn.AppendCallback(()=> {
            slash1.gameObject.SetActive(false);
        });
        seqMoveIn.AppendCallback(()=> {
            slash2.gameObject.SetActive(false);
        });
        seqMoveIn.AppendCallback(()=> {
            slash3.gameObject.SetActive(false);
        });
        // The two sequences start each other on completion, so the loop keeps going until
        // OnDestroy kills the current one; one round takes 2.4 s plus 0.6 s, 3 s in all.
        seqMoveIn.OnComplete(MoveOut);
    }

    // The sequences have no target, so they end with this object only when killed here.
    void OnDestroy()
    {
        if (seqMoveOut != null) seqMoveOut.Kill();
        if (seqMoveIn != null) seqMoveIn.Kill();
    }
}
