/*
 * Exposes the title text and close button found on the prefab's paths for popup backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
  [RequireComponent(typeof(PrefabInstance))]
  public class PopupBack : MonoBehaviour
  {
    [HideInInspector]
    [PrefabInstanceField("titleTxt")]
    public Text titleTxt;

    [HideInInspector]
    [PrefabInstanceField("closeBtn")]
    public Button closeBtn;
  }
}
