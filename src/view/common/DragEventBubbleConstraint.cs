/*
 * Passes horizontal drags on an object with a ScrollRect to outside handlers. Update tracks the
 * primary mouse button to record where a press started and to re-enable the ScrollRect on release.
 * OnBeginDrag compares the drag against that start point; for a mostly horizontal drag, it
 * disables the ScrollRect and forwards the drag events through the three delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 用于ScrollView传递水平方向的手势事件
// 只用传递OnBeginDrag，OnEndDrag，OnDrag
// 不能传递OnPointDown OnPointUp，否则ScrollRect永久关闭了

namespace view.common {
	public class DragEventBubbleConstraint : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
		public DragDelegate onBeginDragHandler;
		public DragDelegate onEndDragHandler;
		public DragDelegate onDragHandler;

		private bool _isMouseDown;
		private bool _isDraggingHorizontal;

		private Vector2 _mouseDownPos = new Vector2();

		public void OnPointerDown(PointerEventData eventData)
		{
			_mouseDownPos = eventData.position;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_isDraggingHorizontal = false;
			gameObject.GetComponent<ScrollRect>().enabled = true;
		}

		/// <summary>
		/// Drops references to the outside handlers.
		/// </summary>
		void OnDestroy() {
			onBeginDragHandler = null;
			onEndDragHandler = null;
			onDragHandler = null;
		}

		void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (!_isMouseDown)
				{
					_isMouseDown = true;
					_mouseDownPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				if (_isMouseDown)
				{
					_isMouseDown = false;
					_isDraggingHorizontal = false;
					gameObject.GetComponent<ScrollRect>().enabled = true;
				}
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// Example: a press at (100, 200) dragged to (160, 215) gives delta (60, 15), which
			// counts as horizontal; equal magnitudes count as not horizontal.
			Vector3 delta = eventData.position - _mouseDownPos;
			if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{	//水平移动大于垂直移动才算水平方向拖动
				gameObject.GetComponent<ScrollRect>().enabled = false;
				_isDraggingHorizontal = true;
				if(onBeginDragHandler != null) {
					onBeginDragHandler(eventData);
				}
			}
			return;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if(_isDraggingHorizontal) { // 只有触发了OnBeginDrag才有用
				if(onEndDragHandler != null) {
					onEndDragHandler(eventData);
				}
			}
		}
		
		public void OnDrag(PointerEventData eventData)
		{
			if(_isDraggingHorizontal) { // 只有触发了OnBeginDrag才有用
				if(onDragHandler != null) {
					onDragHandler(eventData);
				}
			}
		}

		/// <summary>
		/// Signature shared by the three forwarded drag callbacks.
		/// </summary>
		public delegate void DragDelegate(PointerEventData eventData);
	}

}
