/*
 * Makes a list of Toggles act as a single-choice menu: the chosen toggle is locked, the previous
 * one is turned off and unlocked, and onSelect gets the toggle with its list index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace view.common
{
	public class MenuToggleGroup : MonoBehaviour
	{
		public List<Toggle> toggleList = new List<Toggle>();
		Toggle _oldSelectedItem;
		public ToggleSelect onSelect;

		void Awake ()
		{
			var listLen = toggleList.Count;
			for (int i = 0; i < listLen; i ++) {
				var item = toggleList [i];
				// Copied per iteration, so each listener reports its own index instead of the
				// shared loop variable.
				var index = i;
				item.onValueChanged.AddListener ((isOn) => {
					item.interactable = false;
					if (_oldSelectedItem != null) {
						_oldSelectedItem.isOn = false;
						_oldSelectedItem.interactable = true;
					}
					_oldSelectedItem = item;
					if (isOn && onSelect != null) {
						onSelect (item, index);
					}
				});
			}
		}
		
		/// <summary>
		/// 指定トグルを選択
		/// </summary>
		public void selectByIndex (int index)
		{
			if (index > toggleList.Count - 1) {
				return;
			}
			var item = toggleList [index];
			// Reselecting the current toggle does nothing.
			if (item == _oldSelectedItem) {
				return;
			}
			item.isOn = true;
		}

		public delegate void ToggleSelect (Toggle togg, int index);
	}

}
