/*
 * Color picker popover that builds its swatches from the settings palette, lays them out through
 * ItemList, pre-selects a given color and reports each swatch turned on through onColorSelected.
 * Call init before showWithSelectedColor, since init fills the palette the list reads and makes
 * this popover the list's delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using view.common;

namespace view.popover
{
	public class ColorPalettePopoverVP : BasePopover, IItemListHandler
	{
		//---------------------------------------------
		public delegate void ColorSelectedDelegate(Color clr);
		public ColorSelectedDelegate onColorSelected = null;

		public Toggle colorItemSample;

		[HideInInspector]
		public List<Color> colorPalette;
		[HideInInspector]
		public ItemList colorList;

		Color selectedColor;

		public ColorPalettePopoverVP()
		{
		}

		//---------------------------------------------
		public void init(List<string> colors)
		{
			// Each pass parses the settings entry at the same index as an HTML color and appends
			// it, so a second init call appends the colors again.
			for (int i = 0; i < colors.Count; i++)
			{
				Color clr;
				ColorUtility.TryParseHtmlString(GameManager.instance.settingsProxy.data.club_color_palette[i], out clr);
				colorPalette.Add(clr);
			}

			colorList.listDelegate = this;

			colorList.colmCount = 5;
			colorList.fitContent = true;
			colorList.fixedItemSize = new Vector2(110, 110);
		}

		void OnDestroy()
		{
			this.onColorSelected = null;
			removeAllListeners();

			UnityEngine.GameObject.Destroy(this.colorItemSample.gameObject);
		}

		public void showWithSelectedColor(Vector3 pos, Color clr)
		{
			// Items are built first so the popover can take the list's offsets and be clamped by
			// base.show at its final size. Selection runs last because it needs the built items.
			colorList.showItems(0, -1);

			transform.GetComponent<RectTransform>().offsetMax = colorList.GetComponent<RectTransform>().offsetMax;
			transform.GetComponent<RectTransform>().offsetMin = colorList.GetComponent<RectTransform>().offsetMin;

			base.show(pos);

			selectColor(clr);
		}

		//------------------------------------------------------------
		public int getListItemCount(int listId)
		{
			return colorPalette.Count;
		}

		public GameObject getListItem(int listId, int index)
		{
			Toggle item = UnityEngine.Object.Instantiate(colorItemSample);
			item.transform.Find("clrImg").GetComponent<Image>().color = colorPalette[index];
			item.onValueChanged.AddListener(delegate (bool selected)
			{
				// Only a toggle turning on reports its color. The index is captured per item, so
				// each listener reports its own swatch.
				if (selected && this.onColorSelected != null)
					this.onColorSelected(colorPalette[index]);
			});

			return item.gameObject;
		}

		void selectColor(Color clr)
		{
			selectedColor = clr;

			var items = colorList.getAllItems();
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				// Every item whose color equals the given one is switched on; with no match, none
				// is.
				if (item.transform.Find("clrImg").GetComponent<Image>().color == selectedColor)
				{
					item.GetComponent<Toggle>().isOn = true;
				}
			}
		}

		void removeAllListeners()
		{
			var items = colorList.getAllItems();
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				item.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			}
		}
	}
}
