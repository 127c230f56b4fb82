// Stand-in for DOTween (DG.Tweening): the DOTween.To entry points, the Transform shortcuts (DOMove, DOLocalMove,
// DOLocalMoveX/Y, DOScaleX) and the settings / control extensions (OnComplete, SetEase, SetDelay, SetLoops,
// Kill) that the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>Tweens the value read by getter (when the tween starts) to endValue through setter.</summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float from = 0f;
			return TweenDriver.add(new Tweener(() => from = getter(), t => setter(from + (endValue - from) * t), duration, null));
		}

		/// <summary>Calls setter with values going from fromValue to endValue.</summary>
		public static Tweener To(DOSetter<float> setter, float fromValue, float endValue, float duration)
		{
			return TweenDriver.add(new Tweener(null, t => setter(fromValue + (endValue - fromValue) * t), duration, null));
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return vectorTween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return vectorTween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return axisTween(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return axisTween(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return axisTween(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration, false);
		}


		//HELPERS

		private static Tweener vectorTween(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
		{
			Vector3 from = Vector3.zero;
			return TweenDriver.add(new Tweener(() => from = get(), t =>
			{
				Vector3 v = new Vector3(lerp(from.x, end.x, t, snapping), lerp(from.y, end.y, t, snapping), lerp(from.z, end.z, t, snapping));
				set(v);
			}, duration, target));
		}

		/// <summary>Tweens one component (0 = x, 1 = y) of a vector, leaving the others as they are at each step.</summary>
		private static Tweener axisTween(Transform target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping)
		{
			float from = 0f;
			return TweenDriver.add(new Tweener(() => from = axis == 0 ? get().x : get().y, t =>
			{
				Vector3 v = get();
				if (axis == 0)
					v.x = lerp(from, end, t, snapping);
				else
					v.y = lerp(from, end, t, snapping);
				set(v);
			}, duration, target));
		}

		private static float lerp(float from, float to, float t, bool snapping)
		{
			float v = from + (to - from) * t;
			return snapping ? (float)Math.Round(v) : v;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		/// <summary>loops: how many times it plays (-1 = forever).</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < 0 ? -1 : loops;
			t.loopType = loopType;
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween; with complete it jumps to its end and calls OnComplete first.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			t.kill(complete);
		}
	}
}
