// Stand-in for the UTNotifications plugin: Manager.Instance.SetNotificationsEnabled, which the game's
// UserSettings calls. No notification is scheduled; the last value is recorded in notificationsEnabled.
namespace UTNotifications
{
	public sealed class Manager
	{
		private static readonly Manager _instance = new Manager();

		public static Manager Instance
		{
			get { return _instance; }
		}

		/// <summary>The last SetNotificationsEnabled value; null until it is called (the stand-in's record).</summary>
		public bool? notificationsEnabled { get; private set; }

		public void SetNotificationsEnabled(bool enabled)
		{
			notificationsEnabled = enabled;
		}
	}
}
