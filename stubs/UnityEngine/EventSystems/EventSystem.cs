// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: current is the last enabled EventSystem.
// The stand-in has no real pointer, so the pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem _current;

		public static EventSystem current
		{
			get { return _current != null ? _current : null; }
			set { _current = value; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			_current = this;
		}

		protected override void OnDisable()
		{
			if (_current == this)
				_current = null;
			base.OnDisable();
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}
}
