/*
 * A prefab button with a text label and an optional icon with its own text. Awake binds the Button
 * to the prefab visual's Image and applies the values set on the component. The update methods
 * store each new value and redraw it: the label goes through TextLocalizer unless autoTextLocalize
 * is off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
	[RequireComponent(typeof(PrefabInstance))]
	[RequireComponent(typeof(Button))]
	public class SimpleBtn : MonoBehaviour
	{
		[HideInInspector]
		[PrefabInstanceField("txt")]
		public Text txt;

		[HideInInspector]
		[PrefabInstanceField("icon/Text")]
		public Text iconTxt;

		[HideInInspector]
		[PrefabInstanceField("icon")]
		public Image iconImg;

		[HideInInspector]
		public Button btn;

		public string buttonText = string.Empty;
		public string[] buttonTextArgs;
		public string iconText = string.Empty;
		public Sprite iconSprite;
		public bool staticIcon = false;
		public bool autoTextLocalize = true;

		private void Awake()
		{
			btn = GetComponent<Button>();
			// The click highlight is drawn on the prefab visual's Image, not on this object.
			btn.targetGraphic = GetComponent<PrefabInstance>().visual.GetComponent<Image>();
			btn.onClick.AddListener(() =>
			{
			});

			// Applies the inspector values once, so the button shows them without any later call.
			updateButtonText(buttonText, buttonTextArgs);
			updateIconSprite(iconSprite);
			updateIconText(iconText);
		}

    private void OnDestroy()
    {
      btn.onClick.RemoveAllListeners();
    }

    public void updateButtonText(string str, params string[] args)
		{
			buttonText = str;
			buttonTextArgs = args;

			if(autoTextLocalize)
			{
				// Localized labels are forced to upper case.
				txt.GetComponent<TextLocalizer>().upperCase = true;
				txt.GetComponent<TextLocalizer>().updateText(str, args);
      }
			else
			{
        // The localizer is disabled so that the raw str stays as the label.
        txt.GetComponent<TextLocalizer>().enabled = false;
        txt.text = str;
			}
		}

		public void updateIconText(string str)
		{
			iconText = str;
			iconTxt.text = iconText;
		}

		public void updateIconSprite(Sprite spr)
		{
			// With staticIcon set, the prefab's icon and its visibility are left untouched.
			if(staticIcon)
				return;

			// A null sprite hides both the icon image and its text.
			if(spr == null)
			{
				iconImg.gameObject.SetActive(false);
				iconTxt.gameObject.SetActive(false);
			}
			else
			{
				iconImg.gameObject.SetActive(true);
				iconTxt.gameObject.SetActive(true);
				iconSprite = spr;
				iconImg.sprite = iconSprite;
			}
		}
	}
}
