// Stand-in for the Unbiased Time asset (global UnbiasedTime): there is no device clock to guard
// here, so its time is this machine's clock plus timeOffset seconds (0 unless a test moves the
// game's clock forward).
using System;
using UnityEngine;

public class UnbiasedTime
{
	private static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get { return instance ?? (instance = new UnbiasedTime()); }
	}

	public long timeOffset;

	public void Initialize()
	{
		Debug.Log("UnbiasedTime initialized, offset " + timeOffset + " s");
	}

	public DateTime Now()
	{
		return DateTime.Now.AddSeconds(timeOffset);
	}

	public DateTime UtcNow()
	{
		return DateTime.UtcNow.AddSeconds(timeOffset);
	}
}
