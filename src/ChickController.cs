/*
 * Drives one chick enemy through a small state machine. It waits at the first point of its path,
 * starts chasing once the player is within canSeeDistance and more than one unit above it, and
 * from CHASING only the COLLISION trigger leads on, to DIE. Init must run before Update, since it
 * finds the pool and player by tag, builds the states and resets to WAITING. While the player's
 * isFreezeEnemy flag is set, both the waiting and chasing handlers zero the animator speed instead
 * of acting; PlayAnimation restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MarchingBytes;

public class ChickController : MonoBehaviour {

	public const string WAITING					= "WAITING";
	public const string CHASING					= "CHASING";
	public const string FREEZING				= "FREEZING";
	public const string DIE						= "DIE";
	public const string SAW						= "SAW";
	public const string COLLISSION				= "COLLISION";

	public bool active;
	public float canSeeDistance;
	public float speed;

	public BoxCollider2D _boxCollider			{ get; private set; }
	private RaycastHit2D hitTop;
	private RaycastHit2D hitLeft;
	private RaycastHit2D hitRight;
	private bool isCollideTop;
	private bool isCollideLeft;
	private bool isCollideRight;
	/// <summary>
	/// Holds the sidestep direction chosen on the first blocked frame; cleared on any frame with no
	/// Obstacles-tagged collider straight above.
	/// </summary>
	private bool sidestepChosen;
	private Vector3 moveDirection;
	private StateMachine stateMachine;
	private PlayerController player;
	private Animator animator;

	public enum FollowType
	{
		MoveTowards,
		Lerp
	}
	public FollowType Type;
	public PathDefinition Path;
	public float Speed = 1;
	public float MaxDistanceToGoal = .1f;
	public Vector3 CurrentSpeed;

	private IEnumerator<Transform> _currentPoint;

	private EasyObjectPool objPool;

	// Use this for initialization
	void Start ()
	{
	}

	public void Init()
	{
		objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();

		if(player == null)
		{
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		}

		// The state machine is built once and kept when the chick is reused from the pool; later
		// Init calls only reset its current state.
		if (stateMachine == null)
		{
			// StateMachine 초기화.
			stateMachine = new StateMachine();
			
			stateMachine.CreateState(WAITING, OnWaiting);
			stateMachine.CreateState(CHASING, OnChasing);
			stateMachine.CreateState(DIE, OnDie);
			stateMachine.CreateTransition(WAITING, CHASING, SAW, null, OnChasingIn);
			stateMachine.CreateTransition(CHASING, DIE, COLLISSION, null, OnDieIn);
		}

		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}

		// Without a path the chick keeps its previous state and active flag, because this return
		// comes before the reset.
		if (Path == null)
		{
			Debug.LogError("Path Cannot be null", gameObject);
			return;
		}

		active = false;
		stateMachine.SetCurrentState(WAITING);

		// Only the first point of the path is read here, and the chick is placed on it.
		_currentPoint = Path.GetPathEnumerator();
		_currentPoint.MoveNext();

		// An empty path leaves the chick where it was, though it is already reset to WAITING.
		if (_currentPoint.Current == null)
		{
			return;
		}
		transform.position = _currentPoint.Current.position;

		// If enemies are already frozen at spawn, an ice effect is taken from the pool, set to
		// unit scale and shaken at the chick's position.
		if(player.isFreezeEnemy)
		{
			GameObject ice = objPool.GetObjectFromPool("IceEffect");
			ice.transform.localScale = Vector3.one;
			ice.transform.position = transform.position;
			ice.GetComponent<Ice>().Shake();
		}

		if(_currentPoint.Current.position.x > transform.position.x)
		{
			transform.eulerAngles = new Vector3(0f, 180f, 0f);
		}
		else
		{
			transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Runs the handler of whichever state is current, once per frame.
		stateMachine.Update();
	}

	void OnWaiting()
	{

		if(player.isFreezeEnemy)
		{
			animator.speed = 0f;
		}
		else if(Vector3.Distance(transform.position, player.transform.position) <= canSeeDistance)
		{
			// The player must be in range and more than one unit higher: in range and 1.5 units
			// above fires SAW, while 0.5 above does not.
			if((player.transform.position.y - transform.position.y) > 1f)
			{
				stateMachine.ProcessTriggerEvent(SAW);
			}
		}
	}
	/// <summary>
	/// Each frame casts 1-unit rays up, then left and right; a hit on top takes priority, and the
	/// side rays are only cast when no obstacle is above.
	/// </summary>
	void OnChasing()
	{
		if(player.isFreezeEnemy)
		{
			animator.speed = 0f;
		}
		else
		{
			hitTop = Physics2D.Raycast(transform.position, Vector3.up, 1f);
			if (hitTop.collider != null && hitTop.collider.gameObject.CompareTag("Obstacles"))
			{
				isCollideTop = true;
			}
			else
			{
				sidestepChosen = false;
				isCollideTop = false;

				// A non-null left hit clears the right flag, so the right ray counts only when
				// nothing is to the left; a left collider not tagged Obstacles leaves
				// isCollideLeft unchanged.
				hitLeft = Physics2D.Raycast(transform.position, Vector3.left, 1f);
				hitRight = Physics2D.Raycast(transform.position, Vector3.right, 1f);
				if (hitLeft.collider != null)
				{
					isCollideRight = false;
					if (hitLeft.collider.gameObject.CompareTag("Obstacles"))
					{
						isCollideLeft = true;
					}
				}
				else if (hitRight.collider != null)
				{
					isCollideLeft = false;
					if (hitRight.collider.gameObject.CompareTag("Obstacles"))
					{
						isCollideRight = true;
					}
				}
				else
				{
					isCollideRight = false;
					isCollideLeft = false;
				}
			}


			// While blocked above, the side is chosen on the first frame (left on the right half of
			// the screen, else right) and sidestepChosen keeps it on later frames.
			if (isCollideTop)
			{
				if (Camera.main.WorldToScreenPoint(transform.position).x >(Screen.width / 2) && !sidestepChosen)
				{
					moveDirection = Vector3.left;
					sidestepChosen = true;
				}
				else if (!sidestepChosen)
				{
					moveDirection = Vector3.right;
					sidestepChosen = true;
				}
				transform.position = Vector2.MoveTowards(transform.position, transform.position + moveDirection, speed*Time.deltaTime);
			}
			else if (isCollideLeft)
			{
				// Blocked on the left, the chick steps right by speed*deltaTime instead of heading
				// for the player.
				transform.position = Vector2.MoveTowards(transform.position, transform.position + Vector3.right, speed*Time.deltaTime);
			}
			else if (isCollideRight)
			{
				transform.position = Vector2.MoveTowards(transform.position, transform.position + Vector3.left, speed*Time.deltaTime);
			}
			else
			{
				// With nothing in the way it homes on the player in x and y; the Vector2
				// conversion sets z to 0.
				transform.position = Vector2.MoveTowards(transform.position, player.transform.position, speed*Time.deltaTime);
			}
		}
	}

	void OnDie()
	{

	}

	void OnChasingIn()
	{
		// Plays once, on entering CHASING through the SAW trigger.
		PersistentSingleton<SoundController>.Instance.PlaySound("Bird");
	}

	void OnDieIn()
	{
		
	}

	public void StopAnimation()
	{
		animator.enabled = false;
	}

	public void PlayAnimation()
	{
		// Speed is restored as well as enabling, because the frozen handlers pause the animator
		// with zero speed rather than by disabling it.
		animator.speed = 1f;
		animator.enabled = true;
	}
}
