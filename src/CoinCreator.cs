/*
 * Spawns one pooled Coin per row at a random x within the camera bounds, parented here and
 * tracked.
 */
using UnityEngine;
using MarchingBytes;
public class CoinCreator : Creator
{
	private const string OBJ_NAME				= "Coin";

	override protected void SpawnRow(float height)
	{
		GameObject instance = objPool.GetObjectFromPool(OBJ_NAME);  

		instance.transform.position = new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), height, 0);
		instance.transform.parent = this.transform;

		previous.Add(instance);
	}
}
