/*
 * Renders one league table row: team name, position, match stats, logo and recent results. Top
 * places get a trophy in place of the number, and the player's own team gets a distinct
 * background. The owner sets standing and standingNo and calls show; the detail button opens the
 * team popup for the row's team.
 */
using view.common;
using UnityEngine;
using UnityEngine.UI;
using controller.popup;
using model.data.league;

namespace view.standingscreen
{
	public class StandingListItem : MonoBehaviour
	{
		public MatchHistoryIndicator matchHistory;

		public Sprite champCupSpr;
		public Sprite cupSpr;
		public Image cupImg;
		public ClubLogo logo;

		public Text nameTxt;
		public Text noTxt;
		public Text mpTxt;
		public Text ptTxt;
		public Text wTxt;
		public Text dTxt;
		public Text lTxt;
		public Text gfTxt;
		public Text gaTxt;
		public Text difTxt;

		public Transform myTeamBack;
		public Transform listItemBack;
		public Button detailBtn;
		
		[HideInInspector]
		public int teamId;
		[HideInInspector]
		public int standingNo;
		[HideInInspector]
		public Standing standing;

		// Mono Funcs

		void Start()
		{		
			// Clearing first keeps a single listener. The lambda reads teamId at click time, so it
			// follows whichever row show last filled.
			detailBtn.onClick.RemoveAllListeners();
			detailBtn.onClick.AddListener(() =>
			{
				TeamDetailPopupVC popupVC = new TeamDetailPopupVC();
				popupVC.teamId = teamId;
				GameManager.instance.popupManager.show(popupVC);
			});
		}

		public void show()
		{
			teamId = standing.team;

			nameTxt.text = standing.teamObj.clubObj.name;
			noTxt.text = standingNo.ToString();
			mpTxt.text = standing.played.ToString();
			ptTxt.text = standing.points.ToString();
			wTxt.text = standing.win.ToString();
			dTxt.text = standing.draw.ToString();
			lTxt.text = standing.loss.ToString();
			gfTxt.text = standing.goalsfor.ToString();
			gaTxt.text = standing.goalsagainst.ToString();
			difTxt.text = standing.goaldifference.ToString();

			logo.show(standing.teamObj.clubObj.kit);
			matchHistory.show(standing.teamObj.match_history);

			// Both elements are re-enabled first so a reused row does not keep the previous row's
			// hidden state.
			cupImg.gameObject.SetActive(true);
			noTxt.gameObject.SetActive(true);

			// Places 1 and 2 use champCupSpr, places 3 and 4 use cupSpr, and the rest show only
			// the number; standingNo 3, for example, shows cupSpr. If the matching sprite is
			// unassigned, the trophy hides and the number stays.
			if(standingNo <= 2 )
			{
				if(champCupSpr != null)
				{
					noTxt.gameObject.SetActive(false);			
					cupImg.sprite = champCupSpr;
				}
				else 
				{
					cupImg.gameObject.SetActive(false);					
				}
			}
			else if(standingNo <= 4 )
			{
				if(cupSpr != null)
				{
					noTxt.gameObject.SetActive(false);			
					cupImg.sprite = cupSpr;
				}
				else 
				{
					cupImg.gameObject.SetActive(false);					
				}
			}
			else
			{
				cupImg.gameObject.SetActive(false);			
			}

			if(teamId == GameManager.instance.teamProxy.myCurrentTeam.id)
			{
				listItemBack.gameObject.SetActive(false);
				myTeamBack.gameObject.SetActive(true);
			}
			else
			{
				myTeamBack.gameObject.SetActive(false);
				listItemBack.gameObject.SetActive(true);
			}
		}
		
		void OnDestroy()
		{
			detailBtn.onClick.RemoveAllListeners();
		}
	}
}
