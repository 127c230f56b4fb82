// Stand-in for the OneSignal push SDK (global class OneSignal): only SetSubscription, which the game's
// UserSettings calls. Nothing is sent; the last value is recorded in OneSignal.subscription.
public static class OneSignal
{
	/// <summary>The last SetSubscription value; null until it is called (the stand-in's record, not the SDK's).</summary>
	public static bool? subscription { get; private set; }

	public static void SetSubscription(bool enable)
	{
		subscription = enable;
	}
}
