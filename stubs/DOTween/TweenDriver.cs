// Stand-in for DOTween's hidden updater component: a MonoBehaviour on a "[DOTween]" GameObject, created lazily
// with the first tween and kept across scene loads, that advances every live tween by Time.deltaTime in its
// Update. If the engine has been reset (the object destroyed), the next tween makes a new one and drops the
// tweens of the old world.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal sealed class TweenDriver : MonoBehaviour
	{
		//CLASS PROPERTIES
		private static TweenDriver _instance;
		private static readonly List<Tween> _tweens = new List<Tween>();


		//HELPERS

		internal static T add<T>(T tween) where T : Tween
		{
			if (_instance == null)
			{
				_tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TweenDriver>();
			}
			_tweens.Add(tween);
			return tween;
		}

		/// <summary>Tweens made during this update (e.g. in OnComplete) start on the next one.</summary>
		private void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween tween in _tweens.ToArray())
			{
				try
				{
					tween.update(dt);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					tween.kill(false);
				}
			}
			_tweens.RemoveAll(t => t.isDone);
		}
	}
}
