/*
 * Fills each row with one pooled background cloud or planet at a random x inside the camera
 * bounds, then sets it flying.
 */
using UnityEngine;
using MarchingBytes;

public class BackgroundCreator : Creator
{
	string[] objNames = {"BgCloud1", "BgCloud2", "BgPlanet"};

	override protected void SpawnRow(float height)
	{
		int heigh = (int)height / 5;
		string objName = "";
		if(heigh > 500)
		{
			objName = objNames[Random.Range(0, objNames.Length)];
		}else
		{
			// Integer Random.Range excludes its upper bound, so Length-1 leaves out BgPlanet until
			// (int)height/5 exceeds 500, i.e. height 2505 or more.
			objName = objNames[Random.Range(0, objNames.Length-1)];
		}

		GameObject instance = objPool.GetObjectFromPool(objName);  

		instance.transform.position = new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), height, 0);
		instance.transform.parent = this.transform;
		instance.GetComponent<BackgroundCloud>().Fly();
		previous.Add(instance);
	}
}
