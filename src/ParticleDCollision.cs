/*
 * Sends COLLIDE_ENEMY to the player's state machine on particle hits unless the player is shielded
 * or enemies are frozen.
 */
using UnityEngine;

public class ParticleDCollision : MonoBehaviour
{
    public PlayerController player = null;

    void OnParticleCollision(GameObject obj)
    {
        if (!player.isShield && !player.isFreezeEnemy)
        {
            player.stateMachine.ProcessTriggerEvent("COLLIDE_ENEMY");
        }
    }
}
