using UnityEngine;

/// <summary>
/// The GetHigh dragon, taken from the pool by DragonCreator: it flies from side to side at the height
/// it was put at, turning at the camera's edges, and holds still while the player has the enemies
/// frozen. Touching it stops the player (its collider is tagged Enemy).
/// </summary>
public class Dragon : MonoBehaviour
{
	public float speed = 3f;

	private PlayerController player;
	private CameraBounds cameraBounds;
	private float direction = 1f;

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		cameraBounds = Camera.main.GetComponent<CameraBounds>();
	}

	void Update()
	{
		if (player.isFreezeEnemy)
		{
			return;
		}
		Vector3 position = transform.position;
		position.x += direction * speed * Time.deltaTime;
		if (position.x > cameraBounds.rightEdge || position.x < cameraBounds.leftEdge)
		{
			direction = -direction;
			position.x = Mathf.Clamp(position.x, cameraBounds.leftEdge, cameraBounds.rightEdge);
			transform.eulerAngles = new Vector3(0f, direction > 0f ? 0f : 180f, 0f);
		}
		transform.position = position;
	}
}
