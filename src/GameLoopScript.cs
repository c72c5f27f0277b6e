/*
 * Runs one round of a Unity game. Each physics step turns a player object around a centre and,
 * while input is held, fires pooled bullets from a circle that shrinks with each shot. Invoke
 * timers spawn monsters from an object pool. FixedUpdate also drives a fast or slow pulse every 18
 * s and, every 60 s, a special event chosen by score. Special events (six dragons, six baby
 * dragons, tentacles, ritual) cancel every timer, hide the monsters, play DOTween effects, and
 * then restore the level's schedule through CreateMonsterAfterEvent and IncreaseSpeed. Awake and
 * Start must run before newGameInit; doGameOver chains tweens into the result screen.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameLoopScript : MonoBehaviour {

	const int NUMBER_BULLET_PER_POTFIRE=3;
	/// <summary>
	/// Used by IncreaseRotationTime as spawnBulletRate = 0.2 / rotationSetp. At ratio 1,
	/// rotationSetp is 2.5, so a shot can fire every 0.08 s. At ratio 1.25 it is 3.125, so every
	/// 0.064 s. Faster turning means faster firing.
	/// </summary>
	const float RATIO_BETWEEN_GALNOTOR_SPEED_AND_BULLET_RATE = 0.2f;
	const float SPEED_ROTATION = 2.5f;
	/// <summary>
	/// Base intervals in seconds. IncreaseSpawnTime divides them by a ratio.
	/// SPEED_SPAWN_SIX_DRAGONS is the period between special events in FixedUpdate, whatever event
	/// is chosen.
	/// </summary>
	const float SPEED_SPAWN_DRAGON = 6f, SPEED_SPAWN_SIX_DRAGONS = 60f, SPEED_SPAWN_BABYDRAGON = 14f, SPEED_SPAWN_EGG = 12f, SPEED_SPAWN_CHARCOAL = 8f, SPEED_SPAWN_TENTACLES = 16f, SPEED_SPAWN_INGREDIENT = 10f;
	/// <summary>
	/// Seconds between MakeItHot calls from FixedUpdate.
	/// </summary>
	const float SPEED_CHANGE_SPEED = 18f;
	const float SPEED_SPAWN_RAINBOW = 25f;
	const float SPEED_MOVE_DRAGON = 10f;
	const float SPEED_MOVE_CHARCOAL = 10f;
	/// <summary>
	/// Base values that IncreaseMovingSpeed divides by its ratio. SpeedEgg is taken from
	/// SPEED_MOVE_DRAGON.
	/// </summary>
	const float SPEED_MOVE_BABYDRAGON_NORMAL = 6f, SPEED_MOVE_BABYDRAGON_FAST=1.6f;
	/// <summary>
	/// How long shooting stays paused after CountSpicyMeter finds the meter full.
	/// </summary>
	const float TIME_DELAY_WHEN_METER_FULL = 1f;
	/// <summary>
	/// Seconds after newGameInit until SpawnMiddleDragon lets CreateDragon use lanes 4 and 5.
	/// </summary>
	public const float TIME_SPAWN_MIDDLE_DRAGON = 40f;
	/// <summary>
	/// Each shot shrinks the circle's x and y scale by this amount. It also sets the lowest scale
	/// that still allows a shot: 1 - 21 * 0.01 = 0.79.
	/// </summary>
	public static float PowerCircleInflationRate = 0.01f;
	public Camera mCamera;
	public CameraBounds mCameraBounds;
	public UIController uiController;
	public MC_GameManager gameManager;
	public MarchingBytes.EasyObjectPool objPool;
	public GameObject tapPanel;
	public GameObject[] galnotorCharacters;
	public List<MC_Dragon> dragons;
	public List<MC_Slime> slimes;
	public List<MC_MonsterEgg> monsterEggs;
	public List<MC_MonsterCharcoal> monsterCharcoals;
	public List<MC_MonsterBabyDragon> monsterBabyDragons;
	public List<MetiorScript> metiors;
	public List<MC_Ingredient> ingredients;
	public List<MC_Tentacles> tentacles;
	public List<Transform> ritualMonsters;
	public ParticleSystem potSmoke, potSmoke2nd, bloodSplatter;
	public GameObject bombExplosionEffectSmall, bombExplosionEffectBig, monsterBurntEffect, dashedCircle, solidCircle, player, playerAvatar, potCurry, pot;
	public SpriteRenderer potImage, potImageFlashing;
	public ShieldScript shield;
	public bool gameOver, gameStarted;
	/// <summary>
	/// targetAngle drops by rotationSetp on every FixedUpdate. playerTurnSpeed scales the Slerp
	/// factor toward it.
	/// </summary>
	public float playerTurnSpeed, rotationSetp, targetAngle = 90f;
	/// <summary>
	/// Size of the bullet pool and the number of active bullets that counts as a full meter.
	/// CreateRitual lowers it to 8, and HideRitual sets it back to 21. The pool array keeps the
	/// length it had in Start.
	/// </summary>
	private int bulletCount = 21;
	public GameObject bullet;
	bool shoot;
	GameObject[] bulletPool;
	int bulletGroup;
	public int spawnBulletNumber {get;set;}
	public GameObject[] metrioSpawnPoints, metiorTypes;
	public GameObject[] potFires;
	bool startMetiors;
	/// <summary>
	/// spawnBulletCount counts down to the next shot and is reloaded from spawnBulletRate.
	/// </summary>
	float spawnBulletRate, spawnBulletCount, spawnPotFireCount, spawnPotFireRate = 1f;
	int potFireActiveCount;
	public float SpeedEgg{ get; set;}
	public float SpeedCharcoal{ get; set;}
	public float SpeedNormalBabyDragon{ get; set;}
	public float SpeedFastBabyDragon{ get; set;}
	float timePerDragon, timePerSlime, timePerEgg, timePerCharcoal, timePerTentacles, timePerBabyDragon, timePerRainbow;
	Vector3 shakePosition;
	/// <summary>
	/// Shake draws pot offsets from the range between shake_plus and shake_minus. countShakeTime
	/// limits how often the offset changes. countDelayTime times the pause after a full meter.
	/// </summary>
	float shake_plus = 0.05f, shake_minus = -0.05f, countShakeTime, countDelayTime;
	bool isDelayed;
	/// <summary>
	/// Set once in Awake while bulletCount is 21, so the floor stays 0.79 even while the ritual
	/// lowers bulletCount.
	/// </summary>
	float curryScaleSize;
	public bool isSpicyMeterFull{ get; set;}
	float changeSpeedCount;
	public SpriteRenderer layerRed;
	public SpriteRenderer layerBlue;
	public SpriteRenderer layerLight;
	public SpriteRenderer layerBgFast;
	public SpriteRenderer layerBgSlow;
	/// <summary>
	/// redSpeed is the length of each half of a MakeItHot pulse. lightSpeed is the length of each
	/// half of a light flash in ChangeMovingSpeed.
	/// </summary>
	float lightSpeed, redSpeed;
	/// <summary>
	/// Rotation ratio of the current level, kept so ChangeToNormalSpeed can return to it after a
	/// fast or slow effect.
	/// </summary>
	float levelRotationRatio = 1f;
	public bool CanSpawnMiddleDragon{ get; set;}
	/// <summary>
	/// Countdown in FixedUpdate to the next special event.
	/// </summary>
	float count6DragonsTime;
	public GameObject sixDragonsEffect;
	public SpriteRenderer sixDragonRing;
	public GameObject sixDragonCross;
	public SpriteRenderer sixDragonCross1, sixDragonCross2;
	public Image sixDragonsFlash;

	/// <summary>
	/// When set, HideMonster shows this object again and moves it to KillerMonsterPos.
	/// </summary>
	public GameObject KillerMonster { get; set; }

	public Vector3 KillerMonsterPos { get; set; }
	bool isTutorialEnter;
	public MC_TutorialManager tutorialManager;
	public GameObject[] IngredientFires;
	public int IngredientAmount{ get; set;}
	public Transform[] tentaclesSpawnAreas;
	public SpriteRenderer tentaclesEyes;
	public DG.Tweening.DOTweenPath tentaclesPath;
	/// <summary>
	/// Delay passed to each of the six baby dragons. Entry i goes to the dragon created with lane
	/// i.
	/// </summary>
	float[] sixBabyDragonsDelayTimes = new float[]{ 3f, 4f, 4.5f, 5f, 5.5f, 6f };

	/// <summary>
	/// CheckRitualCondition needs this to equal 4 once the ritual monsters have been out for 3 s.
	/// CreateRitual and HideRitual reset it to 0.
	/// </summary>
	public int ritualMonsterNumber { get; set;}
	public Transform[] ritualMonsterPositions;
	public ParticleSystem[] ritualGreenFire, ritualYellowFire;
	public SpriteRenderer ritualCapture, ritualMask;
	public Transform ritualPillarLeft, ritualPillarRight;
	public ParticleSystem ritualPillarLeftCloudPuff, ritualPillarRightCloudPuff;

	void Awake() {
		// With bulletCount 21 and rate 0.01 this gives 0.79. shootCircles only fires while the
		// circle's x scale is at least this value.
		curryScaleSize = 1f - bulletCount * PowerCircleInflationRate;
		changeSpeedCount = SPEED_CHANGE_SPEED;
		// The overlay layers start at alpha 0, so MakeItHot and ChangeMovingSpeed always fade in
		// from invisible.
		layerRed.color = new Color32 (255, 99, 57, 0);
		layerLight.color = new Color32 (255, 255, 255, 0);
		layerBlue.color = new Color (57f / 255f, 239f / 255f, 1f, 0f);
		countDelayTime = TIME_DELAY_WHEN_METER_FULL;
		redSpeed = 0.5f;
		KillerMonster = null;

		// The tutorial counts as pending until the "TutorialEnterGalbeRio" pref is non-zero.
		// While it is pending, FixedUpdate does nothing, not even rotation.
		isTutorialEnter = PlayerPrefs.GetInt ("TutorialEnterGalbeRio", 0) == 0 ? true : false;
	}

	// Use this for initialization
	void Start () {
		// The lists are replaced with new empty ones, so anything assigned in the inspector is
		// dropped.
		dragons = new List<MC_Dragon>();
		slimes = new List<MC_Slime>();
		monsterEggs = new List<MC_MonsterEgg>();
		monsterCharcoals = new List<MC_MonsterCharcoal>();
		monsterBabyDragons = new List<MC_MonsterBabyDragon>();
		metiors = new List<MetiorScript>();
		ingredients = new List<MC_Ingredient> ();
		tentacles = new List<MC_Tentacles> ();
		ritualMonsters = new List<Transform> ();
		// The array is sized here while bulletCount is still 21. Later changes to bulletCount do
		// not resize it.
		bulletPool = new GameObject[bulletCount];
		potSmoke2nd.gameObject.SetActive(false);
		// setting monsters' variant properties: speed, spawned time
		IncreaseRotationTime(1f);
		IncreaseSpawnTime(1f);
		IncreaseMovingSpeed (1f);
		// Rainbow monsters keep the same 25 s interval at every level. The ratio methods never
		// change it.
		timePerRainbow = SPEED_SPAWN_RAINBOW;
		count6DragonsTime = SPEED_SPAWN_SIX_DRAGONS;

		// The pool has to exist before initGalnotor and before any shot. shootCircles and
		// CountFireWallActive index every slot up to bulletCount.
		initBulletsPool();
		initGalnotor();
		SwitchCameraBloom ();
	}

	void FixedUpdate() {
		if (isTutorialEnter) {
			return;
		}
	
		// Rotation runs before the game-over and started checks, so the player keeps turning on
		// menus and after death.
		rotatePlayer();
		if(!gameOver){
			if(!gameStarted){
				return;
			}

			//shoot power circle
			if((spawnBulletCount -= Time.fixedDeltaTime) <=0 && !isDelayed){ 
				spawnBulletCount = spawnBulletRate; 
				shootCircles();
			}

			// isSpicyMeterFull comes from CountSpicyMeter or Ritual2. While it is set the pot
			// jitters every step.
			if (isSpicyMeterFull) {
				Shake ();
			}

			if (isDelayed) {
				// The 1 s pause starts when CountSpicyMeter sets isDelayed. The countdown is
				// reloaded for the next full meter.
				if ((countDelayTime -= Time.fixedDeltaTime) <= 0) {
					isDelayed = false;
					countDelayTime = TIME_DELAY_WHEN_METER_FULL;
				}
			}

			// Change speed
			if ((changeSpeedCount -= Time.fixedDeltaTime) <= 0) {
				MakeItHot ();
				changeSpeedCount = SPEED_CHANGE_SPEED;
			}

			// Every 60 s one event replaces normal spawning. Below 80 points it is six dragons.
			// Below 160 it is tentacles. Above that, baby dragons have a 1/2 chance, six dragons
			// 1/4, and tentacles 1/4, because Random.Range(0, 2) returns 0 or 1.
			if((count6DragonsTime -= Time.fixedDeltaTime) <= 0)
			{
				if(gameManager.score < 80){					
					Create6Dragons ();
				}
				else if (gameManager.score < 160) {					
					CreateTentacles ();
				} else {
					if (Random.Range (0, 2) == 0) {
						Create6BabyDragons ();
					} else if (Random.Range (0, 2) == 0) {
						Create6Dragons ();
					} 
					else {
						CreateTentacles ();
					}
				}
				count6DragonsTime = SPEED_SPAWN_SIX_DRAGONS;
			}
		}
	}

	public void newGameInit()
	{		
		// While the tutorial is pending, only the tutorial starts. gameStarted stays false, so
		// FixedUpdate stops before any shooting or spawning.
		if (CheckTutorial ()) {
			tutorialManager.gameObject.SetActive (true);
			tutorialManager.StartTutorial ();
		} else {
			gameStarted = true;
			// The tracking lists are emptied before InitMonster returns every active pooled
			// object. After this, HideMonster no longer sees monsters from the previous round.
			dragons.Clear();
			slimes.Clear();
			metiors.Clear();
			monsterEggs.Clear();
			monsterCharcoals.Clear();
			monsterBabyDragons.Clear();
			ingredients.Clear ();
			tentacles.Clear ();
			tapPanel.SetActive(true);

			InitPotFires();
			InitMonster ();
			showLevelElements();
			potCurry.transform.localScale = new Vector3(1f, 1f, 0f); // reset size of power circle

			gameOver = false;shoot = false;
			spawnBulletNumber = 0;
			shield.initShield();
			// setting monsters' variant properties: speed, spawned time
		
			IncreaseRotationTime(levelRotationRatio = 1.25f);
			IncreaseSpawnTime(1f);
			IncreaseMovingSpeed (1f);
		
			// Drops every timer left from an earlier round, including a pending SpawnMiddleDragon,
			// before the fresh schedule is set.
			CancelInvoke();
			// The opening schedule has dragons, charcoal and rainbows only. Eggs and baby dragons
			// come from IncreaseSpeed.
			SpawnMonster(false, false);

			isSpicyMeterFull = false;
			changeSpeedCount = SPEED_CHANGE_SPEED;
			count6DragonsTime = SPEED_SPAWN_SIX_DRAGONS;
			CanSpawnMiddleDragon = false;
			// Middle lanes open 40 s in. Any CancelInvoke before then also cancels this call.
			Invoke ("SpawnMiddleDragon", TIME_SPAWN_MIDDLE_DRAGON);
			KillerMonster = null;
			IngredientAmount = 0;

			TurnOffIngredientFires ();
		}
	}

	private void SpawnMonster(bool hasEgg, bool hasBabyDragon)
	{
		// The first dragon comes after 4 s, then one every timePerDragon (6 s at ratio 1).
		// Charcoal and rainbows wait one full interval before their first spawn.
		InvokeRepeating("CreateDragon", 4f, timePerDragon);
		InvokeRepeating("CreateCharcoal", timePerCharcoal, timePerCharcoal);
		InvokeRepeating ("CreateRainbow", timePerRainbow, timePerRainbow);
		if (hasEgg) {
			InvokeRepeating("CreateEgg", timePerEgg, timePerEgg);
		}
		if (hasBabyDragon) {
			InvokeRepeating ("CreateBabyDragon", timePerBabyDragon, timePerBabyDragon);
		}
	}

	/**
	 * targetAngle: the angle of power circle 
	 * Turning for the power circle
	 * The rotationSetp will increase as the level increases
	 */
	public void rotatePlayer(){
		// targetAngle is never wrapped. Quaternion.Euler accepts any angle, so it can keep falling
		// for the whole session.
		targetAngle = targetAngle - rotationSetp;
		// This runs in FixedUpdate, where Unity's Time.deltaTime returns the fixed step.
		player.transform.rotation = Quaternion.Slerp(player.transform.rotation, Quaternion.Euler(new Vector3(0, 0, targetAngle)), playerTurnSpeed * Time.deltaTime); // this moves it around a circle
	}
	void Shake(){
		// The 0.01 s reload limits how often the pot gets a new random offset. CountSpicyMeter
		// puts it back at zero when the meter is no longer full.
		if((countShakeTime -= Time.fixedDeltaTime) <= 0)
		{
			shakePosition.x = Random.Range(shake_plus, shake_minus);
			shakePosition.y = Random.Range(shake_plus, shake_minus);
			shakePosition.z = 0;
			potImage.transform.localPosition = shakePosition;
			countShakeTime = 0.01f;
		}
	}
	/**
	 * Shoot the power circle
	 * Shrink the size of the circle after shooting
	*/
 	void shootCircles(){
		// Needs held input (shoot) and a scale of at least 0.79. inflatePowerCircle is the only
		// shown way to grow the circle back, up to 1.
		if(potCurry.transform.localScale.x >= curryScaleSize  && shoot)
		{		
			// Decrease the scale of the power circle. It becomes smaller
			potCurry.transform.localScale = new Vector3(potCurry.transform.localScale.x - PowerCircleInflationRate, potCurry.transform.localScale.y - PowerCircleInflationRate, 0);
			
			// Shoot the power circle
			for(int i = 0; i < bulletCount; i ++){
				// The first inactive slot among the first bulletCount slots is used. During the
				// ritual only slots 0 to 7 can fire. If every slot is active, no bullet leaves,
				// but the scale has already been reduced.
				if(bulletPool [i].activeInHierarchy == false){
					// Each bullet starts at the circle's world position and is sent toward the
					// avatar's world position at that moment. Because the avatar rotates with
					// player, the target changes from shot to shot.
					bulletPool[i].transform.localPosition = potCurry.transform.position;
					bulletPool [i].SetActive(true);
					bulletPool[i].GetComponent<BulletScript>().moveToPosition(playerAvatar.transform.position);
					// The meter is recounted after SetActive, so the new bullet is included in the
					// count.
					CountSpicyMeter ();
					PersistentSingleton<SoundController>.Instance.PlaySound("FireWall");
					break;
				}
			}
	 	}
	}

	public void CountSpicyMeter()
	{
		// Counts the active bullets across the whole pool and compares them with bulletCount. With
		// 21, the meter fills when all 21 are active. During the ritual, 8 active bullets are
		// enough, and isDelayed pauses shooting for 1 s.
		int fireWallActiveNumber = CountFireWallActive ();
		if (fireWallActiveNumber >= bulletCount) {
			isSpicyMeterFull = true;
			potSmoke2nd.gameObject.SetActive (true);
			isDelayed = true;
		} else {
			isSpicyMeterFull = false;
			potSmoke2nd.gameObject.SetActive (false);
			potImage.transform.localPosition = Vector3.zero;
		}

		// Pot fires go out as bullets become active: the first floor(n / 1.5) are turned off and
		// the rest turned on. For example, 9 active bullets turn off fires 0 to 5. 21 active turn
		// off 0 to 13, so potFires needs at least 14 entries.
		for (int i = 0; i < Mathf.FloorToInt (fireWallActiveNumber/1.5f); i++) {
			potFires [i].gameObject.SetActive (false);
		}
		for (int i = Mathf.FloorToInt (fireWallActiveNumber/1.5f); i < potFires.Length; i++) {
			potFires [i].gameObject.SetActive (true);
		}
	}

	int CountFireWallActive()
	{
		int activeNumber = 0;
		// Scans bulletPool.Length slots, not bulletCount. Bullets that went active before the
		// ritual still count while it runs.
		for (int i = 0; i < bulletPool.Length; i++) {
			if (bulletPool [i].gameObject.activeInHierarchy) {
				activeNumber++;		
			}
		}
		return activeNumber;
	}

	public void IncreaseSpeed(int level){
		// Every per-level schedule starts from a clean slate. This also drops a pending
		// SpawnMiddleDragon. Level numbers other than 1 to 5 leave nothing scheduled.
		CancelInvoke();
		switch(level){
		case 1:
			IncreaseRotationTime (levelRotationRatio = 1f);
			InvokeRepeating("CreateDragon", 0f, SPEED_SPAWN_DRAGON);
			// The first delay works out to 8 - 7 = 1 s, and SPEED_SPAWN_EGG - 11 is also 1 s. The
			// repeat periods are literal numbers, not the SPEED_SPAWN constants.
			InvokeRepeating("CreateCharcoal", SPEED_SPAWN_CHARCOAL - 7, 13f);
			InvokeRepeating ("CreateRainbow", timePerRainbow, timePerRainbow);
			break;
		case 2:
			IncreaseRotationTime (levelRotationRatio = 1.25f);
			InvokeRepeating("CreateDragon", 0f, 7f);
			InvokeRepeating("CreateCharcoal", SPEED_SPAWN_CHARCOAL - 7, 9f);
			InvokeRepeating("CreateEgg", SPEED_SPAWN_EGG - 11, 10f);
			InvokeRepeating ("CreateRainbow", timePerRainbow, timePerRainbow);
			break;
		case 3:	
			IncreaseRotationTime (levelRotationRatio = 1.5f);	
			InvokeRepeating("CreateDragon", 0f, 5f);	
			InvokeRepeating("CreateBabyDragon", 0f, 18f);
			InvokeRepeating("CreateEgg", SPEED_SPAWN_EGG - 11, 13f);
			InvokeRepeating("CreateCharcoal", SPEED_SPAWN_CHARCOAL - 7, 10f);
			InvokeRepeating ("CreateRainbow", timePerRainbow, timePerRainbow);
			break;
		case 4:			
		case 5:
			IncreaseRotationTime (levelRotationRatio = 1.75f);			
			InvokeRepeating("CreateDragon", SPEED_SPAWN_DRAGON - 6, 5f);
			// The period is 14 - 14 + 13.5 = 13.5 s. Levels 4 and 5 share this schedule.
			InvokeRepeating("CreateBabyDragon", 0f, SPEED_SPAWN_BABYDRAGON - 14f + 13.5f);
			InvokeRepeating("CreateEgg", SPEED_SPAWN_EGG - 11, 9.75f);
			InvokeRepeating("CreateCharcoal", SPEED_SPAWN_CHARCOAL - 7, 7.5f);
			InvokeRepeating ("CreateRainbow", timePerRainbow, timePerRainbow);
			break;
		default:
			break;

		}
	}

	/**
	 * Increase the speed of the power circle as the level increases
	 * 
	 **/
	private void IncreaseRotationTime(float ratio){
		// Example with ratio 2 (the fast effect): rotationSetp = 5, so a shot can fire every 0.04
		// s. With ratio 0.75 (the slow effect): rotationSetp = 1.875, so a shot every about 0.107
		// s.
		rotationSetp = SPEED_ROTATION * ratio;
		spawnBulletRate = RATIO_BETWEEN_GALNOTOR_SPEED_AND_BULLET_RATE / rotationSetp;
	}

	private void IncreaseSpawnTime(float ratio)
	{
		// A larger ratio shortens every interval. Ratio 2 would give a dragon every 3 s. The calls
		// shown here all pass 1.
		timePerDragon = SPEED_SPAWN_DRAGON / ratio; 
		timePerBabyDragon = SPEED_SPAWN_BABYDRAGON / ratio;
		timePerEgg = SPEED_SPAWN_EGG / ratio;
		timePerCharcoal = SPEED_SPAWN_CHARCOAL / ratio;
		timePerTentacles = SPEED_SPAWN_TENTACLES / ratio;
	}

	private void IncreaseMovingSpeed(float ratio)
	{
		// Ratio 2 halves each value and ratio 0.5 doubles it. ChangeMovingSpeed uses exactly these
		// two ratios.
		SpeedEgg = SPEED_MOVE_DRAGON / ratio;
		SpeedCharcoal = SPEED_MOVE_CHARCOAL / ratio;
		SpeedNormalBabyDragon = SPEED_MOVE_BABYDRAGON_NORMAL / ratio;
		SpeedFastBabyDragon = SPEED_MOVE_BABYDRAGON_FAST / ratio;
	}

	/// <summary>
	/// Tweens still running from the last pulse are killed first, so two pulses never fade the same
	/// layer at once. Red (layerChoice 0): red pulses for 10 loops of 1 s, while two 1 s blue pulses
	/// run, and after 2 s the fast effect starts. Blue: blue pulses for 10 s, and after 2 s the
	/// slow effect starts.
	/// </summary>
	public void MakeItHot(){				
		DOTween.Kill (layerRed, false);
		DOTween.Kill (layerBlue, false);
		DOTween.Kill (layerLight, false);
		// Red or blue, each with equal odds, because the integer Random.Range excludes 2.
		int layerChoice = Random.Range (0, 2);
		SpriteRenderer targetLayer = layerChoice == 0 ? layerRed : layerBlue;
		// The id is the renderer itself, so the DOTween.Kill calls at the top of the next pulse,
		// or in doGameOver, can stop this sequence.
		Sequence sequence = DOTween.Sequence ().SetId (targetLayer);
		sequence.Append (targetLayer.DOFade (0.6f, redSpeed));
		sequence.Append (targetLayer.DOFade (0f, redSpeed));
		// Ten loops of two 0.5 s fades means the chosen layer pulses for 10 s.
		sequence.SetLoops (10);
		if (layerChoice == 0) {
			Sequence sequence2 = DOTween.Sequence ().SetId (layerBlue);
			sequence2.Append (layerBlue.DOFade (0.6f, redSpeed));
			sequence2.Append (layerBlue.DOFade (0f, redSpeed));
			// Two 1 s blue pulses, so the faster effect starts 2 s after red is chosen.
			sequence2.SetLoops (2);

			sequence2.OnComplete (()=>{
				MakeItHotHelper (layerChoice);
			});
		} else {
			Sequence sequence2 = DOTween.Sequence ().SetId (layerBlue);
			// The blue choice has no extra pulse. A 2 s wait delays the slow effect to the same
			// point as the red path.
			sequence2.AppendInterval (2f);

			sequence2.OnComplete (()=>{
				MakeItHotHelper (layerChoice);
			});
		}
	}

	private void MakeItHotHelper(int layerChoice){
		// Red asks the game manager for the faster effect. Blue first crossfades the background
		// from the fast layer to the slow layer over 0.2 s.
		if (layerChoice == 0) {								
			gameManager.FasterEffect ();
		} else {
			layerBgFast.DOFade (0f, 0.2f);
			layerBgSlow.DOFade (1f, 0.2f);
			gameManager.SlowEffect ();
		}
	}

	public void ChangeMovingSpeed(bool isFaster){		
		// Fast: movement ratio 2 and rotation ratio 2. A light flash runs 4 loops of 1 s, so
		// normal speed returns after about 4 s.
		if (isFaster) {
			PersistentSingleton<SoundController>.Instance.PlaySound ("FastEffect");
			lightSpeed = 0.5f;
			IncreaseMovingSpeed (2f);
			IncreaseRotationTime (2f);
			Sequence sequence = DOTween.Sequence ();
			sequence.Append (layerLight.DOFade (1f, lightSpeed));
			sequence.Append (layerLight.DOFade (0f, lightSpeed));
			sequence.SetLoops (4);
			sequence.OnComplete (ChangeToNormalSpeed);
		} else {
			// Slow: movement ratio 0.5 and rotation ratio 0.75, held for 8 s before normal speed
			// returns. lightSpeed is set but this branch plays no flash.
			PersistentSingleton<SoundController>.Instance.PlaySound ("SlowEffect");
			lightSpeed = 2f;
			IncreaseMovingSpeed(0.5f);
			IncreaseRotationTime(0.75f);
			Sequence sequence = DOTween.Sequence ();
			sequence.AppendInterval(8f);
			sequence.OnComplete(ChangeToNormalSpeed);
		}
	}
	/// <summary>
	/// Sets the moving speeds back to ratio 1 and the rotation back to the current level's ratio.
	/// </summary>
	private void ChangeToNormalSpeed(){
		IncreaseMovingSpeed (1f);
		IncreaseRotationTime (levelRotationRatio);
		layerBgFast.DOFade (1f, 1f);
		layerBgSlow.DOFade (0f, 1f);
	}

	public void startShooting(){
		if(gameStarted){
			// Ignored before a round starts, so taps on menus cannot arm shooting.
			bulletGroup ++;
			shoot = true;
		}
	}

    //Stop shooting
	public void stopShooting(){
		if (gameStarted) {
			shoot = false;
		}
	}

	/**
	 * Initialize Galnotor
	 * */
	private void initGalnotor(){
		// Falls back to character 0 when no customer is logged in. GalnotorType must be a valid
		// index into galnotorCharacters.
		int galnotorType = (null != PersistentSingleton<GlobalManager>.Instance.Customer) ? PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType : 0;
		// galnotorType indexes galnotorCharacters directly, so a value out of range throws here.
		playerAvatar = Instantiate(galnotorCharacters[galnotorType] ,Vector3.zero,Quaternion.identity);
		// The avatar becomes a child of player, so the rotation of player swings it around. The
		// offset (1.5, 5) sets the radius of that swing.
		playerAvatar.transform.SetParent(player.transform);
		playerAvatar.transform.localPosition = new Vector3(1.5f, 5f, 0);
		playerAvatar.transform.localEulerAngles = new Vector3(0, 0, 80);
	}
	
	/**
	 * Initialize 21 bullets(power circles)
	 */
	private void initBulletsPool(){
		for(int i = 0; i < bulletCount; i++){
			// Bullets are created once, inactive and with no parent, then reused by turning them
			// on and off. They are never destroyed in this class.
			GameObject newBullet = Instantiate(bullet, bullet.transform.localPosition,Quaternion.identity);
			newBullet.SetActive(false);
			newBullet.transform.localPosition = potCurry.transform.position;
			bulletPool[i] = newBullet;
		}
	}

    /**
	 * Spawn dragon
	 * */
	public void CreateDragon(){
		// A timer or coroutine that still fires after game over does nothing because of this
		// check. The other Create methods use the same check.
		if(gameOver){
			return;
		}
		MC_Dragon dragon = objPool.GetObjectFromPool("Dragon").GetComponent<MC_Dragon>();
		dragons.Add(dragon);
		int lane;
		// The integer Random.Range excludes its upper bound, so lanes 0 to 3 are used before the
		// unlock and 0 to 5 after it.
		if (CanSpawnMiddleDragon) {
			lane = Random.Range (0, 6);
		} else {
			lane = Random.Range (0, 4);
		}
		dragon.Init(lane);
	}

	/**
	 * Spawn six dragons
	 * */
	public void Create6Dragons(){
		if(gameOver){
			return;
		}
		// Normal spawning stops and every tracked monster is hidden before the effect. One dragon
		// per lane 0 to 5 appears when the effect ends, and the level schedule comes back 10 s
		// later.
		CancelInvoke();
		HideMonster();
		CreateRingCrossEffect (Create6DragonsHelper);
	}

	private void CreateRingCrossEffect(System.Action effectFunction)
	{
		// Resets the flash, ring and cross to transparent with their starting scales, so the
		// effect can be replayed.
		sixDragonsEffect.SetActive(true);
		sixDragonsFlash.gameObject.SetActive(true);
		sixDragonsFlash.color = new Color32 (255, 255, 255, 0);
		sixDragonRing.transform.localScale = new Vector3 (1.5f, 1.5f, 0);
		sixDragonRing.color = new Color32 (255, 255, 255, 0);
		sixDragonCross.transform.localScale = Vector3.one;
		sixDragonCross1.color = new Color32 (255, 255, 255, 0);
		sixDragonCross2.color = new Color32 (255, 255, 255, 0);

		// Main timeline: flash 0.15 s in and 0.1 s out, camera shake 0.75 s, the ring grows from
		// 1.5 to 4 while fading in over 0.5 s, then fades out over 0.3 s. effectFunction runs
		// about 1.8 s after the start.
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (sixDragonsFlash.DOFade (1f, 0.15f));
		sequence.Append(sixDragonsFlash.DOFade(0f, 0.1f));
		sequence.Append(Camera.main.DOShakePosition(0.75f, 1f, 10, 45f));
		sequence.Append (sixDragonRing.transform.DOScale (new Vector3(4f, 4f, 0f), 0.5f));
		sequence.Join(sixDragonRing.DOFade (1f, 0.5f));
		sequence.Append (sixDragonRing.DOFade (0f, 0.3f));
		sequence.OnComplete (()=>{
			effectFunction();
		});

		// Runs alongside the main timeline. The cross waits 0.75 s, grows to 2.5 while both halves
		// fade in over 0.5 s, then fades out over 0.3 s, about 1.55 s in total.
		Sequence sequence2 = DOTween.Sequence ();
		sequence2.AppendInterval (0.75f);
		sequence2.Append (sixDragonCross.transform.DOScale (new Vector3 (2.5f, 2.5f, 0), 0.5f));
		sequence2.Join(sixDragonCross1.DOFade(1f, 0.5f));
		sequence2.Join (sixDragonCross2.DOFade (1f, 0.5f));
		sequence2.Append (sixDragonCross1.DOFade (0f, 0.3f));
		sequence2.Join (sixDragonCross2.DOFade (0f, 0.3f));
	}

	private void Create6DragonsHelper () {
		for (int i = 0; i < 6; i++) {
			MC_Dragon dragon = objPool.GetObjectFromPool("Dragon").GetComponent<MC_Dragon>();
			dragon.Init (i);
			dragons.Add (dragon);			
		}
		StartCoroutine (CreateMonsterAfterEvent (10f));
	}

	private IEnumerator CreateMonsterAfterEvent(float time){
		// The level is read when the wait ends, so a level change during the event is picked up by
		// IncreaseSpeed.
		yield return new WaitForSeconds (time);
		IncreaseSpeed (gameManager.currentLevel);
	}


	public void Create6BabyDragons() {
		if (gameOver) {
			return;
		}
		CancelInvoke ();
		HideMonster ();
		// Uses only the screen flash, not the ring and cross. The babies appear about 0.25 s after
		// the call.
		sixDragonsFlash.gameObject.SetActive (true);
		sixDragonsFlash.color = new Color32 (255, 255, 255, 0);
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (sixDragonsFlash.DOFade (1f, 0.15f));
		sequence.Append(sixDragonsFlash.DOFade(0f, 0.1f));
		sequence.OnComplete (()=>{
			Create6BabyDragonsHelper();
		});
	}

	private void Create6BabyDragonsHelper(){		
		for (int i = 0; i < 6; i++) {
			MC_MonsterBabyDragon babyDragon = objPool.GetObjectFromPool("MonsterBabyDragon").GetComponent<MC_MonsterBabyDragon>();
			// Baby dragon i takes lane i and a delay from 3 to 6 s, so the six come in staggered.
			// Normal spawning resumes 15 s after they appear.
			babyDragon.Init (i, sixBabyDragonsDelayTimes[i]);
			monsterBabyDragons.Add (babyDragon);
		}
		StartCoroutine(CreateMonsterAfterEvent (15f));
	}

	public void CreateRitual(){
		ritualMonsters.Clear ();
		ritualMonsterNumber = 0;
		CancelInvoke ();
		HideMonster ();
		// With 8, the meter fills at 8 active bullets and only pool slots 0 to 7 can fire until
		// HideRitual restores 21.
		bulletCount = 8;
		GreyOutMeter ();

		// Four random removals from eight positions leave four, still in ascending order. For
		// example, removing 0, 2, 5 and 7 leaves {1, 3, 4, 6}. These index ritualMonsterPositions.
		List <int> rdPos = new List <int>{ 0, 1, 2, 3, 4, 5, 6, 7 };
		for (int i = 0; i < 4; i++) {
			rdPos.RemoveAt (Random.Range (0, rdPos.Count));
		}
		StartCoroutine (CreateRitualGreenFire (rdPos));		
	}

	IEnumerator CreateRitualGreenFire(List <int> rdPos){
		// Timeline: green fires play at start speed 2 for 1.5 s, then speed 3 as the mask and
		// pillars arrive, and stop 0.5 s later. The yellow fires repeat that pattern at the chosen
		// positions. Monsters appear about 4 s after the ritual begins.
		for (int i = 0; i < ritualGreenFire.Length; i++) {			
			ritualGreenFire [i].gameObject.SetActive (true);
			ritualGreenFire [i].startSpeed = 2f;
			ritualGreenFire [i].Play ();
		}
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < ritualGreenFire.Length; i++) {
			ritualGreenFire [i].startSpeed = 3f;
		}
		CreateRitualMask ();
		yield return new WaitForSeconds (0.5f);
		for (int i = 0; i < ritualGreenFire.Length; i++) {
			ritualGreenFire [i].Stop ();
		}

		for (int i = 0; i < 4; i++) {			
			ritualYellowFire [i].gameObject.SetActive (true);
			// Each yellow fire is parented to its chosen position, 0.5 units below it.
			// ritualYellowFire needs at least four entries, and so does ritualGreenFire for
			// HideRitual.
			ritualYellowFire [i].transform.SetParent (ritualMonsterPositions [rdPos [i]]);
			ritualYellowFire [i].transform.localPosition = new Vector3 (0, -0.5f, 0);
			ritualYellowFire [i].startSpeed = 2f;
			ritualYellowFire [i].Play ();
		}
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < 4; i++) {
			ritualYellowFire [i].startSpeed = 3f;
		}
		yield return new WaitForSeconds (0.5f);
		for (int i = 0; i < 4; i++) {
			ritualYellowFire [i].Stop ();
		}
		CreateRitualMonsters (rdPos);
	}

	private void CreateRitualMonsters(List <int> rdPos) {
		for (int i = 0; i < 4; i++) {
			// Each of the four positions gets an egg, charcoal or baby dragon with equal odds.
			// Each monster is added to its normal list and to ritualMonsters, so HideMonster and
			// HideRitual both reach it.
			int monsterType = Random.Range (0, 3);
			switch (monsterType) {
			case 0:{
					MC_MonsterEgg egg = objPool.GetObjectFromPool ("MonsterEgg").GetComponent<MC_MonsterEgg> ();							
					monsterEggs.Add (egg);
					ritualMonsters.Add (egg.transform);
					// The capture child is removed and created again after isRitual is set, then
					// the monster is placed at its position with rotation reset and faded in from
					// transparent over 0.5 s.
					egg.DeleteCapture ();
					egg.isRitual = true;
					egg.CreateCapture ();
					egg.transform.SetParent (ritualMonsterPositions [rdPos [i]]);
					egg.transform.localPosition = Vector3.zero;
					egg.transform.eulerAngles = Vector3.zero;
					egg.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
					egg.GetComponent<SpriteRenderer> ().DOFade (1f, 0.5f);
				}
				break;
			case 1:
				{
					MC_MonsterCharcoal charcoal = objPool.GetObjectFromPool ("MonsterCharcoal").GetComponent<MC_MonsterCharcoal> ();
					monsterCharcoals.Add (charcoal);
					ritualMonsters.Add (charcoal.transform);
					charcoal.DeleteCapture ();
					charcoal.isRitual = true;
					charcoal.CreateCapture ();
					charcoal.transform.SetParent (ritualMonsterPositions [rdPos [i]]);
					charcoal.transform.localPosition = Vector3.zero;
					charcoal.transform.eulerAngles = Vector3.zero;
					charcoal.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
					charcoal.GetComponent<SpriteRenderer> ().DOFade (1f, 0.5f);
				}				
				break;
			case 2:
				{
					MC_MonsterBabyDragon babyDragon = objPool.GetObjectFromPool ("MonsterBabyDragon").GetComponent<MC_MonsterBabyDragon> ();
					monsterBabyDragons.Add (babyDragon);
					ritualMonsters.Add (babyDragon.transform);
					babyDragon.DeleteCapture ();
					babyDragon.isRitual = true;
					babyDragon.CreateCapture ();
					babyDragon.transform.SetParent (ritualMonsterPositions[rdPos[i]]);
					babyDragon.transform.localPosition = Vector3.zero;
					babyDragon.transform.eulerAngles = Vector3.zero;
					babyDragon.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
					babyDragon.GetComponent<SpriteRenderer> ().DOFade (1f, 0.5f);
				}			
				break;
			}
		}
		// CheckRitualCondition runs 3 s after the monsters appear.
		Sequence sequence = DOTween.Sequence ();
		sequence.AppendInterval (3f);
		sequence.OnComplete (CheckRitualCondition);
	}

	void CreateRitualMask() {
		ritualMask.gameObject.SetActive (true);
		ritualMask.color = new Color (1f, 1f, 1f, 0f);
		ritualMask.transform.position = Vector3.zero;
		ritualPillarLeft.gameObject.SetActive (true);
		ritualPillarRight.gameObject.SetActive (true);
		ritualPillarLeft.GetComponent<SpriteRenderer> ().color = Color.white;
		ritualPillarRight.GetComponent<SpriteRenderer> ().color = Color.white;
		// The pillars start one sprite height above the top edge, a quarter of the camera width
		// either side of x = 0.
		ritualPillarLeft.transform.position = new Vector3 (-(mCameraBounds.rightEdge - mCameraBounds.leftEdge) / 4, mCameraBounds.topEdge + ritualPillarLeft.GetComponent<SpriteRenderer> ().bounds.size.y);
		ritualPillarRight.transform.position = new Vector3 ((mCameraBounds.rightEdge - mCameraBounds.leftEdge) / 4, mCameraBounds.topEdge + ritualPillarRight.GetComponent<SpriteRenderer> ().bounds.size.y);
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (ritualMask.DOFade (1f, 0.5f));
		// After fading in at the origin, the mask slides up until its top lines up with the
		// camera's top edge. The pillars drop to rest on the bottom edge over 1 s.
		sequence.Append (ritualMask.transform.DOMoveY (mCameraBounds.topEdge - ritualMask.GetComponent<Renderer>().bounds.size.y/2, 0.5f));
		// SetEase is called on the sequence that Join returns, so the bounce ease applies to the
		// whole sequence.
		sequence.Join (ritualPillarLeft.DOMoveY (mCameraBounds.bottomEdge + ritualPillarLeft.GetComponent<Renderer>().bounds.size.y/2, 1f)).SetEase(Ease.OutBounce);
		sequence.Join (ritualPillarRight.DOMoveY (mCameraBounds.bottomEdge + ritualPillarRight.GetComponent<Renderer>().bounds.size.y/2, 1f)).SetEase(Ease.OutBounce);
		// Cloud puffs switch on after the pillars land. The final camera shake is joined to the
		// last callback.
		sequence.AppendCallback (() => {
			ritualPillarLeftCloudPuff.gameObject.SetActive(true);
		});
		sequence.AppendCallback (() => {
			ritualPillarRightCloudPuff.gameObject.SetActive(true);
		});
		sequence.Join(Camera.main.DOShakePosition(0.5f, 0.5f, 5, 20f));
	}

	private void CheckRitualCondition()
	{
		// Success needs exactly 4. Each ritual monster flies into the pot, then it and its capture
		// child fade over 0.5 s, while the ring and cross effect runs before Ritual2.
		if (ritualMonsterNumber == 4) {
			for (int i = 0; i < ritualMonsters.Count; i++) {
				Sequence sequence = DOTween.Sequence ();
				sequence.Append (ritualMonsters[i].DOMove(pot.transform.position, 0.5f));
				sequence.Append (ritualMonsters [i].GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f));
				sequence.Join (ritualMonsters [i].transform.FindChild ("capture").GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f));
			}
			CreateRingCrossEffect (Ritual2);
		}
		else{
			// Otherwise the monsters and their captures fade out and the ritual is torn down
			// without a reward.
			HideRitualMonsters ();
		}
	}

	private void Ritual() {
		for (int i = 0; i < ritualMonsters.Count; i++) {
			Sequence sequence = DOTween.Sequence ();
			sequence.Append (ritualMonsters[i].DOMove(pot.transform.position, 0.5f));
			sequence.Append (ritualMonsters [i].GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f));
			sequence.Join (ritualMonsters [i].transform.FindChild ("capture").GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f));
			if (i == 0) {
				sequence.AppendCallback (Ritual2);
			}
		}
	}

	private void Ritual2() {
		// Marks the meter as full, which makes FixedUpdate shake the pot, tears down the ritual,
		// and reports a finished curry with a random value from 0 to 5.
		potSmoke2nd.gameObject.SetActive (true);
		isSpicyMeterFull = true;
		HideRitual ();
		gameManager.CompletedCurry (Random.Range (0, 6));
	}

	private void HideRitualMonsters() {
		for (int i = 0; i < ritualMonsters.Count; i++) {
			ritualMonsters [i].GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f);
			ritualMonsters [i].transform.FindChild ("capture").GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f);
		}
		HideRitual ();
	}

	public void CreateFireOnMonster (Transform monster) {
		// Three pooled particle systems are parented to the monster at fixed offsets. Each stops
		// after 2 s and goes back to the pool 0.5 s later.
		for (int i = 0; i < 3; i++) {
			ParticleSystem fire = objPool.GetObjectFromPool ("RitualFireOnMonster").GetComponent<ParticleSystem>();
			fire.transform.SetParent (monster);
			switch (i) {
				case 0:
					fire.transform.localPosition = new Vector3(-0.6f, -0.3f,0);
					break;
				case 1:
					fire.transform.localPosition = new Vector3(0.5f, -0.5f, 0);
					break;
				case 2:
					fire.transform.localPosition = new Vector3 (0f, -1.3f, 0);
					break;
			}
			fire.Play ();
			HideFireOnMonster (fire);
		}
	}

	void HideFireOnMonster (ParticleSystem fire) {
		Sequence sequence = DOTween.Sequence ();
		sequence.AppendInterval (2f);
		sequence.AppendCallback (() => {
			fire.Stop();
		});
		sequence.AppendInterval (0.5f);
		sequence.AppendCallback (() => {
			objPool.ReturnObjectToPool(fire.gameObject);
		});
	}

	private void HideRitual() {
		// Indexes 0 to 3 of both fire arrays, so each needs at least four entries.
		for (int i = 0; i < 4; i++) {
			ritualGreenFire [i].gameObject.SetActive (false);
			ritualYellowFire [i].gameObject.SetActive (false);
		}
		for (int i = 0; i < ritualMonsters.Count; i++) {
			// Ritual monsters are moved far off screen before going back to the pool.
			// ritualMonsters itself is cleared only by the next CreateRitual.
			ritualMonsters [i].position = new Vector3 (20, 20, 0);
			objPool.ReturnObjectToPool (ritualMonsters [i].gameObject);
		}
		ritualMask.DOFade (0f, 0.5f).OnComplete (()=> {
			ritualMask.gameObject.SetActive(false);
		});
		ritualPillarLeft.GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f).OnComplete (()=> {
			ritualPillarLeft.gameObject.SetActive(false);
		});
		ritualPillarRight.GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f).OnComplete (()=> {
			ritualPillarRight.gameObject.SetActive(false);
		});
		// Restores the full pool size and relights the meter. Normal spawning resumes 2 s later.
		bulletCount = 21;
		LightOutMeter ();
		ritualMonsterNumber = 0;
		StartCoroutine (CreateMonsterAfterEvent (2f));
	}

	/**
	 * Spawn slime(Slime)
	 * */
	public void CreateSlime(){
		if(gameOver){
			return;
		}
		MC_Slime slime = objPool.GetObjectFromPool("Slime").GetComponent<MC_Slime>();
		slimes.Add(slime);
		slime.Init ();
	}

	/**
	 * Spawn monsterEgg
	 * */
	private void CreateEgg(){
		if(gameOver){
			return;
		}
		MC_MonsterEgg egg = objPool.GetObjectFromPool("MonsterEgg").GetComponent<MC_MonsterEgg>();
		monsterEggs.Add(egg);
		egg.Init ();
	}

	/**
	 * Spawn monsterCharcoal
	 * */
	private void CreateCharcoal(){
		if(gameOver){
			return;
		}
		MC_MonsterCharcoal charcoal = objPool.GetObjectFromPool("MonsterCharcoal").GetComponent<MC_MonsterCharcoal>();
		monsterCharcoals.Add(charcoal);
		charcoal.Init ();
	}

	/**
	 * Spawn monsterBabyDragon
	 * */
	private void CreateBabyDragon(){
		if(gameOver){
			return;
		}
		MC_MonsterBabyDragon babyDragon = objPool.GetObjectFromPool("MonsterBabyDragon").GetComponent<MC_MonsterBabyDragon>();
		monsterBabyDragons.Add(babyDragon);
		// The arguments -1 and 0 differ from the lane index and delay that
		// Create6BabyDragonsHelper passes.
		babyDragon.Init (-1, 0);
	}

	public void CreateTentacles() {
		if (gameOver) {
			return;
		}
		// The eyes fade in over 1 s and hold for 1 s. The tentacles spawn while the eyes fade out
		// over 1 s. The level schedule resumes 15 s after the spawn.
		CancelInvoke ();
		HideMonster ();
		tentaclesEyes.gameObject.SetActive (true);
		tentaclesEyes.color = new Color32 (255, 255, 255, 0);
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (tentaclesEyes.DOFade (1f, 1f));
		sequence.AppendInterval (1f);
		sequence.AppendCallback (CreateTentaclesHelper);
		sequence.Append (tentaclesEyes.DOFade (0f, 1f));
	}

	private void CreateTentaclesHelper() {
		int tentaclesIndex = 0;
		List <MC_Tentacles> tentaclesList = new List <MC_Tentacles> ();
		// All eight start areas are used in random order, so eight tentacles spawn each time.
		List <int> rdList = RandomAmountAreas ();
		for (int i = 0; i < rdList.Count; i++) {
			MC_Tentacles tentacle = objPool.GetObjectFromPool("MonsterTentacles").GetComponent<MC_Tentacles>();
			tentacles.Add (tentacle);
			tentaclesList.Add (tentacle);
			int current = rdList [i];
			tentacle.path.wps.Clear ();
			// Builds a waypoint loop of Count + 1 entries, starting at the area's waypoint and
			// wrapping to 0. It ends back at its start: with 20 waypoints and a start of 15, it
			// runs 15 to 19, 0 to 14, then 15. tentaclesPath needs more than 15 waypoints.
			for (int j = 0; j < tentaclesPath.wps.Count+1; j++) {
				tentacle.path.wps.Add (tentaclesPath.wps [current]);
				current++;
				if (current >= tentaclesPath.wps.Count) {
					current = 0;
				}
			}
			// The first three tentacles in the shuffled order are started with true and the rest
			// with false.
			if (tentaclesIndex < 3) {
				tentacle.Init (tentaclesPath.wps [rdList [i]], true);
				tentaclesIndex++;
			} else {
				tentacle.Init (tentaclesPath.wps [rdList [i]], false);
			}
		}

		// Sorts the tentacles by y position, lowest first, by swapping any later entry that is
		// lower than the current one.
		for (int i = 0; i < tentaclesList.Count - 1; i++) {
			for (int j = i; j < tentaclesList.Count; j++) {
				if (tentaclesList [i].transform.position.y > tentaclesList[j].transform.position.y) {
					MC_Tentacles temp = tentaclesList [i];
					tentaclesList [i] = tentaclesList [j];
					tentaclesList [j] = temp;
				}
			}
		}
		// A higher position gets a higher sorting order, so tentacles higher on screen draw over
		// lower ones. Each mask sits one order below its own tentacle: 3 and 4, then 5 and 6, and
		// so on.
		for (int i = 0; i < tentaclesList.Count; i++) {
			tentaclesList[i].tentaclesMask.sortingOrder = i * 2 + 3;
			tentaclesList[i].tentacles.sortingOrder = i * 2 + 4;
		}

		StartCoroutine (CreateMonsterAfterEvent (15f));
	}

	private bool CheckOverlap(Vector3 pos) {
		for (int i = 0; i < tentacles.Count; i++) {
			if (tentacles [i].boxCollider.OverlapPoint (pos)) {
				return false;
			}
		}
		return true;
	}

	private List <int> RandomAmountAreas() {
		// Fixed waypoint indices for the start areas. The loop below moves them in random order
		// into a new list. The values are distinct, so Remove takes each one out exactly once.
		List <int> oldList = new List <int> { 0, 2, 3, 15, 8, 9, 10, 11 };
		List <int> newList = new List <int> ();
		int count = oldList.Count;
		for (int i = 0; i < count; i++) {
			int area = oldList [Random.Range (0, oldList.Count)];
			newList.Add (area);
			oldList.Remove (area);
		}
		return newList;
	}

	/**
	 * Spawn Ingredient
	 * */
	public void CreateIngredient(Vector3 position, Vector3 direction){
		if(gameOver){
			return;
		}
		MC_Ingredient ingredient = objPool.GetObjectFromPool("Ingredient").GetComponent<MC_Ingredient>();
		ingredients.Add(ingredient);
		ingredient.Init (position, direction);
	}

	public void IncreaseIngredients()
	{
		// Lights fire number IngredientAmount before counting, so IngredientFires needs at least
		// three entries. The third ingredient starts the ritual and puts all the fires out.
		IngredientFires [IngredientAmount].gameObject.SetActive (true);
		IngredientAmount++;
		if (IngredientAmount >= 3) {
			IngredientAmount = 0;
			CreateRitual ();
			TurnOffIngredientFires ();
		}
	}

	private void CreateRainbow()
	{
		if(gameOver){
			return;
		}
		int rainbowType;
		// Below 40 points only rainbow charcoal appears. Below 80 it is egg or charcoal. From 80
		// on, any of the three types.
		if (gameManager.score < 40) {
			rainbowType = 1;
		} else if (gameManager.score < 80) {
			rainbowType = Random.Range (0, 2);
		} else {
			rainbowType = Random.Range (0, 3);
		}
		switch (rainbowType) {
		case 0:
			{
				MC_MonsterEgg monsterEgg = objPool.GetObjectFromPool("MonsterEggRainbow").GetComponent<MC_MonsterEgg>();
				monsterEggs.Add(monsterEgg);
				monsterEgg.Init ();
			} 
			break;
		case 1:
			{
				MC_MonsterCharcoal monsterCharcoal = objPool.GetObjectFromPool("MonsterCharcoalRainbow").GetComponent<MC_MonsterCharcoal>();
				monsterCharcoals.Add(monsterCharcoal);
				monsterCharcoal.Init ();
			}
			break;
		case 2:
			{
				MC_MonsterBabyDragon monsterBabyDragon = objPool.GetObjectFromPool("MonsterBabyDragonRainbow").GetComponent<MC_MonsterBabyDragon>();
				monsterBabyDragons.Add(monsterBabyDragon);
				monsterBabyDragon.Init (-1, 0);
			}
			break;
		}
	}

	public void SpawnMiddleDragon() {
		CanSpawnMiddleDragon = true;
	}

	/// <summary>
	/// Grows the circle back after shootCircles shrinks it. Scale is capped at 1 when x goes past
	/// it.
	/// </summary>
	public void inflatePowerCircle(float rate){
		potCurry.transform.localScale = new Vector3(potCurry.transform.localScale.x + rate, potCurry.transform.localScale.y + rate, 0);
		if(potCurry.transform.localScale.x > 1f)
		{
			potCurry.transform.localScale = new Vector3(1f,1f,0);
		}
	}

	public void InitPotFires()
	{
		potFireActiveCount = 0;
		for (int i = 0; i < potFires.Length; i++) {
			potFires [i].SetActive (true);
		}
	}

	public void InitMonster() {
		// Every active child of the pool's transform goes back to the pool. This reaches pooled
		// objects the tracking lists no longer hold.
		for (int i = 0; i < objPool.transform.childCount; i++) {
			if (objPool.transform.GetChild (i).gameObject.activeInHierarchy) {
				objPool.ReturnObjectToPool (objPool.transform.GetChild (i).gameObject);
			}
		}
	}
	/**
	 * Hide tapPanel and monsters
	 * */
	public void HideLevelElements() {
		tapPanel.SetActive(false);
		HideMonster ();
	}

	private void HideMonster()
	{
		// Each tracked monster is hidden, but the lists are not cleared, so a later call hides the
		// same objects again.
		for(int i = 0; i < slimes.Count; i++)
		{
			slimes[i].Hide ();
		}
		for(int i = 0; i < dragons.Count; i++)
		{
			dragons[i].Hide ();
		}
		for(int i = 0; i < metiors.Count; i++)
		{
			metiors[i].Hide();
		}
		for(int i = 0; i < monsterEggs.Count; i++)
		{
			monsterEggs[i].Hide ();
		}
		for(int i = 0; i < monsterCharcoals.Count; i++)
		{
			monsterCharcoals[i].Hide ();
		}
		for(int i = 0; i < monsterBabyDragons.Count; i++)
		{
			monsterBabyDragons[i].Hide ();
		}
		for (int i = 0; i < ingredients.Count; i++) {
			ingredients [i].Hide ();
		}
		for (int i = 0; i < tentacles.Count; i++) {
			tentacles [i].Hide ();
		}
		// Active bullets fade through BulletScript instead of being switched off here.
		// CountFireWallActive keeps counting them until they deactivate.
		foreach (GameObject bulletObject in GameObject.FindGameObjectsWithTag("Bullet")) {
			if (bulletObject.activeInHierarchy) {
				bulletObject.GetComponent<BulletScript>().FadeBullet();
			}
		}
		if (KillerMonster != null) {
			KillerMonster.gameObject.SetActive (true);
			KillerMonster.transform.position = KillerMonsterPos;
		}
	}

	public void showLevelElements()
	{
		solidCircle.SetActive(true);
		player.SetActive(true);
		potCurry.SetActive(true);
		tapPanel.SetActive(true);
		potImage.color = Color.white;
		potCurry.GetComponent<SpriteRenderer>().color = Color.white;

	}
	/**
	 * 
	 * When game is over
	 * */
	public void doGameOver(){
		// Clearing gameStarted stops shooting input. CancelInvoke stops scheduled spawns.
		gameOver = true;
		gameStarted = false;
		CancelInvoke();
		HideLevelElements();
		PersistentSingleton<SoundController>.Instance.PlaySound("GalnotorDeath");
		PersistentSingleton<SoundController>.Instance.PlaySound("GalnotorSplat");
		potImageFlashing.gameObject.SetActive (true);
		potImageFlashing.color = new Color (255, 255, 255, 0);
		//Monster's death
		Sequence sequence = DOTween.Sequence();
		sequence.Append(potImageFlashing.DOFade (1f, 0.3f));
		sequence.Append (potImageFlashing.DOFade (0f, 0.3f));
		sequence.Append (potImage.transform.DOShakePosition (0.3f, 1f, 20, 90, false));
		sequence.AppendInterval (0.2f);
		sequence.AppendCallback (delegate {
			BreakPot (true);
		});
		sequence.AppendInterval (0.2f);
		sequence.AppendCallback (GameOver1);

		// Stops any MakeItHot pulse and restores the fast background, so a slow effect in progress
		// does not stay on the results screen.
		DOTween.Kill (layerRed, false);
		DOTween.Kill (layerBlue, false);
		DOTween.Kill (layerLight, false);
		layerBgFast.DOFade (1f, 1f);
		layerBgSlow.DOFade (0f, 1f);
	}

	void GameOver1() {
		Sequence sequence = DOTween.Sequence();
		// The blood splatter plays and GameOver2 follows 0.2 s later.
		sequence.AppendCallback (()=>{bloodSplatter.gameObject.SetActive(true);});
		sequence.AppendCallback (()=>{bloodSplatter.Play();});
		sequence.AppendInterval (0.2f);
		sequence.AppendCallback (GameOver2);
	}

	void GameOver2() { 
		PersistentSingleton<SoundController>.Instance.PlayMusic ("MC_MenuBG");
		// With a logged-in customer, two high-score requests run in a chain (the one for
		// highScoreAllTime, then the one for highScoreWeekly) before the result shows. Without
		// one, the result shows at once with no high scores set.
		if (null != PersistentSingleton<GlobalManager>.Instance.Customer) {
			PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore (MC_GetHighScoreCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, 2, 1);
		} else {
			uiController.ShowResult (null, gameManager.score);
		}
	}
		
	public void BreakPot(bool isBreak){
		PersistentSingleton<SoundController>.Instance.PlaySound ("PotExplostion");
		// The explosion sound plays whether the pot breaks or is restored. Only the Animator's
		// "Break" flag differs.
		if (isBreak) {
			pot.GetComponent<Animator>().SetBool("Break", true);
		} else {
			pot.GetComponent<Animator>().SetBool("Break", false);
		}
	}

	public void MC_GetHighScoreCallback(int highScore)
	{
		uiController.highScoreAllTime = highScore;
		PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore (MC_GetHighScoreWeeklyCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, 2, 2);
	}
	public void MC_GetHighScoreWeeklyCallback(int highScore)
	{
		uiController.highScoreWeekly = highScore;
		uiController.ShowResult (null, gameManager.score);
	}

	public bool CheckTutorial(){
		// Reads the pref again each call and updates isTutorialEnter. Once the pref is set, the
		// next call through newGameInit or SwitchCameraBloom ends the FixedUpdate freeze.
		if (PlayerPrefs.GetInt ("TutorialEnterGalbeRio", 0) == 0) {
			isTutorialEnter = true;
			return true;
		}
		isTutorialEnter = false;
		return false;
	}

	public void SwitchCameraBloom() {
		// Bloom and HDR are on only while the tutorial is pending. The main camera must carry a
		// Bloom component.
		if (CheckTutorial ()) {
			Camera.main.gameObject.GetComponent <UnityStandardAssets.ImageEffects.Bloom> ().enabled = true;
			Camera.main.hdr = true;
		} else {
			Camera.main.hdr = false;
			Camera.main.gameObject.GetComponent <UnityStandardAssets.ImageEffects.Bloom> ().enabled = false;
		}
	}

	public void TurnOffIngredientFires()
	{
		for (int i = 0; i < IngredientFires.Length; i++) {
			IngredientFires [i].gameObject.SetActive (false);
		}
	}

	public void GreyOutMeter() {
		// Greys pot fires from index 7 onward while the ritual runs. LightOutMeter, called from
		// HideRitual, turns the same range white again.
		for (int i = 7; i < potFires.Length; i++) {
			potFires [i].GetComponent<SpriteRenderer> ().color = Color.grey;
		}
	}

	public void LightOutMeter() {
		for (int i = 7; i < potFires.Length; i++) {
			potFires [i].GetComponent<SpriteRenderer> ().color = Color.white;
		}
	}
}
