// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): AdjustEvent with a revenue, and
// Adjust.trackEvent. Nothing is sent and nothing is recorded; each call is simply taken.
namespace com.adjust.sdk
{
	public class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
		}
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
		}

		public void setRevenue(double amount, string currency)
		{
		}
	}
}
