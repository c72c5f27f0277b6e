using UnityEngine;

/// <summary>
/// Sound of the demo game (tag SoundManager): one looping music source and one source for the
/// short effects.
/// </summary>
public class SoundManagerScript : MonoBehaviour {
	public AudioSource musicSource, effectSource;
	public AudioClip clickSound, gameMusic, gameOverSound, awardSound;

	public void playClickSound(){
		effectSource.PlayOneShot (clickSound);
	}

	public void playGameMusic(){
		musicSource.clip = gameMusic;
		musicSource.loop = true;
		musicSource.Play ();
	}

	/// <summary>
	/// The music stops for the game-over jingle.
	/// </summary>
	public void playGameOver(){
		musicSource.Stop ();
		effectSource.PlayOneShot (gameOverSound);
	}

	public void playAwardSound(){
		effectSource.PlayOneShot (awardSound);
	}
}
