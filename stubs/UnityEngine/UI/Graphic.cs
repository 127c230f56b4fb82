// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: the base of the drawn UI elements. Nothing
// is drawn; the colour is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private Color _color = Color.white;

		public virtual Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
