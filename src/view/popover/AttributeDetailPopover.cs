/*
 * Shows a popover that lists attribute names, each with a 0–100 value drawn as text and as a fill
 * bar. A caller picks one of two entry points. One lists every attribute category with the overall
 * rating, and the other lists the sub-attributes of one chosen category. Each entry point fills
 * the private row list, sets the header and calls showList. showList hands this object to the
 * ItemList as its handler, and the list then calls back for the row count and for each row. Each
 * row is a clone of a hidden sample row, and the popover grows taller by one row height per item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;
using model.data.team;
using view.common;

namespace view.popover
{
	/// <summary>
	/// Implements IItemListHandler so the ItemList can ask this popover for its rows instead of
	/// holding the data itself.
	/// </summary>
	public class AttributeDetailPopover:BasePopover, IItemListHandler
	{
		/// <summary>
		/// Template row that is hidden in showList, cloned once per row and destroyed in OnDestroy;
		/// it needs children named attrTxt, valueTxt and valueBar.
		/// </summary>
		public Transform attrSample;
		public ItemList list;
		public Image overallBarImg;
		public Text attrNameTxt;
		public Text overallValueTxt;
		public AttributeDetailPopover ()
		{
		}

		/// <summary>
		/// Appends one row per category, with defence listed before attack. The goalkeeping row is
		/// added only when gk is above zero, so gk = 0 gives eight rows. _attrListData is never
		/// cleared here, so each call adds to rows from earlier calls.
		/// </summary>
		public void initOverall(int overall, int attack, int defence, int dribbling,
			int pass, int physic, int set, int shoot, int speed, int gk)
		{
			_attrListData.Add (new AttributeObj("DEFENCE".Translate(), defence));
			_attrListData.Add (new AttributeObj("ATTACK".Translate(), attack));
			_attrListData.Add (new AttributeObj("DRIBBLING".Translate(), dribbling));
			_attrListData.Add (new AttributeObj("PASS".Translate(), pass));
			_attrListData.Add (new AttributeObj("PHYSICAL".Translate(), physic));
			_attrListData.Add (new AttributeObj("SET_PIECE".Translate(), set));
			_attrListData.Add (new AttributeObj("SHOOT".Translate(), shoot));
			_attrListData.Add (new AttributeObj("SPEED".Translate(), speed));
			if (gk > 0) {
				_attrListData.Add (new AttributeObj("GOAL_KEEPING".Translate(), gk));
			}
			
			attrNameTxt.text = "OVERALL".Translate();
			overallValueTxt.text = overall.ToString();
			// The header bar treats 100 as full, so an overall of 75 gives a fill of 0.75.
			overallBarImg.fillAmount = overall / 100f;
			showList ();
		}
		/// <summary>
		/// attName picks the category, and its keys match the labels used by initOverall. Each
		/// label is the AttributesData property name read through PropertyUtil.GetName, so that
		/// property name is also the translation key. A key that matches no case adds no rows, but
		/// the header is still set.
		/// </summary>
		public void init(AttributesData attrData, string attName, int attOverall)
		{
			switch (attName)
			{
			case "ATTACK":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.attack_prowess).Translate (), attrData.attack_prowess));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.attack_teamwork).Translate (), attrData.attack_teamwork));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.attack_vision).Translate (), attrData.attack_vision));
				break;
			case "DEFENCE":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.defense_aggression).Translate (), attrData.defense_aggression));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.defense_marking).Translate (), attrData.defense_marking));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.defense_slide_tackle).Translate (), attrData.defense_slide_tackle));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.defense_stand_tackle).Translate (), attrData.defense_stand_tackle));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.defense_teamwork).Translate (), attrData.defense_teamwork));
				break;
			case "DRIBBLING":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.dribbling_agility).Translate (), attrData.dribbling_agility));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.dribbling_balance).Translate (), attrData.dribbling_balance));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.dribbling_ball_controll).Translate (), attrData.dribbling_ball_controll));
				break;
			case "PASS":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.pass_cross).Translate (), attrData.pass_cross));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.pass_long).Translate (), attrData.pass_long));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.pass_short).Translate (), attrData.pass_short));
				break;
			case "PHYSICAL":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.physical_heading).Translate (), attrData.physical_heading));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.physical_jumping).Translate (), attrData.physical_jumping));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.physical_stamina).Translate (), attrData.physical_stamina));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.physical_strength).Translate (), attrData.physical_strength));
				break;
			case "SET_PIECE":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.set_corners).Translate (), attrData.set_corners));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.set_freekick_taking).Translate (), attrData.set_freekick_taking));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.set_penalty_taking).Translate (), attrData.set_penalty_taking));
				break;
			case "SHOOT":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.shoot_curve).Translate (), attrData.shoot_curve));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.shoot_finishing).Translate (), attrData.shoot_finishing));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.shoot_long_shots).Translate (), attrData.shoot_long_shots));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.shoot_power).Translate (), attrData.shoot_power));
				break;
			case "SPEED":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.speed_acceleration).Translate (), attrData.speed_acceleration));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.speed_sprint).Translate (), attrData.speed_sprint));
				break;
			case "GOAL_KEEPING":
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_coverage).Translate (), attrData.gk_coverage));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_handling).Translate (), attrData.gk_handling));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_kicking).Translate (), attrData.gk_kicking));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_punching).Translate (), attrData.gk_punching));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_reflexes).Translate (), attrData.gk_reflexes));
				_attrListData.Add (new AttributeObj (PropertyUtil.GetName<AttributesData> (o => o.gk_throwing).Translate (), attrData.gk_throwing));
				break;
			}
			// The header label is the category key translated, while its value and bar come from
			// attOverall rather than from the rows.
			attrNameTxt.text = attName.Translate ();
			overallValueTxt.text = attOverall.ToString ();
			overallBarImg.fillAmount = attOverall / 100f;
			showList ();
		}

		/// <summary>
		/// Must run after the rows are filled, because the list reads the count and the rows
		/// through the handler methods below.
		/// </summary>
		private void showList()
		{
			// The template is deactivated so it does not show as a row itself; as a result, its
			// clones start inactive until getListItem activates them.
			attrSample.gameObject.SetActive (false);
			// Each row is 95 units tall, and the size-growth step further down uses this same
			// height.
			list.fixedItemSize = new Vector2 (0, 95);
			list.fitContent = true;
			list.listDelegate = this;
			list.showItems (0f, -1f);

			// Grows the popover's height by row height times row count, so eight rows add 760. The
			// growth is added to the current sizeDelta, so each call to showList stacks on top of
			// earlier growth.
			var rect = this.transform.GetComponent<RectTransform> ();
			rect.sizeDelta = rect.sizeDelta + new Vector2 (0, list.fixedItemSize.y * list.getAllItems ().Count);
		}

		/// <summary>
		/// Removes the template row along with the popover.
		/// </summary>
		private void OnDestroy()
		{
			GameObject.Destroy (attrSample.gameObject);
		}

		/// <summary>
		/// Rows shared between the init methods, which append them, and the handler methods, which
		/// read them; list order is display order.
		/// </summary>
		private List<AttributeObj> _attrListData = new List<AttributeObj>();
		#region IItemListHandler implementation

		/// <summary>
		/// listId is ignored because this popover drives a single list.
		/// </summary>
		public int getListItemCount (int listId)
		{
			return _attrListData.Count;
		}

		/// <summary>
		/// Builds the row at index from a fresh clone of the template; a value of 62 yields the
		/// text "62" and a bar fill of 0.62.
		/// </summary>
		public GameObject getListItem (int listId, int index)
		{
			// The clone is made without a parent, so its placement in the list is left to
			// ItemList.
			Transform attrItem = Transform.Instantiate (attrSample);
			// Needed because the template was deactivated in showList, and the clone copies that
			// inactive state.
			attrItem.gameObject.SetActive (true);

			attrItem.Find ("attrTxt").GetComponent<Text> ().text = _attrListData[index].name;
			attrItem.Find ("valueTxt").GetComponent<Text> ().text = _attrListData[index].value.ToString();
			attrItem.Find ("valueBar").GetComponent<Image> ().fillAmount = _attrListData [index].value/100f;

			return attrItem.gameObject;
		}

		#endregion
	}
}
