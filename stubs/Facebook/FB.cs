// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): only the calls that
// FacebookConnector makes. No Facebook service is reached: the sign-in answers "not signed in"
// (a cancelled login) unless a test's own call to FB.signInForTest has signed a user in.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		public AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		internal static void setCurrent(AccessToken token)
		{
			CurrentAccessToken = token;
		}
	}

	internal class Result : ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB
	{
		private static AccessToken _testAccount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result result = new Result();
			if (_testAccount != null)
			{
				AccessToken.setCurrent(_testAccount);
				result.AccessToken = _testAccount;
			}
			else
			{
				result.Cancelled = true;
			}
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			AccessToken.setCurrent(null);
		}

		/// <summary>
		/// No request dialog exists here, so the invite always ends as cancelled by the user.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = new Result();
			result.Cancelled = true;
			if (callback != null)
				callback(result);
		}

		/// <summary>
		/// TEST HOOK (not part of the SDK): the next LogInWithReadPermissions signs this account in.
		/// Pass null to go back to "not signed in".
		/// </summary>
		public static void signInForTest(string userId, string token)
		{
			_testAccount = userId == null ? null : new AccessToken(token, userId);
			if (_testAccount == null)
				AccessToken.setCurrent(null);
		}
	}
}
