// Stand-in for Unity's UnityEngine.RectTransformUtility, only RectangleContainsScreenPoint: with no camera
// (a screen-space overlay canvas) the screen point lies in the canvas' world space, so it is brought into the
// rect transform's local space and tested against its rect.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return rect.rect.Contains(new Vector2(local.x, local.y));
		}
	}
}
