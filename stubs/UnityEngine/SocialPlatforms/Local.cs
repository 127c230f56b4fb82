// Stand-in for Unity's default social platform (UnityEngine.SocialPlatforms.Local): this player has no social
// service, so its local user is never signed in and Authenticate answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private readonly LocalUser _localUser = new LocalUser();

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		private class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public bool authenticated
			{
				get { return false; }
			}

			public string userName
			{
				get { return string.Empty; }
			}

			public string id
			{
				get { return string.Empty; }
			}

			public Texture2D image
			{
				get { return null; }
			}
		}
	}
}
