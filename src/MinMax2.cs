using UnityEngine;

/// <summary>
/// An axis-aligned box given by its lower-left (min) and upper-right (max) corners, used in
/// viewport units (0 to 1) by the tutorial. min and max are fields, so their x and y can be set in
/// place.
/// </summary>
public struct MinMax2
{
	public Vector2 min;
	public Vector2 max;

	public static MinMax2 zero { get { return new MinMax2(Vector2.zero, Vector2.zero); } }
	public static MinMax2 range01 { get { return new MinMax2(Vector2.zero, Vector2.one); } }

	public MinMax2(Vector2 min, Vector2 max)
	{
		this.min = min;
		this.max = max;
	}

	public void assign(float minX, float minY, float maxX, float maxY)
	{
		min = new Vector2(minX, minY);
		max = new Vector2(maxX, maxY);
	}

	/// <summary>
	/// Moves every side outwards by v (inwards for a negative v).
	/// </summary>
	public void grow(Vector2 v)
	{
		min = min - v;
		max = max + v;
	}

	public Vector2 size { get { return max - min; } }
	public float xsize { get { return max.x - min.x; } }

	/// <summary>
	/// Setting the height keeps the vertical centre.
	/// </summary>
	public float ysize {
		get { return max.y - min.y; }
		set {
			float c = ycenter;
			min.y = c - value * 0.5f;
			max.y = c + value * 0.5f;
		}
	}

	public float area { get { return xsize * ysize; } }

	public float xcenter { get { return (min.x + max.x) * 0.5f; } }
	public float ycenter { get { return (min.y + max.y) * 0.5f; } }

	/// <summary>
	/// Setting the centre moves the box and keeps its size.
	/// </summary>
	public Vector2 center {
		get { return new Vector2(xcenter, ycenter); }
		set {
			Vector2 half = 0.5f * size;
			min = value - half;
			max = value + half;
		}
	}

	public Vector2 lowerLeft { get { return min; } }
	public Vector2 lowerRight { get { return new Vector2(max.x, min.y); } }
	public Vector2 upperLeft { get { return new Vector2(min.x, max.y); } }
	public Vector2 upperRight { get { return max; } }

	public override string ToString()
	{
		return string.Format("({0}, {1})-({2}, {3})", min.x, min.y, max.x, max.y);
	}
}
