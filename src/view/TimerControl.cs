/*
 * Runs a countdown on real time, which Time.timeScale does not affect, and reports every
 * FixedUpdate tick to onTimer until the remaining time reaches zero. startTimer must run first: it
 * sets the window, and calc derives remainingTime from the seconds that have passed.
 */
using UnityEngine;
namespace view
{
	public class TimerControl : MonoBehaviour
	{
		public TimerDelegate onTimer;
		public delegate void TimerDelegate(TimerControl timer);

		[HideInInspector]
		public bool stopped = true;
		[HideInInspector]
		public int 	id;
		[HideInInspector]
		public int	remainingTime = 0;
		[HideInInspector]
		public int	needsTimeToComplete = 0;
		[HideInInspector]
		public int	startingTime;
		[HideInInspector]
		public float timePassed;
		[HideInInspector]
		public int	baseTime;

		float _lastRealTime;

		[HideInInspector]
		public int currentTime { get{ return (int)timePassed + baseTime; } }

		[HideInInspector]
		public int endTime { get{ return startingTime + needsTimeToComplete; } }

		/// <summary>
		/// This is the fraction of the duration that has elapsed: for example, 10 needed with 4
		/// remaining gives 0.6. A duration of 0 gives NaN.
		/// </summary>
		public float completedPercent { get { return ((float)needsTimeToComplete - (float)remainingTime) / (float)needsTimeToComplete; } }

		void OnDestroy () 
		{
			onTimer = null;
		}

		void FixedUpdate ()
		{
			if (stopped == false)
			{
				calc();
				
				// One last callback still fires with stopped true and remainingTime 0, so a
				// listener can detect completion.
				if (remainingTime <= 0)
				{
					remainingTime = 0;
					stopped = true;
				}
				
				if (onTimer != null) 
				{
					onTimer(this);
				}
			}
		}

		public void startTimer (int startingTime, int needsTimeToComplete, int baseTime = 0, int id = -1)
		{
			_lastRealTime = Time.realtimeSinceStartup;
			
			this.startingTime = startingTime;
			this.needsTimeToComplete = needsTimeToComplete;
			this.baseTime = baseTime;
			this.id = id;
			
			this.stopped = false;
			
			timePassed = 0;
			
			calc();
		}

		public void calc ()
		{
			timePassed += Time.realtimeSinceStartup - _lastRealTime;

			// For example, startingTime 100, duration 30, baseTime 100 and 12.7 s passed give
			// currentTime 112 and remainingTime 18.
			remainingTime = endTime - currentTime;

			_lastRealTime = Time.realtimeSinceStartup;
		}
	}
}
