// Stand-in for DOTween (DG.Tweening): Tween / Tweener, the delegates and the Ease and LoopType enums the game
// uses. A tween waits its delay, captures its start value, moves to its end value with its ease over its
// duration (looping if asked), then calls OnComplete once. Tweens run on the engine stand-in's frames
// (see TweenDriver); a tween whose target object has been destroyed is killed.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	/// <summary>Only the eases the game uses.</summary>
	public enum Ease
	{
		Linear,
		OutQuad,
		InOutSine
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public abstract class Tween
	{
		//CLASS PROPERTIES
		internal float duration;
		internal float delay;
		internal int loops = 1;               // -1: forever
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;    // DOTween's default ease
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;   // null for tweens not bound to an object

		private float _elapsed;
		private bool _started;
		private bool _done;


		//HELPERS

		internal bool isDone
		{
			get { return _done; }
		}

		/// <summary>Reads the start value (once, when the delay is over).</summary>
		internal abstract void startup();

		/// <summary>Sets the value at eased progress t (0 = start, 1 = end).</summary>
		internal abstract void apply(float t);

		/// <summary>Advances the tween by dt seconds.</summary>
		internal void update(float dt)
		{
			if (_done)
				return;
			if (!(target is null) && target == null)
			{
				_done = true;
				return;
			}
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0)
					return;
				dt = -delay;
				delay = 0;
			}
			if (!_started)
			{
				_started = true;
				startup();
			}
			_elapsed += dt;
			if (duration <= 0 || (loops >= 0 && _elapsed >= duration * loops))
			{
				complete();
				return;
			}
			int loop = (int)(_elapsed / duration);
			float t = (_elapsed - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1 - t;
			apply(evaluate(ease, t));
		}

		/// <summary>Stops the tween; with complete it first jumps to its end and calls OnComplete.</summary>
		internal void kill(bool complete)
		{
			if (_done)
				return;
			if (complete)
			{
				if (!_started)
				{
					_started = true;
					startup();
				}
				this.complete();
			}
			_done = true;
		}

		/// <summary>Puts the value where the last loop ends and calls OnComplete once.</summary>
		private void complete()
		{
			_done = true;
			bool yoyoBack = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
			apply(yoyoBack ? 0f : 1f);
			if (onComplete != null)
			{
				try
				{
					onComplete();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}

		private static float evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
				case Ease.InOutSine: return 0.5f * (1f - (float)Math.Cos(Math.PI * t));
				default: return t;
			}
		}
	}

	/// <summary>A tween of one value from a start to an end value.</summary>
	public class Tweener : Tween
	{
		//CLASS PROPERTIES
		private readonly Action _startup;
		private readonly Action<float> _apply;


		//HELPERS

		internal Tweener(Action startup, Action<float> apply, float duration, UnityEngine.Object target)
		{
			_startup = startup;
			_apply = apply;
			this.duration = duration;
			this.target = target;
		}

		internal override void startup()
		{
			if (_startup != null)
				_startup();
		}

		internal override void apply(float t)
		{
			_apply(t);
		}
	}
}
