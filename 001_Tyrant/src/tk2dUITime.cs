/*
 * Supplies a UI delta time that still advances when timeScale is near zero. Init seeds the
 * real-time clock, and each Update recomputes the delta.
 */
using UnityEngine;

/// <summary>
/// Class encapsulating deltaTime, which is useful when timeScale is zero.
/// </summary>
public static class tk2dUITime
{
	private static double lastRealTime = 0.0f;
	private static float _deltaTime = 1 / 60.0f;
	public static float deltaTime { get { return _deltaTime; } }

	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}
	
	public static void Update()
	{
		double realTime = Time.realtimeSinceStartup;
		if (Time.timeScale < 0.001f)
		{
			// While paused, the delta is real elapsed time with a cap: a 0.2 s gap yields 1/15 ≈
			// 0.067 s.
			_deltaTime = Mathf.Min(1 / 15.0f, (float)(realTime - lastRealTime));
		}
		else
		{
			// This undoes scaling: a timeScale of 0.5 with a deltaTime of 0.008 gives 0.016.
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		
		lastRealTime = realTime;
	}
}
