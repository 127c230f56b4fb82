// Stand-in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK): the business, design and resource
// events the game sends. Nothing is sent anywhere and nothing is recorded; each call is simply taken.
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink = 2
	}

	public static class GameAnalytics
	{
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
		}

		public static void NewDesignEvent(string eventName)
		{
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
		}
	}
}
