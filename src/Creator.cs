/*
 * Base spawner that builds objects in rows above a height index and frees those left far below.
 * For each index higher than the last, Spawn first returns stale objects to the pool and drops
 * them from the player's enemy lists, then spawns objectCreatePerRow rows heightPerObject apart.
 * Subclasses override SpawnRow to draw from the pool; the base version instantiates a random
 * prefab from objects. Start must have found the pool and player by tag before Spawn or DeleteAll
 * is called.
 */
using UnityEngine;
using System.Collections.Generic;
using MarchingBytes;

public class Creator : MonoBehaviour {

	protected const string NAME_CHICK			= "Chick";
	protected const string NAME_JELLY			= "Jelly";
	protected const string NAME_CLOUD			= "Sprite";
	public CameraBounds cameraBounds;
	public GameObject[] objects;
	public List<GameObject> previous;

	/// <summary>
	/// height 만큼 생성
	/// </summary>
	public int objectCreatePerRow;
	/// <summary>
	/// 오브젝트 생성 height값
	/// </summary>
	public int heightPerObject;
	/// <summary>
	/// height 이하 삭제
	/// </summary>
	public int heightToDelete;

	/// <summary>
	/// Starts at -1 so the first Spawn with any index of 0 or more runs; DeleteAll sets it back.
	/// </summary>
	protected int lastSpawnedBlock = -1;

	protected Vector3 _position;

	protected EasyObjectPool objPool;

	protected PlayerController player;
	// Use this for initialization
	void Start () {
		objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
	}

	public void Spawn(int index)
	{
		if (lastSpawnedBlock < index)
		{
			List<GameObject> delete = new List<GameObject>();
			foreach(GameObject obj in previous)
			{
				// An object is stale when destroyed or at or below index minus (rows times spacing
				// plus heightToDelete); e.g. index 100, 2 rows, spacing 10 and heightToDelete 5
				// removes y <= 75.
				if( obj == null || 
					(obj.transform.position.y <= (index - ((objectCreatePerRow * heightPerObject) + heightToDelete)) )
					)
				{
					// Stale entries are gathered and removed after the loop, since removing from
					// previous while enumerating it would throw.
					delete.Add(obj);
					if(obj != null)
					{
						objPool.ReturnObjectToPool(obj);
						// Removing the enemy from the matching player list stops the player
						// tracking a pooled object; the checks run in order and only the first
						// match is removed.
						if(obj.transform.FindChild(NAME_CHICK) != null)
						{
							if(obj.transform.FindChild(NAME_CHICK).GetComponent<ChickController>() != null)
							{
								player.ListChicks.Remove(obj.transform.FindChild(NAME_CHICK).GetComponent<ChickController>());
							}
						}
						else if(obj.GetComponent<Dragon>() != null)
						{
							player.ListDragons.Remove(obj.GetComponent<Dragon>());
						}
						else if(obj.transform.FindChild(NAME_JELLY) != null)
						{
							if(obj.transform.FindChild(NAME_JELLY).GetComponent<Jelly>() != null)
							{
								player.ListJellys.Remove(obj.transform.FindChild(NAME_JELLY).GetComponent<Jelly>());
							}
						}else if(obj.GetComponent<Meteor>() != null)
						{
							player.ListMeteors.Remove(obj.GetComponent<Meteor>());
						}
					}
				}
			}
			foreach (GameObject deleteObj in delete)
			{
				previous.Remove(deleteObj);	
			}
			delete.Clear();

			for (int i = 0; i < objectCreatePerRow; i++)
			{
				// Example: index 100, 3 rows and spacing 10 spawn at heights 100, 110 and 120.
				SpawnRow(index + (i * heightPerObject));
			}
			lastSpawnedBlock = index;
		}
	}

	virtual protected void SpawnRow(float height)
	{
		GameObject go = objects[Random.Range(0, objects.Length)];
		// Keeps the prefab's own z while x is random within the camera bounds.
		GameObject instance = GameObject.Instantiate(go,  new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), height, go.transform.position.z), Quaternion.identity);
		instance.transform.parent = this.transform;
		previous.Add(instance);
	}


	public void DeleteAll()
	{
		foreach(GameObject go in previous)
		{
			// Every tracked object goes back to the pool; children still under this transform
			// afterwards are destroyed.
			objPool.ReturnObjectToPool(go);
		}
		lastSpawnedBlock = -1;
		Debug.Log("previous " + previous.Count);
		previous.Clear();

		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
