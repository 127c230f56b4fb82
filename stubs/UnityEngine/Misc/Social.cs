// Stand-in for Unity's UnityEngine.Social: the active social platform (by default the local one, whose user is
// not signed in; GooglePlayGames.PlayGamesPlatform.Activate replaces it) and its local user.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get
			{
				if (_active == null)
					_active = new Local();
				return _active;
			}
			set { _active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}
	}
}
