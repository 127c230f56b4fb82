/*
 * Drives the squad formation screen. updatePage loads the line-up, builds pitch slots from the
 * position table and fills them from the formation list, then shows the bench list and the takers
 * panel. A drag goes through a ghost: createGhost starts it, the onDropOver methods act on the
 * drop target, and onGhostDestroyed ends it and re-reads the takers panel. Player moves go through
 * swapSlots, which keeps first11Players, otherPlayers and the pitch slots in step and, in a live
 * match, asks substitutionControl to enforce the substitution limit. init must run before
 * updatePage, and the public player lists and team are set from outside.
 */
using System.Collections.Generic;
using model.data.team;
using model.data;
using UnityEngine;
using System;
using controller.popup;
using view.common;
using view.popup;
using UnityEngine.UI;

namespace view.squadscreen
{
	public class SquadFormationPageVP : MonoBehaviour, IViewPresenter , IItemListRecycleHandler
	{
		public delegate void SquadFormationEvent();
		/// <summary>
		/// Raised after a move on the pitch, bench or takers list has been applied; cleared in
		/// OnDestroy.
		/// </summary>
		public SquadFormationEvent onFormationChanged;
		[HideInInspector] public List<Player> first11Players;
		[HideInInspector] public List<Player> otherPlayers;
		[HideInInspector] public List<Player> allPlayers;
		[HideInInspector] public Team team;
		[HideInInspector] public Club club;
		[HideInInspector] public PitchSlot selectedPitchSlot = null;
		[HideInInspector] public List<PitchSlot> pitchSlots;
		[HideInInspector] public bool isLiveMatch;

		public Transform pitchSlotContainer;
		public ItemList playerList;
		public PlayerSlot playerSlotSample;
		public PitchSlot pitchSlotSample;
		public PlayerGhost ghostSample;
		public TakersPanelVP takersPanel;
		public Toggle takersBtn;
		public Toggle subsBtn;
		public Transform warningPanel;

		private PlayerGhost _ghost;
		private List<int> _substitutedPlayers;
		private List<Formation> _teamFormation;
		private List<int> _takersFreekick;
		private List<int> _takersPenalty;
		private List<int> _takersCorner;
		/// <summary>
		/// Ids of bench players moved onto the pitch in the current live match but not yet in
		/// _substitutedPlayers; only substitutionControl adds and removes them.
		/// </summary>
		private List<int> _waitingSubstitutions = new List<int>();
		/// <summary>
		/// Id lookup behind getPlayerById; filled by updatePage, overwritten per id and never
		/// emptied.
		/// </summary>
		private Dictionary<int, Player> _playersDic = new Dictionary<int, Player>();
		/// <summary>
		/// Indexed [x + 2, y], so pitch rows x run from -2 to 2 and columns y from 0 to 5; slots
		/// are created once and reused by later updatePage calls.
		/// </summary>
		private PitchSlot[,] _pitchSlotGrid = new PitchSlot[5, 6];

		/// <summary>
		/// Must run before updatePage: it creates pitchSlots and registers this object as the bench
		/// list's data source.
		/// </summary>
		public void init()
		{
			pitchSlots = new List<PitchSlot>();
			playerList.listDelegate = this;
			playerList.colmCount = 1;
			playerList.pointerMoveSpeed = 1f;
			playerList.fixedItemSize = new Vector2(0, 207);
			ghostSample.gameObject.SetActive(false);
			pitchSlotSample.gameObject.SetActive(false);
			playerSlotSample.gameObject.SetActive(false);

			// Panels are hidden by scaling to zero rather than deactivating; the toggle that is on
			// becomes non-interactable, so it is left only by pressing the other one.
			takersBtn.onValueChanged.AddListener((isOn) => {
				if (isOn)
				{
					playerList.transform.localScale = Vector3.zero;
					takersPanel.transform.localScale = Vector3.one;
					takersBtn.interactable = false;
					subsBtn.interactable = true;
				}
			});
			subsBtn.onValueChanged.AddListener((isOn) => {
				if (isOn)
				{
					playerList.transform.localScale = Vector3.one;
					takersPanel.transform.localScale = Vector3.zero;
					takersBtn.interactable = true;
					subsBtn.interactable = false;
				}
			});
			takersPanel.init();
			// Set after both listeners are attached, so that, if the value changes, the subs
			// listener runs and the bench list is the panel shown.
			subsBtn.isOn = true;
		}

		/// <summary>
		/// The lists passed in are kept by reference; the takers lists are later replaced by
		/// updateTakersList.
		/// </summary>
		public void updatePage(List<int> substitutedPlayers, List<Formation> teamFormation, List<int> takersFreekick, List<int> takersPenalty, List<int> takersCorner)
		{
			// Every id has to be in the dictionary before slots are filled, since createGhost and
			// SquadPlayer.refresh look players up through getPlayerById.
			for (int i = 0; i < allPlayers.Count; i++)
			{
				_playersDic[allPlayers[i].id] = allPlayers[i];
			}
			_substitutedPlayers = substitutedPlayers;
			// The line-up is reloaded, so no swap of an earlier one stays queued.
			_waitingSubstitutions.Clear();
			_teamFormation = teamFormation;
			_takersFreekick = takersFreekick;
			_takersCorner = takersCorner;
			_takersPenalty = takersPenalty;
			createAllPitchSlots();
			playerList.showItems(0f);
			takersPanel.show();
		}

		private void OnDestroy()
		{
			onFormationChanged = null;
			subsBtn.onValueChanged.RemoveAllListeners();
			takersBtn.onValueChanged.RemoveAllListeners();
			Destroy(playerSlotSample.gameObject);
			Destroy(pitchSlotSample.gameObject);
			Destroy(ghostSample.gameObject);
			playerList.removeItems();
		}

		public int getListItemCount(int listId)
		{
			// The bench list shows otherPlayers only; starters are drawn on the pitch.
			return otherPlayers.Count;
		}

		public GameObject getListItem(int listId, int index, GameObject itemWillUpdate)
		{
			// A new instance is returned active but unbound; only an item passed back as
			// itemWillUpdate is given otherPlayers[index]'s id and redrawn.
			PlayerSlot playerSlot;
			if (itemWillUpdate == null)
			{
				playerSlot = Instantiate(playerSlotSample);
				playerSlot.gameObject.SetActive(true);
			}
			else
			{
				playerSlot = itemWillUpdate.GetComponent<PlayerSlot>();
				playerSlot.playerId = otherPlayers[index].id;
				playerSlot.show();
			}
			return playerSlot.gameObject;
		}

		public PitchSlot getPitchSlot(int x, int y)
		{
			// Takes pitch coordinates, with x starting at -2; for example (-2, 0) reads grid cell
			// [0, 0].
			return _pitchSlotGrid[x + 2, y];
		}

		public PitchSlot getPitchSlotByPlayerId(int playerId)
		{
			// Null when no pitch slot holds the id, which is how callers tell a bench player from
			// a starter.
			return pitchSlots.Find(p => p.playerId == playerId);
		}

		private void createAllPitchSlots()
		{
			int xCount = PlayerPosition.Positions.GetLength(0);
			int yCount = PlayerPosition.Positions.GetLength(1);
			// Each non-empty name in the position table gets a slot; table row x becomes pitch row
			// x - 2.
			for (int x = 0; x < xCount; x++)
			{
				for (int y = 0; y < yCount; y++)
				{
					if (PlayerPosition.Positions[x, y] != string.Empty)
						createPitchSlot(x - 2, y);
				}
			}
			posCompabilityControl();
		}

		private void createPitchSlot(int x, int y)
		{
			PitchSlot pitchSlot = getPitchSlot(x, y);
			if (pitchSlot == null)
			{
				pitchSlot = Instantiate(pitchSlotSample);
				pitchSlot.gameObject.SetActive(true);
				pitchSlot.pos.x = x;
				pitchSlot.pos.y = y;
				pitchSlots.Add(pitchSlot);
				pitchSlot.gameObject.transform.SetParent(pitchSlotContainer);
				pitchSlot.gameObject.transform.localScale = Vector3.one;
				// Columns sit 230 units apart left to right and rows 160 apart downward: x = -2, y
				// = 0 lands at (0, -160); x = 2, y = 3 at (690, -800).
				pitchSlot.gameObject.transform.localPosition = new Vector3(y * 230, (x + 3) * -160, 1f);
				_pitchSlotGrid[x + 2, y] = pitchSlot;
			}
			// Runs for reused slots too, so every updatePage reloads each slot from the current
			// formation list.
			fillPitchSlot(x, y);
		}

		private void fillPitchSlot(int x, int y)
		{
			PitchSlot pitchSlot = getPitchSlot(x, y);
			// Starts from a formation holding only the slot's coordinates; it is replaced by the
			// _teamFormation entry at the same x and y, or the slot is cleared when there is none.
			pitchSlot.formation = new Formation();
			pitchSlot.formation.x = (int)pitchSlot.pos.x;
			pitchSlot.formation.y = (int)pitchSlot.pos.y;
			pitchSlot.role = PlayerPosition.Positions[(int)pitchSlot.pos.x + 2, (int)pitchSlot.pos.y];
			Formation formation = getFormationBySpotPos(pitchSlot.formation.x, pitchSlot.formation.y);
			if (formation != null)
			{
				pitchSlot.formation = formation;
				pitchSlot.playerId = formation.player_id;
			}
			else
			{
				pitchSlot.clear();
			}
		}

		private Formation getFormationBySpotPos(int x, int y)
		{
			return _teamFormation.Find(f => f.x == x && f.y == y);
		}

		public Player getPlayerById(int playerId)
		{
			// A dictionary lookup, so an id not loaded by updatePage throws KeyNotFoundException.
			return _playersDic[playerId];
		}

		public void createGhost(int playerId)
		{
			// -1 marks an empty slot, so no drag starts from it.
			if (playerId == -1) return;
			// Null when the drag starts from the bench; only a pitch slot is dimmed here and
			// restored by onGhostDestroyed.
			selectedPitchSlot = getPitchSlotByPlayerId(playerId);
			if (selectedPitchSlot != null)
			{
				selectedPitchSlot.GetComponent<CanvasGroup>().alpha = 0.5f;
			}
			_ghost = Instantiate(ghostSample);
			_ghost.gameObject.SetActive(true);
			_ghost.gameObject.GetComponentInChildren<Text>().text = getPlayerById(playerId).name;
			_ghost.playerId = playerId;
			_ghost.transform.SetParent(this.gameObject.transform);
			var pos = Input.mousePosition;
			// The screen position becomes a world point 100 units in front of the main camera.
			pos.z = 100.0f;
			_ghost.transform.position = Camera.main.ScreenToWorldPoint(pos);
			_ghost.transform.localScale = Vector3.one;
			// Both lists accept pointer movement while the drag lasts; onGhostDestroyed turns it
			// off again.
			takersPanel.takerList.GetComponent<ItemList>().pointerMoveActive = true;
			playerList.GetComponent<ItemList>().pointerMoveActive = true;
		}

		public void onDropOverPlayerSlot(PlayerSlot slot)
		{
			// Ignored with no drag in progress, a drop on the dragged player himself, or while a
			// takers slot is being dragged. A bench player has no pitch slot, so otherPicthSlot is
			// null for him.
			if (_ghost == null || _ghost.playerId == slot.playerId || takersPanel.selectedSlot != null)
				return;
			PitchSlot ghostPicthSlot = getPitchSlotByPlayerId(_ghost.playerId);
			PitchSlot otherPicthSlot = getPitchSlotByPlayerId(slot.playerId);
			swapSlots(_ghost.playerId, slot.playerId, ghostPicthSlot, otherPicthSlot);
		}

		public void onDropOverPitchSlot(PitchSlot slot)
		{
			if (_ghost == null || _ghost.playerId == slot.playerId || takersPanel.selectedSlot != null)
				return;
			PitchSlot ghostPicthSlot = getPitchSlotByPlayerId(_ghost.playerId);
			PitchSlot otherPicthSlot = slot;
			swapSlots(_ghost.playerId, slot.playerId, ghostPicthSlot, otherPicthSlot);
		}

		public void onDropOverTakerSlot(TakersSlot slot)
		{
			if (_ghost == null)
				return;
			// A drag from one filled takers slot onto another filled one exchanges their ids.
			if (takersPanel.selectedSlot != null && slot.playerId > -1)
			{
				int ghostId = slot.playerId;
				slot.playerId = _ghost.playerId;
				takersPanel.selectedSlot.playerId = ghostId;
			}
			else
			{
				// Otherwise the dragged id may already sit in another takers slot, which then
				// takes the target's old id so no player is listed twice: takers 7, 9, empty with
				// 9 dropped on the first slot become 9, 7, empty.
				GameObject otherSlot = takersPanel.takerList.getAllItems().Find(item => item.GetComponent<TakersSlot>().playerId == _ghost.playerId);
				if (otherSlot != null)
				{
					otherSlot.GetComponent<TakersSlot>().playerId = slot.playerId;
				}
				slot.playerId = _ghost.playerId;
			}
			updateTakersList();
			posCompabilityControl();
			if (onFormationChanged != null)
				onFormationChanged();
		}

		private void posCompabilityControl()
		{
			warningPanel.gameObject.SetActive(false);
			for (int i = 0; i < pitchSlots.Count; i++)
			{
				// The warning shows if any occupied slot has a positionStrength other than 2; it
				// is hidden first so it disappears once all players fit.
				if (pitchSlots[i].playerId > -1 && pitchSlots[i].positionStrength != 2)
				{
					warningPanel.gameObject.SetActive(true);
					break;
				}
			}
		}

		private void updateTakersList()
		{
			// Empty slots (-1) are skipped, so the stored list holds the filled slots in panel
			// order.
			List<int> takerList = new List<int>();
			int id = 0;
			List<GameObject> allItems = takersPanel.takerList.getAllItems();
			for (int i = 0; i < allItems.Count; i++)
			{
				id = allItems[i].GetComponent<TakersSlot>().playerId;
				if (id > -1)
					takerList.Add(id);
			}
			// The dropdown value is cast to SquadTakerType, so its option order has to match the
			// enum; the list is stored for whichever type is selected.
			switch ((SquadTakerType)takersPanel.takerDropDown.value)
			{
				case SquadTakerType.PENALTY:
					_takersPenalty = takerList;
					break;
				case SquadTakerType.FREEKICK:
					_takersFreekick = takerList;
					break;
				case SquadTakerType.CORNER:
					_takersCorner = takerList;
					break;
			}
			takersPanel.show();
		}

		public void onGhostDestroyed()
		{
			_ghost = null;
			if (selectedPitchSlot != null)
			{
				selectedPitchSlot.GetComponent<CanvasGroup>().alpha = 1f;
			}
			playerList.GetComponent<ItemList>().pointerMoveActive = false;
			takersPanel.takerList.GetComponent<ItemList>().pointerMoveActive = false;
			takersPanel.selectedSlot = null;
			updateTakersList();
		}

		private void swapSlots(int ghostPlayerId, int otherPlayerId, PitchSlot ghostPicthSlot, PitchSlot otherPicthSlot)
		{
			// Only two real players where one has no pitch slot count as a substitution, and in a
			// live match substitutionControl can cancel it.
			if (ghostPlayerId > -1 && otherPlayerId > -1)
			{
				if (ghostPicthSlot == null || otherPicthSlot == null)
				{
					if (!substitutionControl(ghostPlayerId, otherPlayerId))
						return;
				}
			}
			if (ghostPicthSlot != null)
			{
				if (otherPicthSlot == null)
				{
					// Starter dropped on a bench player: the two trade places in first11Players
					// and otherPlayers, the pitch slot takes the bench player, and his bench row
					// is redrawn with the outgoing player.
					int otherPlayerIndex = otherPlayers.FindIndex(p => p.id == otherPlayerId);
					int ghostPlayerIndex = first11Players.FindIndex(p => p.id == ghostPlayerId);
					Player tempRef = otherPlayers[otherPlayerIndex];
					otherPlayers[otherPlayerIndex] = first11Players[ghostPlayerIndex];
					first11Players[ghostPlayerIndex] = tempRef;
					ghostPicthSlot.playerId = tempRef.id;
					playerList.updateItem(otherPlayerIndex);
				}
				else if (otherPlayerId == -1)
				{
					// Onto an empty pitch slot: the player moves there and his old slot is
					// emptied.
					otherPicthSlot.playerId = ghostPicthSlot.playerId;
					ghostPicthSlot.playerId = -1;
				}
				else
				{
					// Both on the pitch: the slots exchange ids.
					int tempId = otherPicthSlot.playerId;
					otherPicthSlot.playerId = ghostPicthSlot.playerId;
					ghostPicthSlot.playerId = tempId;
				}
			}
			else if (ghostPicthSlot == null && otherPicthSlot != null)
			{
				// A bench player dropped on an empty pitch slot is refused; a bench player joins
				// only in exchange for a starter.
				if (otherPlayerId == -1)
					return;
				int ghostPlayerIndex = otherPlayers.FindIndex(p => p.id == ghostPlayerId);
				int otherPlayerIndex = first11Players.FindIndex(p => p.id == otherPlayerId);
				Player tempRef = otherPlayers[ghostPlayerIndex];
				otherPlayers[ghostPlayerIndex] = first11Players[otherPlayerIndex];
				first11Players[otherPlayerIndex] = tempRef;
				otherPicthSlot.playerId = tempRef.id;
				playerList.updateItem(ghostPlayerIndex);
			}
			posCompabilityControl();
			if (onFormationChanged != null)
				onFormationChanged();
		}

		public List<int> getTakersByType(SquadTakerType type)
		{
			// Stays null for any type outside the three cases.
			List<int> list = null;
			switch (type)
			{
				case SquadTakerType.CORNER:
					list = _takersCorner;
					break;
				case SquadTakerType.FREEKICK:
					list = _takersFreekick;
					break;
				case SquadTakerType.PENALTY:
					list = _takersPenalty;
					break;
			}
			return list;
		}

		private bool substitutionControl(int firstPlayerId, int secondPlayerId)
		{
			// Outside a live match any move is allowed and nothing is queued.
			if (!isLiveMatch)
				return true;
			// A queued player moved again is taken out of the queue first, at most one id per
			// call. With 2 done and player 14 queued, swapping 14 for bench player 20 removes 14,
			// passes at 2 + 0, then queues 20.
			if (_waitingSubstitutions.IndexOf(firstPlayerId) > -1)
			{
				_waitingSubstitutions.RemoveAt(_waitingSubstitutions.IndexOf(firstPlayerId));
			}
			else if (_waitingSubstitutions.IndexOf(secondPlayerId) > -1)
			{
				_waitingSubstitutions.RemoveAt(_waitingSubstitutions.IndexOf(secondPlayerId));
			}

			// At most three substitutions, counting those done and those queued: 2 done plus 1
			// queued refuses the next.
			if (_substitutedPlayers.Count + _waitingSubstitutions.Count >= 3)
			{
				AlertPopupVC vc = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_NO_SUBSTUTION");
				GameManager.instance.popupManager.show(vc);
				return false;
			}
			// Runs before the swap, so whichever of the two is still on the pitch shows the other
			// is the incoming bench player, whose id is queued unless he is in the team's line-up,
			// as a starter swapped back for the substitute who replaced him is.
			if (getPitchSlotByPlayerId(firstPlayerId) != null && !team.formation.Exists(f => f.player_id == secondPlayerId))
			{
				_waitingSubstitutions.Add(secondPlayerId);
			}
			if (getPitchSlotByPlayerId(secondPlayerId) != null && !team.formation.Exists(f => f.player_id == firstPlayerId))
			{
				_waitingSubstitutions.Add(firstPlayerId);
			}
			return true;
		}
	}
}
