/*
 * Slides img1 and img2 out by their distances after a 5 s pause, then back after a 1 s pause. The
 * completion of each phase starts the other, so the motion loops while active stays true.
 */
using UnityEngine;
using DG.Tweening;

public class IronmanTop : MonoBehaviour {
	public bool active;
	public float moveTime;
	public RectTransform img1;
	public RectTransform img2;

	public float img1Distance;
	public float img2Distance;
	Sequence seqMoveOut;
	Sequence seqMoveIn;

	// Use this for initialization
	public void Start () {
		if(!gameObject.transform.parent.parent.name.Contains("Static")){
			MoveOut();
		}
	}

	public void MoveOut(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			// Targets use the current localPosition when the sequence is built: from y 0 with
			// distance 50 it moves to 50, and MoveIn, built after that finishes, returns it to 0.
			seqMoveOut.Append(img1.DOLocalMoveY(img1.localPosition.y+img1Distance, moveTime));
			seqMoveOut.Join(img2.DOLocalMoveY(img2.localPosition.y+img2Distance, moveTime).OnComplete(MoveIn));
		}
	}
	
	public void MoveIn(){
		if(active){
			seqMoveIn= DOTween.Sequence();
			seqMoveIn.AppendInterval(1f);
			seqMoveIn.Append(img1.DOLocalMoveY(img1.localPosition.y-img1Distance, moveTime));
			seqMoveIn.Join(img2.DOLocalMoveY(img2.localPosition.y-img2Distance, moveTime).OnComplete(MoveOut));
		}
	}
}
