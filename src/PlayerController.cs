using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MarchingBytes;

/// <summary>
/// The climbing galnotor of GetHigh (tag "Player"). It waits on the ground until the home screen has
/// gone, then bounces up from cloud to cloud, steered sideways by tilting the device
/// (Input.acceleration.x). Its height is counted from the level's base, five units a point, as
/// GH_LeaderBoard and BackgroundCreator count it; coins and power-ups are taken on touch. An enemy
/// stops the run unless the player is shielded or the enemies are frozen, and so does falling below
/// the camera; the run then goes to UIController.ShowRevivePopup. Respawn (after the advert),
/// ResetPosition and Restart (retry) bring the player back.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public const string READY			= "READY";
	public const string PLAYING			= "PLAYING";
	public const string DEAD			= "DEAD";
	public const string START			= "START";
	public const string COLLIDE_ENEMY	= "COLLIDE_ENEMY";
	public const string FALL			= "FALL";
	public const string RESPAWN			= "RESPAWN";

	private const float HEIGHT_PER_POINT	= 5f;
	private const string TAG_CLOUD			= "Obstacles";
	private const string TAG_ENEMY			= "Enemy";

	public float jumpSpeed = 18f;
	public float boostSpeed = 32f;
	public float moveSpeed = 8f;
	public float shieldTime = 3f;
	public float freezeTime = 4f;
	public int creditsPerItem = 10;

	public UIController uiController;
	public LevelCreator levelCreator;
	public ItemPanelManager itemPanelManager;
	/// <summary>One per galnotor type, each with the anchors "Head", "Hand" and "Behind".</summary>
	public Transform[] galnotors;

	public bool isFreezeEnemy;
	public bool isShield;
	public float currentHeight;
	public int currentCoins;

	public StateMachine stateMachine		{ get; private set; }

	[System.NonSerialized] public List<ChickController> ListChicks = new List<ChickController>();
	[System.NonSerialized] public List<Dragon> ListDragons = new List<Dragon>();
	[System.NonSerialized] public List<Jelly> ListJellys = new List<Jelly>();
	[System.NonSerialized] public List<Meteor> ListMeteors = new List<Meteor>();

	private Rigidbody2D rigid;
	private Vector3 startPosition;
	private Transform mCamera;
	private CameraBounds cameraBounds;
	private EasyObjectPool objPool;

	void Awake()
	{
		rigid = GetComponent<Rigidbody2D>();
		rigid.simulated = false;
		startPosition = transform.position;

		stateMachine = new StateMachine();
		stateMachine.CreateState(READY, OnReady);
		stateMachine.CreateState(PLAYING, OnPlaying);
		stateMachine.CreateState(DEAD, null);
		stateMachine.CreateTransition(READY, PLAYING, START, null, OnStartIn);
		stateMachine.CreateTransition(PLAYING, DEAD, COLLIDE_ENEMY, null, OnDieIn);
		stateMachine.CreateTransition(PLAYING, DEAD, FALL, null, OnDieIn);
		stateMachine.CreateTransition(DEAD, PLAYING, RESPAWN, null, OnRespawnIn);
		stateMachine.SetCurrentState(READY);
	}

	void Start()
	{
		mCamera = Camera.main.transform;
		cameraBounds = mCamera.GetComponent<CameraBounds>();
		objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();
		DressGalnotor();
	}

	void Update()
	{
		stateMachine.Update();
	}

	/// <summary>
	/// The run starts when the home screen has gone with the pause button showing
	/// (UIController.BtnStartClick); the leaderboard and the tutorial hide the home without it.
	/// </summary>
	void OnReady()
	{
		if (!uiController.objHome.gameObject.activeSelf && uiController.btnPause.gameObject.activeSelf)
		{
			stateMachine.ProcessTriggerEvent(START);
		}
	}

	void OnPlaying()
	{
		// The tilt, -1 to 1, sets the sideways speed; the player stays between the side edges.
		rigid.velocity = new Vector2(Input.acceleration.x * moveSpeed, rigid.velocity.y);
		Vector3 position = transform.position;
		position.x = Mathf.Clamp(position.x, mCamera.position.x + cameraBounds.leftEdge, mCamera.position.x + cameraBounds.rightEdge);
		transform.position = position;
		currentHeight = Mathf.Max(currentHeight, position.y / HEIGHT_PER_POINT);
		if (position.y < mCamera.position.y + cameraBounds.bottomEdge)
		{
			stateMachine.ProcessTriggerEvent(FALL);
		}
	}

	void OnStartIn()
	{
		rigid.simulated = true;
		Jump(jumpSpeed);
	}

	/// <summary>The run stops; the game's best scores (all-time, then weekly) are fetched before the revive popup
	/// and the result, as GalbeRio does at the end of its round.</summary>
	void OnDieIn()
	{
		rigid.simulated = false;
		rigid.velocity = Vector2.zero;
		PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore(GetHighScoreCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, uiController.GAME_ID, 1);
	}

	public void GetHighScoreCallback(int highScore)
	{
		uiController.highScoreAllTime = highScore;
		PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore(GetHighScoreWeeklyCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, uiController.GAME_ID, 2);
	}

	public void GetHighScoreWeeklyCallback(int highScore)
	{
		uiController.highScoreWeekly = highScore;
		StartCoroutine(HandOverRun());
	}

	void OnRespawnIn()
	{
		rigid.simulated = true;
		Shield(shieldTime);
		Jump(jumpSpeed);
	}

	/// <summary>The screenshot for the result screen is read once the frame is drawn.</summary>
	IEnumerator HandOverRun()
	{
		yield return new WaitForEndOfFrame();
		Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();
		uiController.ShowRevivePopup(Sprite.Create(screenshot, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f)), currentHeight);
	}

	/// <summary>
	/// After the revive advert: back in play where the run stopped (at the camera's centre after a
	/// fall), shielded for a moment, with a jump.
	/// </summary>
	public void Respawn()
	{
		transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y, mCamera.position.y), transform.position.z);
		stateMachine.ProcessTriggerEvent(RESPAWN);
	}

	/// <summary>Back on the ground at the start, still, while UIController brings the camera down.</summary>
	public void ResetPosition()
	{
		StopAllCoroutines();
		rigid.simulated = false;
		rigid.velocity = Vector2.zero;
		transform.position = startPosition;
	}

	/// <summary>A new run: the level is built again from the base and the counts start from zero.</summary>
	public void Restart()
	{
		CancelInvoke();
		isShield = false;
		isFreezeEnemy = false;
		currentHeight = 0f;
		currentCoins = 0;
		uiController.txtCoinNumber.text = "0";
		levelCreator.Restart();
		ClearEnemies();
		stateMachine.SetCurrentState(READY);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (stateMachine.CurrentState != PLAYING)
		{
			return;
		}
		if (other.CompareTag(TAG_CLOUD))
		{
			Land(other);
		}
		else if (other.CompareTag(TAG_ENEMY))
		{
			if (!isShield && !isFreezeEnemy)
			{
				stateMachine.ProcessTriggerEvent(COLLIDE_ENEMY);
			}
		}
		else if (other.GetComponent<PoolObject>() != null && PickUp(other.GetComponent<PoolObject>().poolName))
		{
			// Taken: it stays out of play until its creator culls it back into the pool.
			other.gameObject.SetActive(false);
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (stateMachine.CurrentState == PLAYING && other.CompareTag(TAG_CLOUD))
		{
			Land(other);
		}
	}

	/// <summary>Clouds carry the player only from above: it bounces off one it falls onto.</summary>
	void Land(Collider2D cloud)
	{
		if (rigid.velocity.y <= 0f && transform.position.y > cloud.transform.position.y)
		{
			Jump(jumpSpeed);
		}
	}

	void Jump(float speed)
	{
		rigid.velocity = new Vector2(rigid.velocity.x, speed);
	}

	/// <summary>A coin or one of ItemCreator's power-ups, by the pool it came from.</summary>
	bool PickUp(string poolName)
	{
		switch (poolName)
		{
			case "Coin":
				AddCoins(1);
				break;
			case "PU_Credits":
				AddCoins(creditsPerItem);
				break;
			case "PU_Apple":
				Shield(shieldTime);
				break;
			case "PU_Soda":
				Jump(boostSpeed);
				break;
			case "PU_Icecream":
				FreezeEnemies();
				break;
			case "PU_Bomb":
				ClearEnemies();
				break;
			default:
				return false;
		}
		return true;
	}

	void AddCoins(int amount)
	{
		currentCoins += amount;
		uiController.txtCoinNumber.text = currentCoins.ToString();
		PersistentSingleton<SoundController>.Instance.PlaySound("CoinOne");
	}

	void Shield(float time)
	{
		isShield = true;
		CancelInvoke("EndShield");
		Invoke("EndShield", time);
	}

	void EndShield()
	{
		isShield = false;
	}

	/// <summary>The enemies hold still under ice, which breaks after about four seconds (Ice.Shake).</summary>
	void FreezeEnemies()
	{
		isFreezeEnemy = true;
		foreach (ChickController chick in ListChicks)
		{
			PutIce(chick.transform);
		}
		foreach (Jelly jelly in ListJellys)
		{
			PutIce(jelly.transform);
		}
		foreach (Dragon dragon in ListDragons)
		{
			PutIce(dragon.transform);
		}
		CancelInvoke("Unfreeze");
		Invoke("Unfreeze", freezeTime);
	}

	void PutIce(Transform enemy)
	{
		GameObject ice = objPool.GetObjectFromPool("IceEffect");
		ice.transform.localScale = Vector3.one;
		ice.transform.position = enemy.position;
		ice.GetComponent<Ice>().Shake();
	}

	void Unfreeze()
	{
		isFreezeEnemy = false;
		// Frozen chicks stopped their animation.
		foreach (ChickController chick in ListChicks)
		{
			chick.PlayAnimation();
		}
	}

	/// <summary>
	/// Takes every tracked enemy out of play (the bomb, and a restart); the creators cull them back
	/// into the pool, and meteors, which no creator holds, go back at once.
	/// </summary>
	void ClearEnemies()
	{
		foreach (ChickController chick in ListChicks)
		{
			chick.transform.parent.gameObject.SetActive(false);
		}
		foreach (Jelly jelly in ListJellys)
		{
			jelly.transform.parent.gameObject.SetActive(false);
		}
		foreach (Dragon dragon in ListDragons)
		{
			dragon.gameObject.SetActive(false);
		}
		foreach (Meteor meteor in ListMeteors)
		{
			if (meteor.gameObject.activeSelf)
			{
				objPool.ReturnObjectToPool(meteor.gameObject);
			}
		}
		ListChicks.Clear();
		ListJellys.Clear();
		ListDragons.Clear();
		ListMeteors.Clear();
	}

	/// <summary>
	/// Shows the customer's galnotor wearing its head and hand items (and the back piece an item
	/// has), in their mini-game versions.
	/// </summary>
	void DressGalnotor()
	{
		CustomerModel customer = PersistentSingleton<GlobalManager>.Instance.Customer;
		int type = customer != null ? customer.GalnotorType : 0;
		for (int i = 0; i < galnotors.Length; i++)
		{
			galnotors[i].gameObject.SetActive(i == type);
		}
		if (customer != null)
		{
			Wear(galnotors[type], customer.CurrentItemHead, "Head");
			Wear(galnotors[type], customer.CurrentItemHand, "Hand");
		}
	}

	void Wear(Transform galnotor, int itemId, string anchor)
	{
		// -1 is an empty slot.
		if (itemId < 0)
		{
			return;
		}
		Attach(itemPanelManager.MinigameItems[itemId], galnotor.FindChild(anchor));
		int backId = itemPanelManager.GetBackItemId(itemId);
		if (backId >= 0)
		{
			Attach(itemPanelManager.MinigameItemBacks[backId], galnotor.FindChild("Behind"));
		}
	}

	void Attach(GameObject prefab, Transform anchor)
	{
		GameObject item = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		item.transform.SetParent(anchor, false);
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.SetActive(true);
	}
}
