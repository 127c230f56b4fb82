// Stand-in for Unity's UnityEngine.RectTransformUtility, only RectangleContainsScreenPoint. The stand-in lays nothing
// out, so the point is the one the host's tap pressed (EngineHost.pointerPress): it lies in the rect when the tapped
// object is the rect's object or inside it.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return EngineHost.pointerPress != null && EngineHost.pointerPress.transform.IsChildOf(rect);
		}
	}
}
