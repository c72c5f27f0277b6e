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
			imgGlow.material.color = Color.white;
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
			// Kills tweens on the material, ending the FadeIn/FadeOut loop.
			DOTween.Kill(sprGlow.material);
		}
		else
		{
			DOTween.Kill(imgGlow.material);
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
			imgGlow.material.DOFade(1f, 1f).OnComplete(FadeOut);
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
			imgGlow.material.DOFade(0.5f, 1f).OnComplete(FadeIn);
		}
	}
}
