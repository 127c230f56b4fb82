// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of the game's scripts. Messages (Awake, Start, Update, ...) are
// found by name and called by the engine loop (Lifecycle / EngineHost); coroutines and Invoke run on the stepped frames
// (CancelInvoke drops the pending calls of one method).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _enableCalled;     // OnEnable ran and OnDisable has not yet
		internal bool _registered;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
		public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
		public void StopAllCoroutines() => Scheduler.StopAll(this);

		public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);
		public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
	}
}
