/*
 * Plays a galnotor's Play animation on a repeating 10-second timer while it is chosen. Choose
 * zeroes the timer, so the next Update crossfades to Play at once. PlayToIdle returns to Idle
 * after animPlay's length, and Pass ends the loop and crossfades to Idle.
 */
using UnityEngine;
using System.Collections;

public class SelectGalnotorController : MonoBehaviour {

    public Animator galnotorAnimator;
    public AnimationClip animPlay;

    private const float TIME_PLAYFUL_ANIMATION = 10.0f; //Every 10 seconds show playful
    private float timer;

    public bool isChoosing { get; set; }

	// Update is called once per frame
	void Update () {
	    if(isChoosing) {
            if ((timer -= Time.deltaTime) <= 0)
            {
                timer = TIME_PLAYFUL_ANIMATION;
                galnotorAnimator.CrossFade("Play", 0, -1);
                StartCoroutine(PlayToIdle(animPlay));
            }
        }
	}

    private IEnumerator PlayToIdle(AnimationClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        galnotorAnimator.CrossFade("Idle", 0, -1);
    }

    public void Choose()
    {
        isChoosing = true;
        timer = 0;
    }

    public void Pass()
    {
        isChoosing = false;
        galnotorAnimator.CrossFade("Idle", 0, -1);
    }
}
