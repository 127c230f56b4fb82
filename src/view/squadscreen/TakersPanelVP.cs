/*
 * Fills a fixed list of five taker slots for the set-piece type picked in a dropdown, reading the
 * current takers from the formation page each time a slot is built. init must run before show,
 * since it finds the formation page and wires the dropdown, whose change simply rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;

using view.common;

namespace view.squadscreen
{
	public class TakersPanelVP : MonoBehaviour, IItemListHandler
	{

		public Dropdown takerDropDown;
		public ItemList takerList; 
		public TakersSlot slotSample;


		[HideInInspector]
		public TakersSlot selectedSlot;
		
		
		private const int _slotCount = 5;
		private SquadFormationPageVP squadFormation;
		
		// Mono Funcs

		public void init()
		{		
			squadFormation = FindObjectOfType<SquadFormationPageVP>();		

			slotSample.gameObject.SetActive(false);

			takerList.listDelegate = this;
			takerList.colmCount = 1;
			takerList.pointerMoveSpeed = 1;
			takerList.fixedItemSize = new Vector2(0, 250);

			takerDropDown.onValueChanged.AddListener(onDropDownChanged);
		}

		void OnDestroy()
		{
			Destroy(slotSample.gameObject);
			takerDropDown.onValueChanged.RemoveAllListeners();
		}

		public void show()
		{
			takerList.showItems(0f, -1f);
		}

		// IItemListHandler
		public int getListItemCount(int listId)
		{
			return _slotCount;
		}
		
		public GameObject getListItem(int listId, int index)
		{

			TakersSlot takerSlot = Instantiate(slotSample);
			takerSlot.gameObject.SetActive(true);
			
			
			takerSlot.index = index;
			
			// The dropdown index is cast straight to SquadTakerType. With three takers, slots 0 to
			// 2 get players and slots 3 and 4 are cleared.
			var takers = squadFormation.getTakersByType((SquadTakerType)takerDropDown.value);
			if(index < takers.Count) takerSlot.playerId = takers[index];
			else takerSlot.clear();

			return takerSlot.gameObject;
		}
		
		private void onDropDownChanged(int value)
		{
			show();
		}
	}
}
