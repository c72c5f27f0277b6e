using UnityEngine;

/// <summary>
/// On the GetHigh camera: follows the player up as it climbs, never down, so a player that falls
/// leaves the screen by its bottom edge. While isRestarting, UIController brings the camera back to
/// the base itself and the follow is off.
/// </summary>
public class FollowCamera : MonoBehaviour
{
	public PlayerController player;
	public bool isRestarting;

	void LateUpdate()
	{
		if (isRestarting)
		{
			return;
		}
		Vector3 position = transform.position;
		if (player.transform.position.y > position.y)
		{
			position.y = player.transform.position.y;
			transform.position = position;
		}
	}
}
