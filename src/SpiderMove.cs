/*
 * Plays one randomly chosen image animation at a time, forever. Start picks a number from 1 to 7,
 * GetSpider routes it to the matching MoveOutN, and each MoveOutN builds a DOTween sequence that
 * moves that image from its resting spot to a target marker, turns it, and brings it back. The
 * sequence's completion calls generatSpider again, so the picks chain one after another with one
 * sequence at a time held in seqMoveOut. The chain stops if active is false when the next MoveOutN
 * runs.
 */
using UnityEngine;
using DG.Tweening;
using MarchingBytes;
public class SpiderMove : MonoBehaviour {
	public bool active;
	public float moveTime;
	public RectTransform img1;
	public RectTransform img2;
	public RectTransform img3;
	public RectTransform img4;
	public RectTransform img5;
	public RectTransform img6;
	public RectTransform img7;
	
	public RectTransform img1Old;
	public RectTransform img2Old;
	public RectTransform img3Old;
	public RectTransform img4Old;
	public RectTransform img5Old;
	public RectTransform img6Old;
	public RectTransform img7Old;
	
	public RectTransform img1New;
	public RectTransform img2New;
	public RectTransform img3New;
	public RectTransform img4New;
	public RectTransform img5New;
	public RectTransform img6New;
	public RectTransform img7New;
	
	Sequence seqMoveOut;
	
	/// <summary>
	/// These are the values the random pick draws from, and GetSpider has cases only for 1 through
	/// 7.
	/// </summary>
	int[] spider = new int[7]{1,2,3,4,5,6,7};
	int[] weights;
	int   weightTotal;
	// Use this for initialization
	public void Start () {
		// Objects whose grandparent's name contains "Static" never start the loop, and the check
		// needs a grandparent to exist.
		if(!gameObject.transform.parent.parent.name.Contains("Static")){

			generatSpider();
		}
	}

	public void generatSpider(){
		// The integer Range excludes its upper bound, so the index is 0 to 6 and the value is 1 to
		// 7, each equally likely.
		GetSpider(spider[UnityEngine.Random.Range(0,spider.Length)]);

	}
	
	public void GetSpider(int spider) {
		Debug.Log(spider);
		switch (spider) {
		case 1: {
			MoveOut1();
		}
			break;
		case 2: {
			MoveOut2();
		}
			break;
		case 3: {
			MoveOut3();
		}
			break;
		case 4: {
			MoveOut4();
		}
			break;
		case 5: {
			MoveOut5();
		}
			break;
		case 6: {
			MoveOut6();
		}
			break;
		case 7: {
			MoveOut7();
		}
			break;

		// Re-rolls when the value has no case, which the array as set never produces.
		default:
			generatSpider();
			break;
		}
	}
	
	
	/// <summary>
	/// Timeline for one pick: a 5 s wait, a move to img1New over moveTime, a 1 s turn, a 1 s hold,
	/// a move back to img1Old over moveTime, then a 0.1 s turn back. With moveTime 1 that is 9.1 s
	/// before the next pick. If active is false, nothing is built and generatSpider is never called
	/// again.
	/// </summary>
	public void MoveOut1(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			// Target coordinates are read from the marker when the sequence is built, and
			// localPosition is copied across, so the image lands on the marker only if both share
			// a parent.
			seqMoveOut.Append(img1.DOLocalMoveY(img1New.localPosition.y, moveTime));
			seqMoveOut.Join(img1.DOLocalMoveX(img1New.localPosition.x, moveTime));
			seqMoveOut.Append(img1.DORotateQuaternion(Quaternion.Euler(0, 0, -267), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img1.DOLocalMoveY(img1Old.localPosition.y, moveTime));
			seqMoveOut.Join(img1.DOLocalMoveX(img1Old.localPosition.x, moveTime));
			// OnComplete is attached to the whole sequence that Append returns, not to the
			// rotation tween, so the next pick starts after every step ends.
			seqMoveOut.Append(img1.DORotateQuaternion(Quaternion.Euler(0, 0, -87), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	/// <summary>
	/// Same steps as MoveOut1 but with image 2, its markers and its own angles; MoveOut3 to
	/// MoveOut7 follow the same pattern.
	/// </summary>
	public void MoveOut2(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img2.DOLocalMoveY(img2New.localPosition.y, moveTime));
			seqMoveOut.Join(img2.DOLocalMoveX(img2New.localPosition.x, moveTime));
			seqMoveOut.Append(img2.DORotateQuaternion(Quaternion.Euler(0, 0, 139), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img2.DOLocalMoveY(img2Old.localPosition.y, moveTime));
			seqMoveOut.Join(img2.DOLocalMoveX(img2Old.localPosition.x, moveTime));
			seqMoveOut.Append(img2.DORotateQuaternion(Quaternion.Euler(0, 0, 318), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	public void MoveOut3(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img3.DOLocalMoveY(img3New.localPosition.y, moveTime));
			seqMoveOut.Join(img3.DOLocalMoveX(img3New.localPosition.x, moveTime));
			seqMoveOut.Append(img3.DORotateQuaternion(Quaternion.Euler(0, 0, 168), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img3.DOLocalMoveY(img3Old.localPosition.y, moveTime));
			seqMoveOut.Join(img3.DOLocalMoveX(img3Old.localPosition.x, moveTime));
			seqMoveOut.Append(img3.DORotateQuaternion(Quaternion.Euler(0, 0, 11), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	public void MoveOut4(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img4.DOLocalMoveY(img4New.localPosition.y, moveTime));
			seqMoveOut.Join(img4.DOLocalMoveX(img4New.localPosition.x, moveTime));
			seqMoveOut.Append(img4.DORotateQuaternion(Quaternion.Euler(0, 0, 130), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img4.DOLocalMoveY(img4Old.localPosition.y, moveTime));
			seqMoveOut.Join(img4.DOLocalMoveX(img4Old.localPosition.x, moveTime));
			seqMoveOut.Append(img4.DORotateQuaternion(Quaternion.Euler(0, 0, 50), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	public void MoveOut5(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img5.DOLocalMoveY(img5New.localPosition.y, moveTime));
			seqMoveOut.Join(img5.DOLocalMoveX(img5New.localPosition.x, moveTime));
			seqMoveOut.Append(img5.DORotateQuaternion(Quaternion.Euler(0, 0, 273), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img5.DOLocalMoveY(img5Old.localPosition.y, moveTime));
			seqMoveOut.Join(img5.DOLocalMoveX(img5Old.localPosition.x, moveTime));
			seqMoveOut.Append(img5.DORotateQuaternion(Quaternion.Euler(0, 0, 94), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	public void MoveOut6(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img6.DOLocalMoveY(img6New.localPosition.y, moveTime));
			seqMoveOut.Join(img6.DOLocalMoveX(img6New.localPosition.x, moveTime));
			seqMoveOut.Append(img6.DORotateQuaternion(Quaternion.Euler(0, 0, 353), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img6.DOLocalMoveY(img6Old.localPosition.y, moveTime));
			seqMoveOut.Join(img6.DOLocalMoveX(img6Old.localPosition.x, moveTime));
			seqMoveOut.Append(img6.DORotateQuaternion(Quaternion.Euler(0, 0, 173), 0.1f)).OnComplete(generatSpider);
		}
	}
	
	public void MoveOut7(){
		if(active){
			seqMoveOut = DOTween.Sequence();
			seqMoveOut.AppendInterval(5f);
			seqMoveOut.Append(img7.DOLocalMoveY(img7New.localPosition.y, moveTime));
			seqMoveOut.Join(img7.DOLocalMoveX(img7New.localPosition.x, moveTime));
			seqMoveOut.Append(img7.DORotateQuaternion(Quaternion.Euler(0, 0, 45), 1.0f));
			seqMoveOut.AppendInterval(1f);
			seqMoveOut.Append(img7.DOLocalMoveY(img7Old.localPosition.y, moveTime));
			seqMoveOut.Join(img7.DOLocalMoveX(img7Old.localPosition.x, moveTime));
			seqMoveOut.Append(img7.DORotateQuaternion(Quaternion.Euler(0, 0, -135), 0.1f)).OnComplete(generatSpider);
		}
	}


}
