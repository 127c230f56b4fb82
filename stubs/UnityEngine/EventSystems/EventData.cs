// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: the data handed to the
// pointer handlers. The host fills position (screen pixels), pointerDrag and pointerPress when it simulates
// a press, a click or a drag.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerPress { get; set; }
	}
}
