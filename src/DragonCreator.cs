/*
 * Spawns one pooled Dragon per row at a random x within the camera bounds, parented here and
 * tracked in previous.
 */
using UnityEngine;
using MarchingBytes;
public class DragonCreator : Creator
{
	private const string OBJ_NAME				= "Dragon";

	override protected void SpawnRow(float height)
	{
		GameObject instance = objPool.GetObjectFromPool(OBJ_NAME);  

		instance.transform.position = new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), height, 0);
		instance.transform.parent = this.transform;

		previous.Add(instance);
	}
}
