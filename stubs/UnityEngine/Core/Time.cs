// Stand-in for Unity's UnityEngine.Time: clocks that follow the frames stepped by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static float _time;
		internal static float _deltaTime;
		internal static float _unscaledDeltaTime;
		internal static float _fixedTime;
		internal static float _realtime;
		internal static int _frameCount;
		internal static bool _inFixedStep;
		static float _timeScale = 1f;

		public static float time => _inFixedStep ? _fixedTime : _time;
		public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
		public static float unscaledDeltaTime => _unscaledDeltaTime;
		public static float fixedTime => _fixedTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup => _realtime;
		public static int frameCount => _frameCount;
		public static float timeScale
		{
			get => _timeScale;
			set => _timeScale = value < 0f ? 0f : value;
		}

		internal static void Advance(float dt)
		{
			_frameCount++;
			_unscaledDeltaTime = dt;
			_deltaTime = dt * _timeScale;
			_time += _deltaTime;
			_realtime += dt;
		}

		internal static void Reset()
		{
			_time = _deltaTime = _unscaledDeltaTime = _fixedTime = _realtime = 0f;
			_frameCount = 0;
			_inFixedStep = false;
			_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
