// Stand-in for Unity's coroutine types (UnityEngine.YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation) and the
// player's coroutine / Invoke scheduler driven by EngineHost.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal int _resumeFrame;
		internal bool _waitTime;
		internal float _resumeTime;
		internal object _waitFor;
		internal List<Coroutine> _waiters;

		internal Coroutine() { }
	}

	/// <summary>
	/// Only isDone is kept here, while Unity's AsyncOperation also has progress,
	/// allowSceneActivation and a completed event. A coroutine that yields one resumes once isDone
	/// turns true.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;

		public bool isDone => _isDone;
	}

	internal static class Scheduler
	{
		static readonly List<Coroutine> _running = new List<Coroutine>();
		static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();

		class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public int frame;
		}

		//COROUTINES
		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
			if (mb._destroyed || mb._go == null || !mb._go.live || !mb._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { _owner = mb, _routine = routine };
			co._stack.Push(routine);
			mb._coroutines.Add(co);
			_running.Add(co);
			Advance(co);
			return co;
		}

		// runs the coroutine up to its next yield and records what it waits for
		static void Advance(Coroutine co)
		{
			while (!co._done)
			{
				IEnumerator top = co._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co._done) return;
				if (!moved)
				{
					co._stack.Pop();
					if (co._stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co._resumeFrame = Time.frameCount + 1;
				co._waitTime = false;
				co._waitFor = null;
				switch (y)
				{
					case WaitForSeconds w:
						co._waitTime = true;
						co._resumeTime = Time.time + w._seconds;
						return;
					case Coroutine other:
						if (other._done) continue;
						co._waitFor = other;
						(other._waiters ??= new List<Coroutine>()).Add(co);
						return;
					case AsyncOperation op:
						if (!op.isDone) co._waitFor = op;
						return;
					case IEnumerator nested:
						co._stack.Push(nested);
						continue;
					default:
						return;   // null or any other value: the next frame
				}
			}
		}

		static void Finish(Coroutine co)
		{
			if (co._done) return;
			co._done = true;
			_running.Remove(co);
			co._owner?._coroutines.Remove(co);
			if (co._waiters == null) return;
			// a coroutine waiting for this one goes on in the same frame
			foreach (Coroutine w in co._waiters)
			{
				if (w._done || w._waitFor != co) continue;
				w._waitFor = null;
				MonoBehaviour o = w._owner;
				if (!o._destroyed && o._go != null && o._go.activeInHierarchy) Advance(w);
			}
			co._waiters = null;
		}

		internal static void Stop(MonoBehaviour mb, Coroutine co)
		{
			if (co != null && co._owner == mb) Finish(co);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in mb._coroutines.ToArray()) Finish(co);
		}

		//INVOKE
		internal static void Invoke(MonoBehaviour mb, string methodName, float time)
		{
			_invokes.Add(new PendingInvoke { target = mb, method = methodName, time = Time.time + time, frame = Time.frameCount + 1 });
		}

		internal static void CancelInvoke(MonoBehaviour mb)
		{
			_invokes.RemoveAll(i => i.target == (object)mb);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			_invokes.RemoveAll(i => i.target == (object)mb && i.method == methodName);
		}

		//FRAME
		internal static void Tick()
		{
			foreach (PendingInvoke inv in _invokes.ToArray())
			{
				if (Time.frameCount < inv.frame || Time.time + 1e-4f < inv.time) continue;
				_invokes.Remove(inv);
				if (inv.target._destroyed) continue;
				MethodInfo m = null;
				for (Type t = inv.target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
					continue;
				}
				try { m.Invoke(inv.target, null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}

			foreach (Coroutine co in _running.ToArray())
			{
				if (co._done) continue;
				MonoBehaviour owner = co._owner;
				if (owner._destroyed || owner._go == null || !owner._go.activeInHierarchy) { Finish(co); continue; }
				if (Time.frameCount < co._resumeFrame) continue;
				if (co._waitTime && Time.time + 1e-4f < co._resumeTime) continue;
				if (co._waitFor is Coroutine other && !other._done) continue;
				if (co._waitFor is AsyncOperation op && !op.isDone) continue;
				Advance(co);
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine co in _running.ToArray()) Finish(co);
			_invokes.Clear();
		}
	}
}
