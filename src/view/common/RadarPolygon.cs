using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
	/// <summary>
	/// Radar chart polygon drawn in its graphic colour: param holds one radius per axis, as a
	/// fraction (0 to 1) of the chart's radius, the axes going clockwise from the top.
	/// </summary>
	public class RadarPolygon : MaskableGraphic
	{
		private float[] _param = new float[0];

		public float[] param {
			get { return _param; }
			set { _param = value ?? new float[0]; }
		}
	}
}
