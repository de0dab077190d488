/*
 * Tracks a UI frame delta that ignores Time.timeScale. Init must run before the first Update to
 * seed the real-time reference.
 */
using UnityEngine;

public static class tk2dUITime
{
	private static double lastRealTime;
	
	private static float _deltaTime = 1.0f / 60.0f;

	public static float deltaTime { 
		get { 
			return _deltaTime; 
		} 
	}

	public static void Init() {
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}
	
	public static void Update()
	{
		double realTime = Time.realtimeSinceStartup;
		// When time is effectively paused, real elapsed time is used, capped at 1/15 s. Otherwise
		// the scale is divided out: timeScale 0.5 with Time.deltaTime 0.01 gives 0.02.
		if (Time.timeScale < 0.001f) {
            _deltaTime = Mathf.Min(1.0f / 15.0f, (float)(realTime - lastRealTime));
		}
		else {
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = realTime;
	}
}
