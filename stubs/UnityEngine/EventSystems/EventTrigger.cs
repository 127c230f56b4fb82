// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger: a list of entries, each an event type and a
// callback; when the pointer presses, releases or clicks the object, the entries of that type are called in order.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4
	}

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		private List<Entry> _triggers = new List<Entry>();

		public List<Entry> triggers
		{
			get { return _triggers; }
		}

		private void execute(EventTriggerType id, BaseEventData eventData)
		{
			// A callback may change the list, so the matching entries are taken first.
			Entry[] entries = triggers.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				if (entries[i] != null && entries[i].eventID == id && entries[i].callback != null)
					entries[i].callback.Invoke(eventData);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			execute(EventTriggerType.PointerDown, eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			execute(EventTriggerType.PointerUp, eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			execute(EventTriggerType.PointerClick, eventData);
		}
	}
}
