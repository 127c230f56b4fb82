// Stand-in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK): the business, design and resource
// events the game sends. Nothing is sent anywhere; each call is recorded, in order, as one line of text in
// GameAnalytics.recordedEvents (e.g. "NewDesignEvent(OverviewScreen)"), which tests may read and clear.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink = 2
	}

	public static class GameAnalytics
	{
		/// <summary>Every event the game has sent (not part of the SDK: the stand-in's record).</summary>
		public static readonly List<string> recordedEvents = new List<string>();

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			record("NewBusinessEvent", currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId, cartType);
		}

		public static void NewDesignEvent(string eventName)
		{
			record("NewDesignEvent", eventName);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			record("NewResourceEvent", flowType.ToString(), currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId);
		}

		private static void record(string name, params string[] args)
		{
			recordedEvents.Add(name + "(" + string.Join(", ", args) + ")");
		}
	}
}
