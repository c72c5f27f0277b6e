/*
 * Replays the bat particles with a "BatsFly" sound every spawnTime seconds, unless the
 * grandparent's name contains "Static".
 */
using UnityEngine;

public class SpawnBats : MonoBehaviour
{
	public ParticleSystem bats;
	public float spawnTime = 3f;

	void Start()
	{
		if (!transform.parent.parent.name.Contains("Static"))
		{
			InvokeRepeating("SpawnBat", 1f, spawnTime);
		}
	}

	public void SpawnBat()
	{
		bats.Play();
		PersistentSingleton<SoundController>.Instance.PlaySound("BatsFly");
	}

	void OnDisable()
	{
		// Start runs only once, so re-enabling does not restart spawning.
		CancelInvoke();
	}
}
