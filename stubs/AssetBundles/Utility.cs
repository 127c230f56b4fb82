// Stand-in for Unity's AssetBundleManager sample (namespace AssetBundles): Utility.GetPlatformName, the name of
// the platform folder on the asset server. A phone build would answer "Android" or "iOS"; this desktop
// stand-in answers the standalone build-target name of the operating system it runs on:
// Windows -> "StandaloneWindows", macOS -> "StandaloneOSX", any other (Linux, ...) -> "StandaloneLinux64".
using System.Runtime.InteropServices;

namespace AssetBundles
{
	public static class Utility
	{
		public static string GetPlatformName()
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				return "StandaloneWindows";
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
				return "StandaloneOSX";
			return "StandaloneLinux64";
		}
	}
}
