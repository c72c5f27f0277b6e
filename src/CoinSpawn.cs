/*
 * Launches the object with a random upward impulse, destroys it five seconds later, and spawns a
 * puff effect where it vanished.
 */
using UnityEngine;

public class CoinSpawn : MonoBehaviour
{
	public Rigidbody2D rigid2D;
	public RectTransform effectCloudPuff;
	
	public void PopOut()
	{
		float randomX = Random.Range(-4f, 4f);
		float randomY = Random.Range(4f, 10f);
		rigid2D.AddForce(new Vector3(randomX, randomY), ForceMode2D.Impulse);
		Destroy(gameObject,5f);
	}
	
	void OnDestroy()
	{
		Instantiate(effectCloudPuff, gameObject.transform.position, Quaternion.identity);
	}
}
