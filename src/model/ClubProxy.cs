using System.Collections.Generic;
using System.Linq;

using controller.popup;
using model.data;
using model.data.ground;
using SimpleJSON;

namespace model
{
    /// <summary>
    /// Store of clubs, keyed by id; the player's own club is the one whose user field matches the
    /// logged-in user.
    /// </summary>
    public class ClubProxy: BaseProxy<Club>
    {
        public ClubProxy() {}

        public Club myClub { get { return getClubByUserId(GameManager.instance.userProxy.myUser.id); } }

        public override string name { get { return "clubs"; } }

        public void init()
        {
        }

        /// <summary>
        /// Checks resources first, then team level, then stadium level, and shows at most one popup
        /// per call; returns false as soon as one group fails.
        /// </summary>
        public static bool requirementControl(Requirement requ)
        {
            // Collects one translated line per missing resource, so a single popup lists every
            // shortfall at once.
            string notyButNotReadyInfo = string.Empty;

            Club myClub = GameManager.instance.clubProxy.myClub;
            if (requ.token > myClub.token) { notyButNotReadyInfo += ExtensionMethods.Translate("NOT_ENOUGH_TOKEN") + "\n"; }
            if (requ.money > myClub.money) { notyButNotReadyInfo += ExtensionMethods.Translate("NOT_ENOUGH_MONEY") + "\n"; }
            if (requ.condition > myClub.condition) { notyButNotReadyInfo += ExtensionMethods.Translate("NOT_ENOUGH_CONDITION") + "\n"; }
            if (requ.health > myClub.health) { notyButNotReadyInfo += ExtensionMethods.Translate("NOT_ENOUGH_HEALTH") + "\n"; }
            if (requ.morale > myClub.morale) { notyButNotReadyInfo += ExtensionMethods.Translate("NOT_ENOUGH_MORALE") + "\n"; }

            if (notyButNotReadyInfo.Length > 0)
            {
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.Resource;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                // The text is set after show, so the popup's view is only read once show has run.
                popupNotEnough.view.descTxt.text = notyButNotReadyInfo;
                return false;
            }

            // Blocks when the requirement's level is below the current team's level; a higher
            // required level never fails here.
            if (requ.level < GameManager.instance.teamProxy.myCurrentTeam.level)
            {
                notyButNotReadyInfo = ExtensionMethods.Translate("NOT_ENOUGH_LEVEL") + "\n";
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.ClubLevel;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                popupNotEnough.view.descTxt.text = notyButNotReadyInfo;
                return false;
            }

            // Throws if the club has no "stadium" entry in groundObjs.
            if (requ.stadium > myClub.groundObjs["stadium"].level)
            {
                notyButNotReadyInfo = ExtensionMethods.Translate("NOT_ENOUGH_STAD_LEVEL") + "\n";
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.Facility;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                popupNotEnough.view.descTxt.text = notyButNotReadyInfo;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keyed by building type, so two ground entries of the same type leave only the last one
        /// read; throws if the club id is unknown.
        /// </summary>
        public Dictionary<string, BaseBuilding> getGroundBuildingsByClubId(int id)
        {
            Club club = dataDic[id];
            Dictionary<string, BaseBuilding> result = new Dictionary<string, BaseBuilding>();
            BaseBuilding tempData;
            foreach (KeyValuePair<int, Order> pair in club.ground)
            {
                tempData = GameManager.instance.groundProxy.getDataById(pair.Key);
                result[tempData.type] = tempData;
            }
            return result;
        }

        /// <summary>
        /// Keyed by staff type; a later staff entry of a repeated type replaces the earlier one.
        /// </summary>
        public Dictionary<string, data.Staff> getStaffByClubId(int id)
        {
            Club club = dataDic[id];

            Dictionary<string, data.Staff> result = new Dictionary<string, data.Staff>();
            data.Staff tempStaff;
            foreach (KeyValuePair<int, Order> pair in club.staff)
            {
                tempStaff = GameManager.instance.staffProxy.getDataById(pair.Key);
                result[tempStaff.type] = tempStaff;
            }
            return result;
        }

        /// <summary>
        /// Keeps the order of the user's friend list; duplicate ids add the same club twice.
        /// </summary>
        public List<data.Club> getFriendClubs()
        {
            List<int> friend_list = GameManager.instance.userProxy.myUser.friend_club_list;
            List<data.Club> tempFriendClubs = new List<data.Club>();
            for (int i = 0; i < friend_list.Count; i++)
            {
                Club friend = getDataById(friend_list[i]);
                tempFriendClubs.Add(friend);
            }
            return tempFriendClubs;
        }

        public Club getClubByUserId(int userId)
        {
            // Returns null when no club belongs to the user, which makes myClub null too.
            return dataDic.Values.ToList().Find(item => item.user == userId);
        }
    }
}
