// Stand-in for Unity's UnityEngine.WWW, only its URL escaping: UTF-8 bytes percent-encoded, a space as '+'.
namespace UnityEngine
{
	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}
