using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialGlow : MonoBehaviour 
{
	public bool isSprite;
	public Image imgGlow;
	public SpriteRenderer sprGlow;
	
	void Start()
	{
		if (isSprite)
		{
			// Reading material gives this renderer its own copy, so fades affect only it.
			sprGlow.material.color = Color.white;
		}
		else
		{
			// An image without its own material shares the default one, so the image's colour
			// is faded instead.
			imgGlow.color = Color.white;
		}
	}
	
	public void StartColor()
	{
		FadeOut();
	}
	
	public void Stop()
	{
		if (isSprite)
		{
			// Kills the fade tweens, ending the FadeIn/FadeOut loop.
			DOTween.Kill(sprGlow.material);
		}
		else
		{
			DOTween.Kill(imgGlow);
		}
	}
	
	private void FadeIn()
	{
		if (isSprite)
		{
			sprGlow.material.DOFade(1f, 1f).OnComplete(FadeOut);
		}
		else
		{
			imgGlow.DOFade(1f, 1f).OnComplete(FadeOut);
		}
	}
	/// <summary>
	/// Alpha alternates between 0.5 and 1, one second each way, until Stop.
	/// </summary>
	private void FadeOut()
	{
		if (isSprite)
		{
			sprGlow.material.DOFade(0.5f, 1f).OnComplete(FadeIn);
		}
		else
		{
			imgGlow.DOFade(0.5f, 1f).OnComplete(FadeIn);
		}
	}
}
