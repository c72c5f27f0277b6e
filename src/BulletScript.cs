/*
 * Moves a bullet toward a target point and then holds it there: after a delay its sprite jitters,
 * and after a longer wait it fades out and deactivates itself. moveToPosition arms and resets the
 * state that FixedUpdate reads, so it must run before any movement. Trigger contacts with tagged
 * objects switch on the small explosion collider, play sounds, and score or hide the other object.
 * Each completed fade feeds the game loop's power circle and spicy meter.
 */
using UnityEngine;
using DG.Tweening;

public class BulletScript : MonoBehaviour {

	public CircleCollider2D explosionColliderSmall;
	public CircleCollider2D explosionColliderBig;


	protected bool startMoving;
	protected Vector3 target;
	private float countHideTime;
	private float countStartShakeTime;
	private bool endMoving;
	private bool isShaked;
	private Vector3 shakePosition;
	private float countShakeTime;
	protected GameLoopScript gameLoop;
	protected MC_GameManager gameManager;
	private float timeToHide = 9f;
	private float timeToShake = 3f;
	private float shake_plus = 0.015f; 
	private float shake_minus = -0.015f;
	private float shake_increase = 0.1f; // Will increase after each shake
	public float speed = 0.2f;

	public SpriteRenderer spriteRenderer;
	void Awake () {
		gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();
	}

	void FixedUpdate () {
		if( startMoving ){
			// Each step covers speed (0.2) of the remaining distance, so a target 1 unit away is
			// 0.8 away after one step and 0.64 after two; it nears the target without quite
			// reaching it, hence the 0.02 arrival threshold below.
			this.transform.localPosition = Vector3.Lerp(this.transform.localPosition,this.target,this.speed);
			if( Vector3.Distance(this.transform.localPosition,this.target) <= 0.02f){
				// Both timers run only while the bullet sits at the target: after timeToHide (9s)
				// it fades, and after timeToShake (3s) it starts shaking.
				if( (countHideTime -= Time.fixedDeltaTime) <= 0 ){
					countHideTime = timeToHide;
					FadeBullet();
				}
				if( !endMoving ){
					endMoving = true;
				}
				if( countStartShakeTime <= 0 ){
					Shake();
				}else{
					countStartShakeTime -= Time.fixedDeltaTime;
				}
				
			}
		}
	}

	void Shake(){
		if( (countShakeTime -= Time.fixedDeltaTime ) <= 0 ){
			// The offset lies within ±0.015 scaled by 1 + shake_increase, so the first shake is at
			// most 0.0165; shake_increase grows by 0.01 per shake, and the clamp caps the offset
			// at 0.3.
			shakePosition.x = (Random.Range(shake_plus, shake_minus) * (1 + shake_increase));
			shakePosition.y = (Random.Range(shake_plus, shake_minus) * (1 + shake_increase));
			shakePosition.z = 0f;
			shakePosition.x = Mathf.Clamp(shakePosition.x, -0.3f, 0.3f);  // set Limited Value
			shakePosition.y = Mathf.Clamp(shakePosition.y, -0.3f, 0.3f);// set Limited Value

			spriteRenderer.gameObject.transform.localPosition = shakePosition;
			countShakeTime = 0.01f;
			shake_increase = shake_increase + 0.01f;
		}
	}

	void Fade(){
		Sequence fade = DOTween.Sequence();
		fade.Append(spriteRenderer.DOFade(0f,0.2f));
		fade.Append(spriteRenderer.DOFade(1f,0.2f));
		fade.Append(spriteRenderer.DOFade(0f,0.2f));
		fade.Append(spriteRenderer.DOFade(1f,0.2f));
		fade.Append(spriteRenderer.DOFade(0f,0.2f));
		fade.Append(spriteRenderer.DOFade(1f,0.2f));
		fade.Append(spriteRenderer.DOFade(0f,0.2f));
		fade.Append(spriteRenderer.DOFade(1f,0.2f).OnComplete(FadeBullet));
	}

	public void moveToPosition(Vector3 targetPosition){
		explosionColliderSmall.gameObject.SetActive(false);
		explosionColliderBig.gameObject.SetActive(false);
		// Restores the full alpha an earlier fade left at zero; the timers and shake growth are
		// also reset so a reused bullet starts fresh.
		spriteRenderer.color = Color.white;
		this.countHideTime = this.timeToHide;
		this.target = targetPosition;
		this.startMoving = true;
		this.isShaked = false;
		this.endMoving = false;
		this.shake_increase = 0.1f;

		countStartShakeTime = timeToShake;
	} 

	void ShowExplosionCollider(bool isBigExplosion){
		if (isBigExplosion) {
			explosionColliderBig.gameObject.SetActive (true);
		} else {
			explosionColliderSmall.gameObject.SetActive (true);
		}
	}

	public void FadeBullet(){
		// Deactivation waits until the 0.2s fade has finished.
		spriteRenderer.DOFade(0f,0.2f).OnComplete(this.FadeBulletCompleted);
	}

	void FadeBulletCompleted(){
		this.gameObject.SetActive(false);
		gameLoop.inflatePowerCircle(GameLoopScript.PowerCircleInflationRate);
		gameLoop.CountSpicyMeter();


	}

	void OnTriggerEnter2D (Collider2D other) {
		if ((other.tag == "Metior")) {
			ShowExplosionCollider (false);
			Instantiate (gameLoop.bombExplosionEffectSmall, this.gameObject.transform.position, Quaternion.identity);
			PersistentSingleton<SoundController>.Instance.PlaySound("CoinObtain");
			PersistentSingleton<SoundController>.Instance.PlaySound("MonsterDie2");
			return;
		}

		if ((other.tag == "Slime")) {
			gameManager.IncreaseScore (1);
			other.GetComponent<MC_Slime>().MoveOut();
			ShowExplosionCollider (false);
			PersistentSingleton<SoundController>.Instance.PlaySound("CoinObtain");
			PersistentSingleton<SoundController>.Instance.PlaySound("MonsterDie2");
		}

		if ((other.tag == "MonsterEgg") || (other.tag == "MonsterBabyDragon")) {
			CreateBurntEffect (other.gameObject);
			ShowExplosionCollider (false);
			PersistentSingleton<SoundController>.Instance.PlaySound("CoinObtain");
			PersistentSingleton<SoundController>.Instance.PlaySound("MonsterDie2");
		}

		if ((other.tag == "MonsterCharcoal")) {
			//explode when not during ritual / else ignored
			if (!other.GetComponent<MC_MonsterCharcoal> ().isRitual) {
				Instantiate (gameLoop.bombExplosionEffectSmall, this.gameObject.transform.position, Quaternion.identity);
			}
			ShowExplosionCollider (false);
			PersistentSingleton<SoundController>.Instance.PlaySound("CoinObtain");
			PersistentSingleton<SoundController>.Instance.PlaySound("MonsterDie2");

		}

		if ((other.tag == "Bullet")) {
			// Another bullet causes a fade only once this one has reached its target; a bullet
			// still moving ignores the contact.
			if (endMoving == true) {
				FadeBullet ();
			}
			return;
		}

		if ((other.tag == "Ingredient")) {
			other.GetComponent<MC_Ingredient>().Hide();
			return;
		}

		if ((other.tag == "ExplosionCollider")){
			// The power circle is inflated here and again when the fade completes, so this contact
			// inflates it twice.
			gameLoop.inflatePowerCircle( GameLoopScript.PowerCircleInflationRate);
			FadeBullet ();
			
		}


	}

	void CreateBurntEffect(GameObject monster){
		// A monster with no children gets one smoke effect parented at its centre; later hits find
		// that child and add no more.
		if (monster.transform.childCount == 0) {
			GameObject smoke = Instantiate (gameLoop.monsterBurntEffect, monster.transform.position, Quaternion.identity);
			smoke.transform.SetParent (monster.transform);
			smoke.transform.localPosition = Vector3.zero;
			smoke.name = "smoke";
		}
	}

}
