using System;
using UnityEngine;

/// <summary>
/// Counts down a random span between minTime and maxTime; the timer stays idle until StartOnce or
/// StartRepeat sets a positive time.
/// </summary>
public class CountdownTimer
{
    private float minTime;

    private float maxTime;

    private float timeLeft;

    private bool repeat;


    public CountdownTimer(float minTime, float maxTime)
	{
        this.minTime = minTime;
        this.maxTime = maxTime;
        this.timeLeft = 0f;
    }

    public CountdownTimer(float maxTime)
    {
        this.minTime = maxTime;
        this.maxTime = maxTime;
        this.timeLeft = 0;
    }

    public bool Update(float dt)
	{
		// An idle or expired one-shot timer never fires again until restarted; a repeat timer
		// behind by more than a period fires on each update until it has caught up.
		if (timeLeft <= 0f && !repeat)
		{
			return false;
		}
		timeLeft -= dt;
		if (timeLeft <= 0f)
		{
			if (repeat)
			{
				// Adds to the overshoot instead of replacing it, so a repeat timer keeps its
				// average period; e.g. 0.1 left with dt 0.3 leaves -0.2, then plus 2 gives 1.8.
				timeLeft += GetNewTimeLeft();
			}
			return true;
		}
		return false;
	}

	public void SetTimeLeft(float timeLeft)
	{
		this.timeLeft = timeLeft;
	}

	public void StartOnce()
	{
		timeLeft = GetNewTimeLeft();
		repeat = false;
	}

	public void StartRepeat()
	{
		timeLeft = GetNewTimeLeft();
		repeat = true;
	}

	private float GetNewTimeLeft()
	{
		return UnityEngine.Random.Range(minTime, maxTime);
	}

	public float GetTimeLeft()
	{
		return timeLeft;
	}
}
