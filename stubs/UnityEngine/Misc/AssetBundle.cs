// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleCreateRequest. The stand-in reads no asset bundle
// format: loading from memory finishes at once with a bundle that holds the bytes but no asset, so LoadAsset
// answers null for every name (callers then take their "asset is null" path). Unload drops the bytes.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private byte[] _data;

		private AssetBundle(byte[] data)
		{
			_data = data;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(new AssetBundle(binary));
		}

		public Object LoadAsset(string name)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			_data = null;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		private readonly AssetBundle _assetBundle;

		internal AssetBundleCreateRequest(AssetBundle assetBundle)
		{
			_assetBundle = assetBundle;
			_isDone = true;
		}

		public AssetBundle assetBundle
		{
			get { return _assetBundle; }
		}
	}
}
