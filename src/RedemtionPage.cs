/*
 * Runs a redemption countdown once StartRedeem is called, with Update driving two half-second
 * timers. One timer cycles the strFeedings captions. The other drives the clock text, which
 * switches between a colon and a space every half second and loses one second per full second, so
 * the clock blinks as it counts down. At zero the countdown stops, asks ResPageManager to show a
 * notification if none has been sent yet, and turns off the redemption effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RedemtionPage : MonoBehaviour
{
	public Text txtFeeding;
	public string[] strFeedings;
	private int currentString = 0;
	private float feedingCountdown;

	public Text txtTimer;
	private TimeSpan redeemTime = TimeSpan.FromMinutes(2);
	private float timerCountdown;
	private bool isHalfSecond = false;
	System.Text.StringBuilder strTimer;

	public bool HasClickRedeem { get; set; }
	public ResPageManager resPageManager;

	public void StartRedeem(double seconds)
	{
		HasClickRedeem = true;

		txtFeeding.text = strFeedings[0];
		currentString = 0;
		feedingCountdown = 0.5f;

		timerCountdown = 0.5f;
		isHalfSecond = false;

		redeemTime = TimeSpan.FromSeconds(seconds);
		strTimer = new System.Text.StringBuilder();
	}

	public void StopRedeem()
	{
		HasClickRedeem = false;
		// A notification is requested only when ResPageManager has not already sent one.
		if (!resPageManager.notficationSent)
		{
			resPageManager.showNotification();
		}
	}


	private void Update()
	{
		if (HasClickRedeem)
		{
			if ((feedingCountdown -= Time.deltaTime) <= 0)
			{
				feedingCountdown = 0.5f;
				ChangeStrFeeding();
			}
			if ((timerCountdown -= Time.deltaTime) <= 0)
			{
				timerCountdown = 0.5f;
				isHalfSecond = !isHalfSecond;
				ChangeStrTimer(isHalfSecond);
			}
		}
	}

	private void ChangeStrFeeding()
	{
		currentString++;
		// Wraps back to the first caption, so the captions repeat in order.
		if (currentString >= strFeedings.Length)
		{
			currentString = 0;
		}
		txtFeeding.text = strFeedings[currentString];
	}

	private void ChangeStrTimer(bool isHalfSecond)
	{
		// Only the false phase subtracts. Starting from 120 s, the clock shows "2 00" at 0.5 s and
		// "1:59" at 1.0 s.
		if (!isHalfSecond)
		{
			redeemTime = redeemTime.Subtract(TimeSpan.FromSeconds(1));
		}
		// Empties the reused builder before this tick's text is written.
		strTimer.Length = 0;
		strTimer.Capacity = 0;

		// Clears HasClickRedeem, so Update stops ticking, but this tick's text is still written.
		if (redeemTime.TotalSeconds <= 0)
		{
			StopRedeem();
			resPageManager.DeactiveRedemtionEffect();
		}

		if (isHalfSecond)
		{
			strTimer.Append(redeemTime.Minutes).Append(" ").Append(redeemTime.Seconds.ToString("00"));
		}
		else
		{
			strTimer.Append(redeemTime.Minutes).Append(":").Append(redeemTime.Seconds.ToString("00"));
		}
		txtTimer.text = strTimer.ToString();
	}
}
