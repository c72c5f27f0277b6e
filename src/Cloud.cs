using UnityEngine;
using DG.Tweening;
using MarchingBytes;
 
/// <summary>
/// Cloud platform moved by tweens or a looping path depending on Type; tween chains keep going only
/// while active is true.
/// </summary>
public class Cloud : MonoBehaviour
{
	public bool active;
	/// <summary>
	/// 기본어항 
	/// 1 상하
	/// 2 좌우
	/// 3 패스
	/// </summary>
	public int Type								{ get; set; }
	public float time							{ get; set; }

	public float left							{ get; set; }
	public float right							{ get; set; }
	public float up								{ get; set; }
	public float down							{ get; set; }


	public float zoomTime;
	public float zoomInSize;
	public float zoomOutSize;

	public float moveTime;
	public float top;
	public float bottom;

	private PlayerController player;

	private EasyObjectPool objPool;

	public enum FollowType
	{
		MoveTowards,
		Lerp
	}
	public FollowType fType;

	public PathDefinition Path;
	public float Speed = 1f;
	public float MaxDistanceToGoal = .1f;
	public Vector3 CurrentSpeed;
	public int CurrentPoint	{ get; set; }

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
		
		// Kills tweens left over from a previous use in the pool before the new animation starts.
		transform.DOKill();
		Animate();
	}

	/// <summary>
	/// 방향에 따라 애니메이션 실행
	/// </summary>
	public void Animate()
	{
		switch (Type)
		{
			case 0:
				break;
			case 1:
				// Compares the parent's local height with the camera half-height to choose the
				// first direction; the tween then alternates on its own.
				if(transform.parent.transform.localPosition.y > Camera.main.orthographicSize)
				{
					GoDown();
				}
				else
				{
					GoUp();
				}
				break;
			case 2:
				// Viewport x 0.5 is the screen centre in world space, so clouds right of centre
				// start moving left.
				if(transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(.5f, 0f, 0f)).x)
				{
					
					GoLeft();
				}
				else
				{
					GoRight();
				}
				break;
			case 3:
				CurrentPoint = 0;
				transform.position = Path.Points[CurrentPoint].transform.position;
				break;
			default: break;
		}
	}

	void Update()
	{
		// Only path clouds move here; setting CurrentPoint negative stops path following.
		if(Type != 3 || CurrentPoint < 0)
		{
			return;
		}
		Vector3 start = transform.position;
		
		if(fType == FollowType.MoveTowards)
		{
			
			//Then move the gameobject to our current point by some speed amount in t seconds.
			transform.position = Vector3.MoveTowards(transform.position, Path.Points[CurrentPoint].transform.position, Time.deltaTime * Speed);
		}
		else if( fType == FollowType.Lerp)
		{
			// Otherwise it must be Lerp.
			transform.position = Vector3.Lerp(transform.position, Path.Points[CurrentPoint].transform.position, Time.deltaTime * Speed);
		}

		// Squared distances avoid a square root; with MaxDistanceToGoal 0.1 the point counts as
		// reached within 0.01 squared units.
		float sqrDistnace = (transform.position - Path.Points[CurrentPoint].transform.position).sqrMagnitude;
		if (sqrDistnace < MaxDistanceToGoal * MaxDistanceToGoal)
		{
			CurrentPoint++;
		}

		// Wraps to the first point so the path loops forever.
		if (CurrentPoint >= Path.Points.Length)
		{
			CurrentPoint = 0;
			
		}
		Vector3 end = transform.position;
		
			
		// A zero deltaTime would divide by zero here.
		CurrentSpeed = (end - start) / Time.deltaTime;
	}


	/// <summary>
	/// 로컬 y : 상승
	/// </summary>
	public void GoLocalUp()
	{
		// Chained callbacks may fire before Init has found the player, so they stop quietly
		// instead.
		if(player == null)
		{
			return;
		}
		if(active && !player.isFreezeEnemy)
		{
			transform.DOLocalMoveY(top, moveTime).OnComplete(GoLocalDown);
		}
	}

	/// <summary>
	/// 로컬 y : 하락
	/// </summary>
	public void GoLocalDown()
	{
		if(player == null)
		{
			return;
		}
		if(active && !player.isFreezeEnemy)
		{
			transform.DOLocalMoveY(bottom, moveTime).OnComplete(GoLocalUp);
		}
	}

	/// <summary>
	/// 세로 크기 증가
	/// </summary>
	public void ZoomIn()
	{
		if(active && !player.isFreezeEnemy)
		{
			transform.DOScaleY(zoomInSize, zoomTime).OnComplete(ZoomOut);
		}
	}
	/// <summary>
	/// 세로 크기 감소
	/// </summary>
	public void ZoomOut()
	{
		if(active && !player.isFreezeEnemy)
		{
			transform.DOScaleY(zoomOutSize, zoomTime).OnComplete(ZoomIn);
		}
	}
	/// <summary>
	/// 왼쪽 이동
	/// </summary>
	public void GoLeft()
	{
		if(active)
		{
			transform.DOMoveX(left, time).OnComplete(GoRight).SetEase(Ease.Linear);
		}
	}
	/// <summary>
	/// 오른쪽 이동
	/// </summary>
	public void GoRight()
	{
		if(active)
		{
			transform.DOMoveX(right, time).OnComplete(GoLeft).SetEase(Ease.Linear);
		}
	}
	/// <summary>
	/// 위로 이동
	/// </summary>
	public void GoUp()
	{
		if(active)
		{
			transform.DOMoveY(up, time).OnComplete(GoDown).SetEase(Ease.Linear);
		}
	}
	/// <summary>
	/// 아래로 이동
	/// </summary>
	public void GoDown()
	{
		if(active)
		{
			transform.DOMoveY(down, time).OnComplete(GoUp).SetEase(Ease.Linear);
		}
	}



	/// <summary>
	/// Pausing keeps tweens from moving the cloud while it sits disabled in the pool.
	/// </summary>
	void OnDisable()
	{
		transform.DOPause();
	}

}
