/*
 * Shows a profile picture. The default sprite is shown at once, then the image is downloaded with
 * BestHTTP in a coroutine and swapped in when the download succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BestHTTP;

namespace view.common
{
  [RequireComponent(typeof(PrefabInstance))]
  public class ProfilePhoto : MonoBehaviour
  {
    [HideInInspector]
    [PrefabInstanceField("mask/photoImg")]
    public Image photoImg;

    public string defaultPhoto = "default_profile_photo";

    [HideInInspector]
    public bool photoLoaded = false;

    public void loadFromURL(string url)
    {
      // The default stays in place if the download fails or the url is empty.
      photoImg.sprite = Resources.Load<Sprite>(defaultPhoto);

      StartCoroutine(loadProfileImage(url));
    }

    private void OnDestroy()
    {
      // Stops a pending download so it cannot write to the image after destruction.
      StopAllCoroutines();
    }

    private IEnumerator loadProfileImage(string url)
    {
      // In this case photoLoaded is left as it was.
      if(photoImg == null || string.IsNullOrEmpty(url))
        yield break;

      photoLoaded = false;

      DebugUtil.LogJS("loadProfileImage: " + url, DebugTags.CHECK_POINT);

      HTTPRequest req = new HTTPRequest(new System.Uri(url));
      req.Send();

      // Waits until the request has completed before checking its state.
      yield return StartCoroutine(req);

      if(req.State != HTTPRequestStates.Finished || !req.Response.IsSuccess)
      {
        DebugUtil.LogJS("loadProfileImage could not load: " + url, DebugTags.WARNING);
        req.Dispose();

        yield break;
      }

      // The sprite covers the whole downloaded texture, with its pivot at the bottom-left corner.
      photoImg.sprite = Sprite.Create(req.Response.DataAsTexture2D, new Rect(0, 0, req.Response.DataAsTexture2D.width, req.Response.DataAsTexture2D.height), Vector2.zero);
      req.Dispose();

      // Set only after a successful download, so it stays false on failure.
      photoLoaded = true;
    }
  }
}
