// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by every UnityEvent.
// Listeners are called in the order they were added, over a snapshot taken when Invoke starts; an exception
// thrown by one listener is logged with Debug.LogException and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> _listeners = new List<Delegate>();

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		internal void addListenerDelegate(Delegate listener)
		{
			if (listener == null)
				throw new ArgumentNullException("call");
			_listeners.Add(listener);
		}

		// Removes every registration of the listener, as Unity does.
		internal void removeListenerDelegate(Delegate listener)
		{
			if (listener == null)
				return;
			_listeners.RemoveAll(l => l.Equals(listener));
		}

		internal void invokeAll(Action<Delegate> call)
		{
			Delegate[] snapshot = _listeners.ToArray();
			for (int i = 0; i < snapshot.Length; i++)
			{
				try
				{
					call(snapshot[i]);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
