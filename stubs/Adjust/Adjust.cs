// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): AdjustEvent with a revenue, and
// Adjust.trackEvent. Nothing is sent; tracked events are recorded, in order, in Adjust.trackedEvents.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class Adjust
	{
		/// <summary>Every event passed to trackEvent (the stand-in's record, not the SDK's).</summary>
		public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			trackedEvents.Add(adjustEvent);
		}
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public string eventToken { get; private set; }
		public double? revenue { get; private set; }
		public string currency { get; private set; }

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}
	}
}
