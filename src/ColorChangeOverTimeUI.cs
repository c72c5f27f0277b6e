/*
 * Fades an image in at a gradient color, then, after a delay of id times half a second, tweens it
 * back and forth between the gradient's start and midpoint. Stop clears active, waits half a
 * second, kills the image's tweens and fades it out.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class ColorChangeOverTimeUI : MonoBehaviour {

	public bool active;
	public float speed;
	public float id;
	public Gradient gradient;
	public Image img;
	private int currentColor;
	public void Move()
	{
		Color color = gradient.Evaluate(1/id);
		color.a = 0;
		img.color = color;
		active = true;
		img.DOFade (1, 2).OnComplete(OnFadeInCompleted);
	}

	public void OnFadeInCompleted()
	{
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(MoveHelper());
		}
	}

	public IEnumerator MoveHelper()
	{
		yield return new WaitForSeconds(id * 0.5f);
		ChangeColor();
	}

	public void Stop()
	{
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(StopHelper());
		}
	}

	public IEnumerator StopHelper()
	{
		active = false;
		yield return new WaitForSeconds(0.5f);
		DOTween.Kill(img);
		img.DOFade(0,0.2f);
	}
	public void ChangeColor(){
		
		if(active)
		{
			// currentColor alternates 1, 0, 1, and so on, so the target swaps between
			// Evaluate(0.5) and Evaluate(0) until active is false.
			currentColor = (currentColor + 1) % 2;
			img.DOColor(gradient.Evaluate(currentColor* 0.5f), speed).OnComplete(ChangeColor);
		}
	}
}
