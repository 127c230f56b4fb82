// Stand-in for Unity's UnityEngine.UI.ScrollRect: scrolls its content inside its own rectangle (the viewport).
// The scroll position lives in content.localPosition: horizontally 0 shows the left edge and -(content width -
// view width) the right edge; vertically 0 shows the top and (content height - view height) the bottom.
// The normalized positions map those ranges to 0..1 (horizontal 0 = left, vertical 1 = top), as in Unity.
// A drag (begin / drag / end) moves the content by the pointer's travel along the enabled axes, kept in range.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		// A field (Unity keeps it in a serialized field too), so a prefab's null-filling gives it a "content" child.
		public RectTransform content;
		private bool _horizontal = true;
		private bool _vertical = true;

		private bool _dragging;
		private Vector2 _pointerStartPosition;
		private Vector3 contentStartPosition;

		public bool horizontal
		{
			get { return _horizontal; }
			set { _horizontal = value; }
		}

		public bool vertical
		{
			get { return _vertical; }
			set { _vertical = value; }
		}

		private RectTransform viewRect
		{
			get { return transform as RectTransform; }
		}

		// How far the content reaches beyond the view on each axis (0 when it fits).
		private float hiddenWidth()
		{
			return System.Math.Max(0f, content.rect.width - viewRect.rect.width);
		}

		private float hiddenHeight()
		{
			return System.Math.Max(0f, content.rect.height - viewRect.rect.height);
		}

		public float horizontalNormalizedPosition
		{
			get
			{
				float hidden = hiddenWidth();
				if (hidden <= 0f)
					return content.localPosition.x < 0f ? 1f : 0f;
				return -content.localPosition.x / hidden;
			}
			set
			{
				Vector3 p = content.localPosition;
				p.x = -value * hiddenWidth();
				content.localPosition = p;
			}
		}

		public float verticalNormalizedPosition
		{
			get
			{
				float hidden = hiddenHeight();
				if (hidden <= 0f)
					return content.localPosition.y > 0f ? 0f : 1f;
				return 1f - content.localPosition.y / hidden;
			}
			set
			{
				Vector3 p = content.localPosition;
				p.y = (1f - value) * hiddenHeight();
				content.localPosition = p;
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive() || content == null)
				return;
			_pointerStartPosition = eventData.position;
			contentStartPosition = content.localPosition;
			_dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!_dragging || !IsActive() || content == null)
				return;
			Vector2 travel = eventData.position - _pointerStartPosition;
			Vector3 p = contentStartPosition;
			if (_horizontal)
				p.x = System.Math.Min(0f, System.Math.Max(-hiddenWidth(), contentStartPosition.x + travel.x));
			if (_vertical)
				p.y = System.Math.Min(hiddenHeight(), System.Math.Max(0f, contentStartPosition.y + travel.y));
			content.localPosition = p;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			_dragging = false;
		}
	}
}
