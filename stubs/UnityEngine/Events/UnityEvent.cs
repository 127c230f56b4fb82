// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>: runtime listeners added with
// AddListener and called by Invoke (see UnityEventBase for order and error handling).
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			addListenerDelegate(call);
		}

		public void RemoveListener(UnityAction call)
		{
			removeListenerDelegate(call);
		}

		public void Invoke()
		{
			invokeAll(d => ((UnityAction)d)());
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			addListenerDelegate(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			removeListenerDelegate(call);
		}

		public void Invoke(T0 arg0)
		{
			invokeAll(d => ((UnityAction<T0>)d)(arg0));
		}
	}
}
