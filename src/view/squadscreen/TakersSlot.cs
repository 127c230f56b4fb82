/*
 * One numbered taker position that shows a player, opens the player's details on a short tap, and
 * hands the player to the formation page's drag ghost after a long press. Pointer down records the
 * time and position. FixedUpdate turns a hold of dragActivateTime into a drag, and pointer up
 * turns a short, still press into a tap. Drops on the slot are passed to the formation page with
 * this slot as the target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using model.data;
using controller.popup;

namespace view.squadscreen
{
	public class TakersSlot : MonoBehaviour, IDropHandler, IPointerDownHandler, IPointerUpHandler
	{
		[HideInInspector]
		public int index;

		/// <summary>
		/// Setting this refreshes the view at once, so index must be assigned first for the number
		/// label to be right.
		/// </summary>
		public int playerId {
			get { return _playerId; }
			set
			{
				_playerId = value;
				refresh();
			}
		}

		[HideInInspector]
		public float dragActivateTime;

		public RectTransform playerState;
		public Text numberTxt;
		public Image pressedImg;
		private bool _isPointerDown = false;
		private float _selectionTime = 0;
		private SquadPlayer _squadPlayer;
		private int _playerId = -1;
		private Vector3 _mouseDownPos;
		// Mono Funcs

		void Awake()
		{
			// Hold time in seconds that separates a tap from a drag.
			dragActivateTime = 0.3f;
			// A SquadPlayer on the same object renders the player; refresh needs it whenever a
			// player is set.
			_squadPlayer = GetComponent<SquadPlayer> ();
		}

		void FixedUpdate ()
		{
			// Runs once per hold because _isPointerDown is reset; the slot is registered before
			// being cleared so the formation page can tell where the player came from. An empty
			// slot has no player to pick up.
			if(_isPointerDown && _playerId != -1 && Time.time - _selectionTime >= dragActivateTime)
			{
				FindObjectOfType<SquadFormationPageVP>().createGhost(playerId);	
				FindObjectOfType<TakersPanelVP>().selectedSlot = this;//keep the selected slot
				clear();
				_isPointerDown = false;
			}
		}
		
		void OnDestroy()
		{
		}

		public void clear()
		{
			playerId = -1;
		}

		public void refresh()
		{
			numberTxt.text = (index + 1).ToString();

			if(_playerId != -1)
			{
				playerState.gameObject.SetActive(true);
				_squadPlayer.playerId = playerId;
				_squadPlayer.refresh();
			}
			else
			{
				playerState.gameObject.SetActive(false);
			}
		}

		// event handlers

		public void OnDrop(PointerEventData eventData)
		{   
			FindObjectOfType<SquadFormationPageVP>().onDropOverTakerSlot(gameObject.GetComponent<TakersSlot>());
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			_selectionTime = Time.time;
			_isPointerDown = true;
			_mouseDownPos = Input.mousePosition;
			pressedImg.gameObject.SetActive(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_isPointerDown = false;

			// A tap needs all three: the pointer moved under 10 pixels, it was released within
			// dragActivateTime, and a player is present. For example, a 0.2 s press with no
			// movement opens the popup.
			if (Vector3.Distance(_mouseDownPos, Input.mousePosition) < 10
				&& Time.time - _selectionTime < dragActivateTime
				&& _playerId != -1)
			{
				PlayerDetailPopupVC popupVC = new PlayerDetailPopupVC();
				popupVC.playerId = _playerId;
				GameManager.instance.popupManager.show(popupVC);
			}
			pressedImg.gameObject.SetActive(false);
		}
	}
}
