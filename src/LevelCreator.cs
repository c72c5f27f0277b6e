using UnityEngine;
using System.Collections.Generic;
using MarchingBytes;

/// <summary>
/// Builds the GetHigh level as the player climbs. The level is cut into blocks of blockHeight; the
/// block the player is in and the one above it are handed to the creators, each of which spawns a
/// block once and culls what has fallen far below. Clouds, coins and the background start at the
/// base; enemies and power-ups from the second block, a meteor a block from the third. What the
/// creators spawn is set going here (clouds and jellies get their movement and Init, chicks their
/// Init), and every enemy goes on the player's lists. Heights count from the base at y 0.
/// </summary>
public class LevelCreator : MonoBehaviour
{
	private const string NAME_CLOUD		= "Sprite";
	private const string NAME_CHICK		= "Chick";
	private const string NAME_JELLY		= "Jelly";
	private const string NAME_METEOR	= "Meteor";

	public PlayerController player;
	public Creator cloudCreator;
	public CoinCreator coinCreator;
	public BackgroundCreator backgroundCreator;
	public ChickCreator chickCreator;
	public JellyCreator jellyCreator;
	public DragonCreator dragonCreator;
	public ItemCreator itemCreator;
	public Transform topPlayerMark;
	public int blockHeight = 40;

	private int lastBlock = -1;
	private EasyObjectPool objPool;
	private CameraBounds cameraBounds;

	void Start()
	{
		objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();
		cameraBounds = Camera.main.GetComponent<CameraBounds>();
	}

	void Update()
	{
		int block = Mathf.Max(0, (int)(player.transform.position.y / blockHeight)) * blockHeight;
		SpawnBlock(block);
		SpawnBlock(block + blockHeight);
	}

	/// <summary>Puts the all-time best's mark at its height.</summary>
	public void SetTopPlayerMark(float height)
	{
		topPlayerMark.position = new Vector3(topPlayerMark.position.x, height, topPlayerMark.position.z);
	}

	/// <summary>Clears the level for a new run; Update spawns it again from the base.</summary>
	public void Restart()
	{
		foreach (Creator creator in new Creator[] { cloudCreator, coinCreator, backgroundCreator, chickCreator, jellyCreator, dragonCreator, itemCreator })
		{
			creator.DeleteAll();
		}
		foreach (Meteor meteor in player.ListMeteors)
		{
			if (meteor.gameObject.activeSelf)
			{
				objPool.ReturnObjectToPool(meteor.gameObject);
			}
		}
		lastBlock = -1;
	}

	void SpawnBlock(int index)
	{
		if (index <= lastBlock)
		{
			return;
		}
		lastBlock = index;
		foreach (GameObject row in Spawn(cloudCreator, index))
		{
			InitCloud(row.transform.FindChild(NAME_CLOUD).GetComponent<Cloud>());
		}
		Spawn(coinCreator, index);
		Spawn(backgroundCreator, index);
		if (index < blockHeight)
		{
			return;
		}
		foreach (GameObject row in Spawn(chickCreator, index))
		{
			ChickController chick = row.transform.FindChild(NAME_CHICK).GetComponent<ChickController>();
			chick.Init();
			player.ListChicks.Add(chick);
		}
		foreach (GameObject row in Spawn(jellyCreator, index))
		{
			Jelly jelly = row.transform.FindChild(NAME_JELLY).GetComponent<Jelly>();
			InitJelly(jelly);
			player.ListJellys.Add(jelly);
		}
		foreach (GameObject row in Spawn(dragonCreator, index))
		{
			player.ListDragons.Add(row.GetComponent<Dragon>());
		}
		Spawn(itemCreator, index);
		if (index >= 2 * blockHeight)
		{
			SpawnMeteor();
		}
	}

	/// <summary>What the creator spawned for the block: the rows it has just added at the end of its list.</summary>
	List<GameObject> Spawn(Creator creator, int index)
	{
		creator.Spawn(index);
		return creator.previous.GetRange(creator.previous.Count - creator.objectCreatePerRow, creator.objectCreatePerRow);
	}

	/// <summary>
	/// Still, up and down by a unit, or side to side across the screen (Cloud.Animate); the camera
	/// stays at x 0, so its edges are world x.
	/// </summary>
	void InitCloud(Cloud cloud)
	{
		cloud.Type = Random.Range(0, 3);
		cloud.time = Random.Range(2f, 4f);
		cloud.left = cameraBounds.leftEdge + 1f;
		cloud.right = cameraBounds.rightEdge - 1f;
		cloud.up = cloud.transform.position.y + 1f;
		cloud.down = cloud.transform.position.y - 1f;
		cloud.active = true;
		cloud.Init();
	}

	/// <summary>Jellies move as clouds do.</summary>
	void InitJelly(Jelly jelly)
	{
		jelly.Type = Random.Range(0, 3);
		jelly.time = Random.Range(2f, 4f);
		jelly.left = cameraBounds.leftEdge + 1f;
		jelly.right = cameraBounds.rightEdge - 1f;
		jelly.up = jelly.transform.position.y + 1f;
		jelly.down = jelly.transform.position.y - 1f;
		jelly.active = true;
		jelly.Init();
	}

	/// <summary>
	/// Nothing culls meteors: they go back to the pool by themselves, and those are dropped from the
	/// player's list here.
	/// </summary>
	void SpawnMeteor()
	{
		player.ListMeteors.RemoveAll(m => !m.gameObject.activeSelf);
		GameObject instance = objPool.GetObjectFromPool(NAME_METEOR);
		instance.transform.position = new Vector3(Random.Range(cameraBounds.leftEdge, cameraBounds.rightEdge), 0f, 0f);
		Meteor meteor = instance.GetComponent<Meteor>();
		meteor.Init();
		player.ListMeteors.Add(meteor);
	}
}
