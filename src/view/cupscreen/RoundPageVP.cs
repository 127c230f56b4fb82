/*
 * Draws the knock-out bracket as one column per round key 0..Count-1, each CupRoundItem holding
 * two consecutive fixtures by order_no. updatePage stores the rounds, records whether group pages
 * precede this one and calls createRoundItems, which rebuilds headers and items, links each pair
 * of items to the item they feed in the next round and resets the winner panel. Every physics step
 * FixedUpdate lays the items out again from the horizontal scroll of CupScreenVP's page view, then
 * drawLines hides off-screen items and sizes connector lines. init must run first because it finds
 * cupScreen, which FixedUpdate reads.
 */
using UnityEngine;
using System.Collections.Generic;
using model.data.league;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

namespace view.cupscreen {
	/**
	 * @description for Classic Cup type design, shows knock-out stages.
	 */	

	public class RoundPageVP : MonoBehaviour, IViewPresenter {
		/// <summary>
		/// Flat list of all items in creation order, column by column; _allCupRoundItemsList holds
		/// the same items split per column.
		/// </summary>
		private List<CupRoundItem> _allCupRoundItems;
		private Dictionary<int, List<Fixture>> _rounds;

		public CupRoundItem roundItemSample;
		public GameObject colmItemSample;
		public ScrollRect roundView;
		public RectTransform roundViewRect;
		public Transform winnerPanel;

		/// <summary>
		/// Pixel size of one bracket cell, used both for placement and for column header and winner
		/// panel positions.
		/// </summary>
		[HideInInspector]
		public int itemHeight = 170;
		[HideInInspector]
		public int itemWidth = 640;

		public Sprite domesticCupSpr;
		public Sprite champCupSpr;

		public void init() {
			roundItemSample.gameObject.SetActive(false);
			colmItemSample.SetActive(false);
			roundViewRect = roundView.GetComponent<RectTransform>();
			cupScreen = FindObjectOfType<CupScreenVP>();
		}

		void OnDestroy () {
			Destroy(roundItemSample.gameObject);
			Destroy(colmItemSample);
		}

		bool _isTemplateAvailable;
		float _normalizedPos;
		float _prevContentHeight;
		CupScreenVP cupScreen;
		int startColmIndex = -1;

		void FixedUpdate () {
			if (_rounds == null || _rounds.Count == 0) {
				return;
			}

			// Column 0 never enters the per-column block below (prevColm starts at 0), so its
			// items always sit with no gap at y = -row * itemHeight.
			float starterColmPosX = -1;
			float lineGap = 0f;
			float lineOffsiteY = 0f;

			int prevColm = 0;
			CupRoundItem item;

			// Design
			startColmIndex = 0;
			for (int i = 0; i < _allCupRoundItems.Count; i++) {
				item = _allCupRoundItems[i];
				if (prevColm != item.colm) {
					prevColm = item.colm;

					if (_isTemplateAvailable) {
						starterColmPosX = cupScreen.pageView.content.transform.localPosition.x + item.colm * itemWidth + 1920f; // + 1920 for scroll template
					} else {
						starterColmPosX = cupScreen.pageView.content.transform.localPosition.x + item.colm * itemWidth;
					}

					// A column whose left edge is within one itemWidth of the view origin sets the
					// spacing; its gap scales with how far it is scrolled in. E.g. starterColmPosX
					// 320 gives f 0.5, lineGap 85 and offset 42.5, so rows sit 255 apart. A later
					// column that fits the test too overrides startColmIndex.
					if (starterColmPosX <= itemWidth) {
						startColmIndex = prevColm;

						float f = starterColmPosX / itemWidth;
						lineGap = f * itemHeight;

						if (lineGap <= 0) {
							lineGap = 0;
						} else {
							lineOffsiteY = lineGap / 2;

							// Keeps the vertical scroll position only while the content was taller
							// than the viewport; otherwise it snaps to the top (1).
							if (_prevContentHeight > roundViewRect.sizeDelta.y) {
								_normalizedPos = roundView.verticalNormalizedPosition;
							} else {
								_normalizedPos = 1;
							}

							// Height from the item count of the leading column (fixtures / 2): 8
							// fixtures give 4 * (170 + 85) + 42.5 = 1062.5.
							float totalHeight = Mathf.FloorToInt(_rounds[startColmIndex].Count / 2) * (itemHeight + lineGap) + lineOffsiteY;
							roundView.content.transform.GetComponent<RectTransform>().sizeDelta = 
								new Vector2(roundView.content.transform.GetComponent<RectTransform>().sizeDelta.x, totalHeight);
							roundView.verticalNormalizedPosition = _normalizedPos;
							_prevContentHeight = totalHeight;
						}
					} else {
						// Each column right of the leading one doubles the gap and adds one item
						// height, e.g. 85 becomes 340, keeping each item level between the two it
						// follows.
						lineGap = lineGap * 2 + itemHeight;
					}

					lineOffsiteY = lineGap / 2;
				}

				// Row y = -row * (itemHeight + lineGap) - lineOffsiteY, so every column is pushed
				// down by half its gap.
				item.transform.localPosition = new Vector3(item.colm * itemWidth, item.row * -(itemHeight + lineGap) - lineOffsiteY, 0);
			}

			drawLines();
		}

		public void updatePage(Dictionary<int, List<Fixture>> rounds, int groupsCount) {
			if (groupsCount > 0) {
				// True when group pages come before this one; FixedUpdate and findMe then shift by
				// a 1920 offset and three pages.
				_isTemplateAvailable = true;
			} else {
				_isTemplateAvailable = false;
			}

			_rounds = rounds;
			createRoundItems();
		}

		List<List<CupRoundItem>> _allCupRoundItemsList = new List<List<CupRoundItem>>();
		private void createRoundItems() {
			// The columns and items of an earlier call go, so a refresh draws the rounds once.
			foreach (Transform child in roundView.content) {
				// The two templates live under the same content and are kept.
				if (child != roundItemSample.transform && child.gameObject != colmItemSample) Destroy(child.gameObject);
			}
			_allCupRoundItemsList.Clear();
			if (_rounds.Count == 0) {
				return;
			}
			Fixture firstFixture = _rounds[0][0];
			Sprite cupTypeSpr;
			// The first fixture of round 0 picks the trophy: league_type "champions" gets
			// champCupSpr, any other type domesticCupSpr.
			switch (firstFixture.leagueObj.league_type) {
			case "champions":
				cupTypeSpr = champCupSpr;
				break;
			default:
				cupTypeSpr = domesticCupSpr;
				break;
			}

			winnerPanel.Find("logo").gameObject.SetActive(false);
			winnerPanel.Find("cupImg").GetComponent<Image>().sprite = cupTypeSpr;
			winnerPanel.Find("winnerNameTxt").GetComponent<Text>().text = "?";

			_allCupRoundItems = new List<CupRoundItem>();
			List<Fixture> orderByRound;
			int totalRoundCount;
			GameObject colm;
			Text cupText;
			for (int i = 0; i < _rounds.Count; i++) {
				orderByRound = _rounds[i].OrderBy(item => item.order_no).ToList();
				// Matches per round, e.g. 16 fixtures give 8 and the header "1/8"; the last three
				// columns get final, semi-final and quarter-final labels.
				totalRoundCount = Mathf.CeilToInt(orderByRound.Count / 2f);

				// Colm header
				colm = Instantiate(colmItemSample);
				colm.SetActive(true);
				colm.transform.SetParent(roundView.content.transform);
				colm.transform.localScale = Vector3.one;
				colm.transform.localPosition = new Vector2(i * itemWidth, 0);

				cupText = colm.transform.Find("Text").GetComponent<Text>();
				if (i == _rounds.Count - 1) {
					cupText.text = LocalizationManager.instance.translate("FINAL");
				} else if (i == _rounds.Count - 2) {
					cupText.text = LocalizationManager.instance.translate("SEMI_FINAL");
				} else if (i == _rounds.Count - 3) {
					cupText.text = LocalizationManager.instance.translate("QUARTER_FINAL");
				} else {
					cupText.text = "1/" + totalRoundCount;
				}

				// Add new round
				_allCupRoundItemsList.Add(new List<CupRoundItem>());
				int rowIndex = 0;
				// Set items
				for (int f = 0; f < orderByRound.Count; f++) {
					firstFixture = orderByRound[f];

					CupRoundItem round;
					// Even fixtures start a new item; the odd fixture after it becomes that item's
					// secondFixture, so an odd count leaves the last item with one fixture.
					if (f % 2 == 0) {
						round = Instantiate(roundItemSample);
						round.colm = i;
						round.row = rowIndex;
						_allCupRoundItems.Add(round);

						_allCupRoundItemsList[i].Add(round);

						if (i > 0) {
							// The item at row r feeds from items 2r and 2r+1 of the previous
							// column, so each round needs twice the items of the next.
							_allCupRoundItemsList[i - 1][rowIndex * 2].nextRound = round;
							_allCupRoundItemsList[i - 1][rowIndex * 2 + 1].nextRound = round;
						}

						round.firstFixture = firstFixture;
						round.transform.SetParent(roundView.content.transform);
						round.GetComponent<RectTransform>().localScale = Vector3.one;
						round.GetComponent<RectTransform>().localPosition = Vector3.zero;

						// If the home team appears in the next round it is recorded as winner,
						// otherwise the visitor is tried; in the last round isFinal is set
						// instead.
						if (!nextRoundControl(firstFixture.home, i + 1, round)) {
							nextRoundControl(firstFixture.visitor, i + 1, round);
						}

						rowIndex++;
					} else {
						round = _allCupRoundItems[_allCupRoundItems.Count - 1];
						round.secondFixture = firstFixture;
					}

					round.show();
				}
			}

			int totalLineWidth = _rounds.Count * itemWidth;
			// Width is one cell per round, e.g. 4 rounds give 2560; the height of 200 holds until
			// FixedUpdate resizes it.
			roundView.content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(totalLineWidth, 200);
			winnerPanel.transform.localPosition = new Vector2(_rounds.Count * itemWidth, 0);
		}

		private bool nextRoundControl(int teamId, int nextRound, CupRoundItem item) {
			if (nextRound == _rounds.Count) { // check is final
				item.isFinal = true;
				return true;
			} else {
				var fixture = _rounds[nextRound].Find(fixtr => fixtr.home == teamId || fixtr.visitor == teamId);
				if (fixture != null) {
					item.winnerTeamId = teamId;
					return true;
				} else {
					return false;
				}
			}
		}

		private void drawLines() {
			// Visible area x => [-2.6f, 1.6f] y => [-1.2f 1.2f]
			Vector3 distVector;
			for (int i = 0; i < _allCupRoundItems.Count; i++) {
				var curItem = _allCupRoundItems[i];

				// Show items on screen, hide the others
				if (curItem.transform.position.x < -2.6f || curItem.transform.position.x > 1.6f || curItem.transform.position.y > 1.2f || curItem.transform.position.y < -1.2f) {
					curItem.gameObject.SetActive(false);
				} else {
					curItem.gameObject.SetActive(true);
				}

				if (curItem.nextRound == null) {
					curItem.line1.gameObject.SetActive(false);
					curItem.line2.gameObject.SetActive(false);
					curItem.line3.gameObject.SetActive(false);
				} else {
					distVector = curItem.transform.localPosition - curItem.nextRound.transform.localPosition;
					// The offset runs from this item to the one it feeds: item at y -42.5 and next
					// at -170 give 127.5, so line3 goes to -211.5 and line2 is 127.5 tall and not
					// flipped.
					curItem.line3.rectTransform.localPosition = new Vector3(curItem.line3.transform.localPosition.x, distVector.y * -1 - 84, 0);
					curItem.line2.rectTransform.localScale = new Vector3(1, 1, 1);

					if (distVector.y < 0) {
						distVector.y *= -1;
						// A negative offset means the next item is higher; line2 is flipped
						// vertically and keeps a positive height.
						curItem.line2.rectTransform.localScale = new Vector3(1, -1, 1);
					}
						
					curItem.line2.rectTransform.sizeDelta = new Vector2(curItem.line2.rectTransform.sizeDelta.x, distVector.y);
				}
			}
		}

		public void findMe() {
			int colm = 0;
			int row = 0;

			int myTeamId = GameManager.instance.teamProxy.myCurrentTeam.id;
			int roundCount = 0;
			// Searches from the last round back, so the furthest round the team reached wins; only
			// firstFixture is checked, by team id. Setting i to -1 stops the outer loop after the
			// current column.
			for (int i = _allCupRoundItemsList.Count - 1; i >= 0; i--) {
				roundCount = _allCupRoundItemsList[i].Count;
				foreach (CupRoundItem item in _allCupRoundItemsList[i]) {
					if (item.firstFixture.home == myTeamId || item.firstFixture.visitor == myTeamId) {
						colm = item.colm;
						row = item.row;
						i = -1;
					}
				}
			}

			// Row 2 of 8 items gives 0.25, so the view tweens to 0.75 over half a second; if the
			// team is not found it goes to row 0 of column 0, the top.
			float rowFraction = (float) row / (float) roundCount;
			DOTween.To(delegate (float x) {
				roundView.verticalNormalizedPosition = x;
			}, roundView.verticalNormalizedPosition, 1f - rowFraction, 0.50f);
			
			int count = 0;
			if (_isTemplateAvailable) {
				count = 3;
			}

			// Pages include the three group pages when present; from column 3 on it moves colm - 2
			// further, e.g. column 4 with groups is page 5.
			if (colm < 3) {
				FindObjectOfType<CupScreenVP>().pageView.changeCurrentPage(count, false);
			} else {
				FindObjectOfType<CupScreenVP>().pageView.changeCurrentPage(count + colm - 2, false);
			}
		}
	}
}
