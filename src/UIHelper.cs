using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using model.data.ground;

/// <summary>
/// Shared UI loaders. loadStadThumb is a coroutine for the caller to start.
/// </summary>
public class UIHelper
{
	private static UIHelper _instance;

	public static UIHelper instance {
		get {
			if (_instance == null) {
				_instance = new UIHelper();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Loads the building's picture, asset_url + "shared/ground/TYPE_LEVEL.png", into img and then
	/// calls onComplete. A null building, a failed download or a destroyed image leaves img as it
	/// was, and onComplete is not called.
	/// </summary>
	public IEnumerator loadStadThumb(BaseBuilding building, Image img, Action onComplete = null)
	{
		if (building == null || img == null) {
			yield break;
		}

		Uri url = new Uri(GameManager.instance.settingsProxy.data.asset_url + "shared/ground/" + building.type + "_" + building.level + ".png");
		HTTPRequest req = new HTTPRequest(url);
		req.Send();
		yield return req;

		if (req.State != HTTPRequestStates.Finished || req.Response == null || !req.Response.IsSuccess) {
			DebugUtil.LogJS("UIHelper loadStadThumb could not load: " + url, DebugTags.WARNING);
			req.Dispose();
			yield break;
		}
		if (img == null) {
			req.Dispose();
			yield break;
		}

		Texture2D tex = req.Response.DataAsTexture2D;
		img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		req.Dispose();

		if (onComplete != null) {
			onComplete();
		}
	}
}
