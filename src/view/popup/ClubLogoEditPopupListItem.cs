/*
 * List item for the club logo editor. show copies its sprite onto the maskImg/img child, and
 * destroy clears the listeners of the Toggle on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.popup
{
	public class ClubLogoEditPopupListItem : MonoBehaviour
	{
		[HideInInspector]
		public Sprite sprite;
		[HideInInspector]
		public int index;
		[HideInInspector]
		public int type;

		public ClubLogoEditPopupListItem()
		{
		}

		public void show()
		{
			this.transform.Find("maskImg/img").GetComponent<Image>().sprite = this.sprite;
		}

		public void OnDestroy()
		{
			this.gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
		}
	}
}
