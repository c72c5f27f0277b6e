using UnityEngine;
using DG.Tweening;

/// <summary>
/// A cloud or planet of the GetHigh background, taken from the pool by BackgroundCreator, which calls
/// Fly on every use: it drifts slowly across the screen and back.
/// </summary>
public class BackgroundCloud : MonoBehaviour
{
	public float minTime = 8f;
	public float maxTime = 16f;

	public void Fly()
	{
		CameraBounds cameraBounds = Camera.main.GetComponent<CameraBounds>();
		// The drift left from an earlier use of the pooled object is dropped first; the new one heads
		// for the far edge.
		transform.DOKill();
		float target = transform.position.x > 0f ? cameraBounds.leftEdge : cameraBounds.rightEdge;
		transform.DOMoveX(target, Random.Range(minTime, maxTime)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}
}
