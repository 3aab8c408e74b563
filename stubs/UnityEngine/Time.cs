// Stand-in for UnityEngine's Time (the engine is not here): the clock, advanced only by EngineHost.Frame.
using System;

namespace UnityEngine
{
	public static class Time
	{
		private static float _time, _deltaTime, _realtime, _timeScale = 1f;

		public static float time { get { return _time; } }

		// The frame's time, capped at maximumDeltaTime and scaled by timeScale.
		public static float deltaTime { get { return _deltaTime; } }

		// Unscaled: the sum of the frames' times.
		public static float realtimeSinceStartup { get { return _realtime; } }

		public static float maximumDeltaTime { get { return 1f / 3f; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}

		internal static void Advance(float frameTime)
		{
			_realtime += frameTime;
			_deltaTime = Math.Min(frameTime, maximumDeltaTime) * _timeScale;
			_time += _deltaTime;
		}
	}
}
