// Stand-in for Unity's QualitySettings and RenderSettings: nothing is rendered, the chosen quality level and the
// fog switch are kept.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int _level;

		public static void SetQualityLevel(int index)
		{
			_level = index;
		}
	}

	public static class RenderSettings
	{
		private static bool _fog;

		public static bool fog
		{
			get { return _fog; }
			set { _fog = value; }
		}
	}
}
