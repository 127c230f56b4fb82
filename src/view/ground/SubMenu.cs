/*
 * Shows a ring of clickable ground-upgrade choices and hands the chosen key to
 * GroundSceneVP.showUpgradePanel. show maps a ground type to its group of keys and clones the
 * inactive template once per key. Update raycasts on left-button release and, if a clone is hit,
 * forwards its key and hides the menu. _menuItemsDic links those two steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;


namespace view.ground
{
	public class SubMenu : MonoBehaviour
	{
		public GameObject sampleItem;
		public Camera mainCam;

		/// <summary>
		/// Filled by show, read by Update, emptied by removeItems.
		/// </summary>
		private Dictionary<Collider, string> _menuItemsDic = new Dictionary<Collider, string>();

		// MONODEVELOP ---

		void Awake()
		{
			sampleItem.SetActive(false);
			hide();
		}

		void Update()
		{
			if (Input.GetMouseButtonUp(0)) {

				Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// Clicks on colliders not in the map leave the menu open.
				if (Physics.Raycast(ray, out hit)) {
					if (_menuItemsDic.ContainsKey(hit.collider)) {
						GameObject.FindObjectOfType<GroundSceneVP>().showUpgradePanel(_menuItemsDic[hit.collider]);
						hide();
					}
				}
			}
		}

		public void show(string type)
		{
			this.gameObject.SetActive(true);
			GameObject.FindObjectOfType<GroundSceneVP>().showUpgradePanel(string.Empty);
			removeItems();


			List<string> items = new List<string>();

			// A type in a group expands to the whole group, so any member opens the same ring.
			switch (type)
			{
				case "cafe":
					items.Add("cafe");
					break;
				case "carpark":
					items.Add("carpark");
					break;
				case "hospital":
				case "health":
				case "morale":
				case "physio":
					items.Add("hospital");
					items.Add("health");
					items.Add("morale");
					items.Add("physio");
					break;
				case "hotel":
					items.Add("hotel");
					break;
				case "stadium":
				case "grass":
					items.Add("stadium");
					items.Add("grass");
					break;
				case "store":
					items.Add("store");
					break;
				case "training":
					items.Add("training");
					break;
			}

			if(items.Count > 1)
			{
				for(int i = 0; i < items.Count; i++)
				{
					string key = items[i];

					Transform childTrans = Object.Instantiate(sampleItem).transform;
					childTrans.gameObject.SetActive(true);
					childTrans.SetParent(this.transform);

					childTrans.GetComponentInChildren<Text>().text = GameManager.instance.clubProxy.myClub.groundObjs[key].title;

					float RADIUS_MENU = 2.5f;
					// Integer division: with 4 items, 360/4 = 90, giving 0, 90, 180 and 270
					// degrees.
					float angle = Mathf.Deg2Rad * (360 / items.Count * i);

					childTrans.localPosition = new Vector3(
						Mathf.Cos(angle) * RADIUS_MENU,
						sampleItem.transform.localPosition.y,
						Mathf.Sin(angle) * RADIUS_MENU);

					_menuItemsDic.Add(childTrans.GetComponent<Collider>(), items[i]);
				}
			}

			else
			{
				// With one key, the ring is skipped and its panel opens directly.
				GameObject.FindObjectOfType<GroundSceneVP>().showUpgradePanel(items[0]);
			}
		}

		public void hide()
		{
			this.gameObject.SetActive(false);
		}

		// PRIVATE ---

		void removeItems()
		{
			List<Collider> toRemoveList = _menuItemsDic.Keys.ToList();
			for (int i = 0; i < toRemoveList.Count; i++)
			{
				Destroy(toRemoveList[i].gameObject);
			}
			// Clearing stops Update matching colliders of destroyed clones.
			_menuItemsDic.Clear();
		}
	}
}
