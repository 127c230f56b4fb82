using UnityEngine;
using view.common;

/// <summary>
/// Screen and layout helpers of the tutorial. Viewport units run from 0 to 1 over the screen;
/// screen units are pixels. ExtensionMethods.toViewport, V2S and moveTo call these.
/// </summary>
#pragma warning disable CS8981 // the callers name the class in lower case
public static class meow
#pragma warning restore CS8981
{
	/// <summary>
	/// Writes a tutorial trace line to the log.
	/// </summary>
	public static void note(string msg)
	{
		DebugUtil.LogJS(msg, DebugTags.CHECK_POINT);
	}

	public static void destroyChildren(GameObject parent)
	{
		foreach (Transform child in parent.transform) {
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Fifth-order ease in and out of k in 0..1: 0 and 1 at the ends, flat at both ends.
	/// </summary>
	public static float fifth(float k)
	{
		k = Mathf.Clamp01(k);
		return k * k * k * (k * (6f * k - 15f) + 10f);
	}

	/// <summary>
	/// Viewport to screen units.
	/// </summary>
	public static Vector2 V2S(Vector2 v)
	{
		return new Vector2(v.x * Screen.width, v.y * Screen.height);
	}

	/// <summary>
	/// Turns a length given as a fraction of the screen's shorter side into viewport units, so a
	/// square stays square: on 1280x720, (0.05, 0.05) gives (0.028, 0.05).
	/// </summary>
	public static Vector2 normalizeByScreen(Vector2 v)
	{
		float side = Mathf.Min(Screen.width, Screen.height);
		return new Vector2(v.x * side / Screen.width, v.y * side / Screen.height);
	}

	/// <summary>
	/// The rect's corners in viewport units, through the main camera when there is one (the
	/// canvas renders through it), else taking world units as screen pixels.
	/// </summary>
	public static MinMax2 toViewport(RectTransform rt)
	{
		Rect r = rt.rect;
		Vector2 a = worldToViewport(rt.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
		Vector2 b = worldToViewport(rt.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
		return new MinMax2(new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y)), new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y)));
	}

	private static Vector2 worldToViewport(Vector3 world)
	{
		Camera cam = Camera.main;
		Vector3 screen = cam != null ? cam.WorldToScreenPoint(world) : world;
		return new Vector2(screen.x / Screen.width, screen.y / Screen.height);
	}

	/// <summary>
	/// Moves mm by the least amount that puts it inside bounds; when it is larger than bounds its
	/// min side is aligned.
	/// </summary>
	public static MinMax2 limitTo(MinMax2 mm, MinMax2 bounds)
	{
		Vector2 d = Vector2.zero;
		if (mm.max.x > bounds.max.x) d.x = bounds.max.x - mm.max.x;
		if (mm.min.x + d.x < bounds.min.x) d.x = bounds.min.x - mm.min.x;
		if (mm.max.y > bounds.max.y) d.y = bounds.max.y - mm.max.y;
		if (mm.min.y + d.y < bounds.min.y) d.y = bounds.min.y - mm.min.y;
		return new MinMax2(mm.min + d, mm.max + d);
	}

	/// <summary>
	/// Moves mm sideways onto the nearer side edge of bounds (its left edge on bounds' left, or its
	/// right edge on bounds' right) and keeps it within bounds vertically.
	/// </summary>
	public static MinMax2 snapTo(MinMax2 mm, MinMax2 bounds)
	{
		MinMax2 res = limitTo(mm, new MinMax2(new Vector2(mm.min.x, bounds.min.y), new Vector2(mm.max.x, bounds.max.y)));
		float dx = (mm.xcenter < bounds.xcenter) ? bounds.min.x - mm.min.x : bounds.max.x - mm.max.x;
		res.min.x += dx;
		res.max.x += dx;
		return res;
	}

	/// <summary>
	/// Scrolls list to pos (1 top or left, 0 bottom or right) and lays its items out for that
	/// position. axis: negative vertical, positive horizontal, 0 both.
	/// </summary>
	public static void moveTo(ItemList list, float pos, int axis)
	{
		pos = Mathf.Clamp01(pos);
		if (axis <= 0) {
			list.verticalNormalizedPosition = pos;
		}
		if (axis >= 0) {
			list.horizontalNormalizedPosition = pos;
		}
		list.alignItems();
	}
}
