// Stand-in for Unity's UnityEngine.Time: clocks that follow the frames stepped by EngineHost.Step, a frame's time
// capped at 1/3 s as Unity's maximumDeltaTime caps it.
namespace UnityEngine
{
	public static class Time
	{
		const float MaximumDeltaTime = 1f / 3f;

		internal static float _time;
		internal static float _deltaTime;
		internal static float _fixedTime;
		internal static int _frameCount;
		internal static bool _inFixedStep;

		public static float time => _inFixedStep ? _fixedTime : _time;
		public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
		public static float fixedTime => _fixedTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup => _time;
		public static int frameCount => _frameCount;

		internal static void Advance(float dt)
		{
			_frameCount++;
			_deltaTime = Mathf.Min(dt, MaximumDeltaTime);
			_time += _deltaTime;
		}

		internal static void Reset()
		{
			_time = _deltaTime = _fixedTime = 0f;
			_frameCount = 0;
			_inFixedStep = false;
			fixedDeltaTime = 0.02f;
		}
	}
}
