/*
 * Lists the inbox messages and turns a message's action into navigation. init shows the popup with
 * every message held by the inbox proxy, in the dictionary's value order. The static invokeAction
 * needs no popup instance. It looks a message up by id and, depending on its action type, opens a
 * player or team detail popup or switches the main view.
 */
namespace controller.popup
{
	using UnityEngine;
	using UnityEngine.Events;
	
	using System.Linq;

	using model.data.inbox;

	using view.popup.inbox;
	
	public class InboxPopupVC : BasePopupVC<InboxPopupVP>, IPopupViewController
	{
		public InboxPopupVC() {
		}

		public void init()
		{	
			createView("InboxPopup");
			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.updatePage (GameManager.instance.inboxProxy.dataDic.Values.ToList());
		}

		public void destroy()	{
		}

		public PopupTypes getType()
		{
			return PopupTypes.INBOX;
		}

		public GameObject getView()
		{
			return this.view.gameObject;
		}

		public static void invokeAction(int messageId) {
			MessageData message = GameManager.instance.inboxProxy.getDataById (messageId);

			switch (message.action_type) {
			case ActionType.PLAYER_DETAIL:
				PlayerDetailPopupVC playerPopup = new PlayerDetailPopupVC ();
				// The id arrives as a string in the message params and is parsed here; the two
				// detail cases read different keys, player_id and team_id.
				playerPopup.playerId = int.Parse(message.param["player_id"]);
				GameManager.instance.popupManager.show(playerPopup,false);
				break;
			case ActionType.CLUB_DETAIL:
				TeamDetailPopupVC teamPopup = new TeamDetailPopupVC ();
				teamPopup.teamId = int.Parse(message.param["team_id"]);
				GameManager.instance.popupManager.show(teamPopup,false);
				break;
			case ActionType.LEAGUE:
				GameManager.instance.viewManager.changeView (ViewType.Fixture);
				break;
			case ActionType.CHAMPIONS_LEAGUE:
				// Both cup-like actions open the Cup view and tell it apart by the string
				// argument, "champions" or "cup".
				GameManager.instance.viewManager.changeView (ViewType.Cup, false, "champions");
				break;
			case ActionType.CUP:
				GameManager.instance.viewManager.changeView (ViewType.Cup, false, "cup");
				break;
			case ActionType.STANDING:
				GameManager.instance.viewManager.changeView (ViewType.Standing);
				break;
			case ActionType.FRIENDLY_MATCH:
				GameManager.instance.viewManager.changeView (ViewType.Match);
				break;
			// Any other action type does nothing.
			default:
				break;
			}
		}
		
		int IPopupViewController.getId ()
		{
			return this.getId ();
		}
		
		void IPopupViewController.setId (int id)
		{
			this.setId (id);
		}
		
		string IPopupViewController.getCustomId ()
		{
			return this.getCustomId ();
		}
		
		void IPopupViewController.setCustomId (string customId)
		{
			this.setCustomId (customId);
		}
	}
}
