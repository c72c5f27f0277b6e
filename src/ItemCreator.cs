/*
 * Spawns one randomly chosen pooled power-up per row at a random x within the camera bounds.
 */
using UnityEngine;
using MarchingBytes;

public class ItemCreator : Creator
{
	enum Item
	{
		PU_Apple	= 0,
		PU_Bomb		= 1,
		PU_Credits	= 2,
		PU_Icecream	= 3,
		PU_Soda	= 4
	}

	override protected void SpawnRow(float height)
	{
		// Each enum name doubles as a pool key, and the range over the name count picks 0 to 4.
		Item type = (Item)Random.Range(0, System.Enum.GetNames(typeof(Item)).Length);
		Debug.Log(type.ToString());
		GameObject instance = objPool.GetObjectFromPool(type.ToString());

		instance.transform.position = new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), height, 0);
		instance.transform.parent = this.transform;

		previous.Add(instance);
	}
}
