// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: the base of the drawn UI elements. Nothing
// is drawn; the colour and the raycast flag are kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private Color _color = Color.white;
		private bool _raycastTarget = true;

		public virtual Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return _raycastTarget; }
			set { _raycastTarget = value; }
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
