/*
 * Sets a slider to a value, picks an overlay sprite by bar type, and tints the overlay and the
 * slider fill by the same value through updateValueColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
  [RequireComponent(typeof(PrefabInstance))]
  public class StatBar : MonoBehaviour
  {
    [HideInInspector]
    [PrefabInstanceField("slider")]
    public Slider slider;

    [HideInInspector]
    [PrefabInstanceField("overlayImg")]
    public Image overlayImg;

    public void show(int value, StatBarType type)
    {
      slider.value = value;

      switch(type)
      {
        case(StatBarType.Condition):
          // The sprites load from Resources under icons/. A type not listed keeps the current
          // overlay.
          overlayImg.sprite = Resources.Load<Sprite>("icons/bar_condition");
          break;
        case(StatBarType.Morale):
          overlayImg.sprite = Resources.Load<Sprite>("icons/bar_morale");
          break;
        case(StatBarType.Health):
          overlayImg.sprite = Resources.Load<Sprite>("icons/bar_health");
          break;
      }

      overlayImg.GetComponent<Image>().updateValueColor(value);
      slider.transform.Find("Fill Area/Fill").GetComponent<Image>().updateValueColor(value);
    }
  }
}
