/*
 * Base for anchored popovers: create loads a prefab by type from Resources and instantiates it,
 * show parents it to the top canvas and clamps it inside, Update closes it on a click outside once
 * it is shown, and close destroys it. Subclasses fill their own fields between create and show.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace view.popover
{
	public class BasePopover : MonoBehaviour
	{
		/// <summary>
		/// Set only by show. Until then Update ignores clicks, so a created but unshown popover
		/// never closes itself.
		/// </summary>
		[HideInInspector]
		public bool isShown = false;

		public BasePopover()
		{
		}

		void Update()
		{
			var mp = Input.mousePosition;
			// Gives the screen point a depth of 100, so ScreenToWorldPoint has a distance in front
			// of the camera to project to.
			mp.z = 100;
			if (isShown)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (!RectTransformUtility.RectangleContainsScreenPoint(this.GetComponent<RectTransform>(), Camera.main.ScreenToWorldPoint(mp)))
					{
						this.close();
					}
				}
			}
		}

		public static BasePopover create(PopoverType type)
		{
			BasePopover popover = null;

			// Any type without a case leaves popover null, so the caller gets null back.
			switch (type)
			{
				case PopoverType.INFO: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<InfoPopover>("InfoPopover")); break;
				case PopoverType.QUICK_FINISH: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<QuickFinishPopover>("QuickFinishPopover")); break;
				case PopoverType.QUICK_FINISH_LOADER: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<QuickFinishLoaderPopover>("QuickFinishLoaderPopover")); break;
				case PopoverType.COLOR_PALETTE: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<ColorPalettePopoverVP>("ColorPalettePopover")); break;
				case PopoverType.TRAINING_FIX: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<TrainingFixPopover>("TrainingFixPopover")); break;
				case PopoverType.SELECTION_POPOVER: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<SelectionPopover>("SelectionPopover")); break;
				case PopoverType.PLAYER_ATTR_DETAIL: popover = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<AttributeDetailPopover>("AttributeDetailPopover")); break;
			}

			return popover;
		}

		void OnDestroy()
		{
			StopAllCoroutines();
		}

		public virtual void show(Vector3 pos)
		{
			isShown = true;

			var canvas = GameManager.instance.viewManager.mainCanvasTop;
			var canvasRect = canvas.GetComponent<RectTransform>().rect;

			var rect = this.GetComponent<RectTransform>();
			rect.SetParent(canvas);
			rect.localScale = Vector3.one;
			rect.localPosition = canvas.InverseTransformPoint(pos);

			var pop = this.GetComponent<RectTransform>();
			var pt = pop.anchoredPosition;
			// Clamping treats x as running right from 0, and y as running down from 0 to minus the
			// canvas height. For example, with a canvas 1080 wide and a popover 400 wide, pt.x 800
			// gives 1200 > 1080, so pt.x becomes 680.
			if (pt.x + pop.rect.width > canvasRect.width)
			{
				pt.x = canvasRect.width - pop.rect.width;
			}
			else if (pt.x < 0)
			{
				pt.x = 0;
			}

			if (pt.y - pop.rect.height < -canvasRect.height)
			{
				pt.y = -canvasRect.height + pop.rect.height;
			}
			else if (pt.y > 0)
			{
				pt.y = 0;
			}

			pop.anchoredPosition = pt;
		}

		public void close()
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
