/*
 * Keeps the club records and answers lookups about them, including the current user's club. It
 * also gathers the buildings and staff a club owns, and the clubs in the user's friend list. Those
 * lookups read other proxies through GameManager.instance. requirementControl checks a Requirement
 * in stages: pooled resources, then team level, then stadium level. At the first failing stage it
 * opens a not-enough-resources popup and returns false.
 */
using System.Collections.Generic;
using System.Linq;

using controller.popup;
using model.data;
using model.data.ground;
using SimpleJSON;

namespace model
{
    public class ClubProxy: BaseProxy<Club>
    {
        public ClubProxy() {}

        /// <summary>
        /// Each read runs a linear search over all clubs for the logged-in user's id, so callers
        /// that need it several times should keep it in a local, as requirementControl does.
        /// </summary>
        public Club myClub { get { return getClubByUserId(GameManager.instance.userProxy.myUser.id); } }

        public override string name { get { return "clubs"; } }

        public void init()
        {
        }

        public static bool requirementControl(Requirement requ)
        {
            // Every resource shortfall is appended here as its own translated line, so one popup
            // can list them all; for example, too few tokens and too little money give two lines,
            // each ending in "\n".
            string missingInfo = string.Empty;

            Club myClub = GameManager.instance.clubProxy.myClub;
            if (requ.token > myClub.token) { missingInfo += ExtensionMethods.Translate("NOT_ENOUGH_TOKEN") + "\n"; }
            if (requ.money > myClub.money) { missingInfo += ExtensionMethods.Translate("NOT_ENOUGH_MONEY") + "\n"; }
            if (requ.condition > myClub.condition) { missingInfo += ExtensionMethods.Translate("NOT_ENOUGH_CONDITION") + "\n"; }
            if (requ.health > myClub.health) { missingInfo += ExtensionMethods.Translate("NOT_ENOUGH_HEALTH") + "\n"; }
            if (requ.morale > myClub.morale) { missingInfo += ExtensionMethods.Translate("NOT_ENOUGH_MORALE") + "\n"; }

            // Only this first stage collects several messages; the level and stadium stages below
            // each replace the text with a single line, and the method returns at the first stage
            // that fails.
            if (missingInfo.Length > 0)
            {
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.Resource;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                popupNotEnough.view.descTxt.text = missingInfo;
                return false;
            }

            // This stage compares requ.level with the current team's level, not with a club field;
            // it runs only when every resource above was sufficient.
            if (requ.level < GameManager.instance.teamProxy.myCurrentTeam.level)
            {
                missingInfo = ExtensionMethods.Translate("NOT_ENOUGH_LEVEL") + "\n";
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.ClubLevel;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                popupNotEnough.view.descTxt.text = missingInfo;
                return false;
            }

            // Reads the stadium entry from the club's groundObjs by the literal key "stadium".
            if (requ.stadium > myClub.groundObjs["stadium"].level)
            {
                missingInfo = ExtensionMethods.Translate("NOT_ENOUGH_STAD_LEVEL") + "\n";
                NotEnoughResourcesPopupVC popupNotEnough = new NotEnoughResourcesPopupVC();
                popupNotEnough.type = NotEnoughResourceType.Facility;
                GameManager.instance.popupManager.show(popupNotEnough, true);
                popupNotEnough.view.descTxt.text = missingInfo;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the keys of club.ground (building ids) are used; each id is resolved through
        /// groundProxy and the Order values are ignored. The result is keyed by building type, so
        /// if two owned buildings share a type, the one seen later overwrites the earlier.
        /// </summary>
        public Dictionary<string, BaseBuilding> getGroundBuildingsByClubId(int id)
        {
            Club club = dataDic[id];
            Dictionary<string, BaseBuilding> result = new Dictionary<string, BaseBuilding>();
            BaseBuilding building;
            foreach (KeyValuePair<int, Order> pair in club.ground)
            {
                building = GameManager.instance.groundProxy.getDataById(pair.Key);
                result[building.type] = building;
            }
            return result;
        }

        /// <summary>
        /// Works like getGroundBuildingsByClubId: the staff ids come from club.staff and are
        /// resolved through staffProxy, and the entries are keyed by staff type, so a later entry
        /// of the same type replaces an earlier one.
        /// </summary>
        public Dictionary<string, data.Staff> getStaffByClubId(int id)
        {
            Club club = dataDic[id];

            Dictionary<string, data.Staff> result = new Dictionary<string, data.Staff>();
            data.Staff staff;
            foreach (KeyValuePair<int, Order> pair in club.staff)
            {
                staff = GameManager.instance.staffProxy.getDataById(pair.Key);
                result[staff.type] = staff;
            }
            return result;
        }

        /// <summary>
        /// The result keeps the order of the user's friend_club_list, and each entry is exactly
        /// what getDataById returns for that id.
        /// </summary>
        public List<data.Club> getFriendClubs()
        {
            List<int> friendClubIds = GameManager.instance.userProxy.myUser.friend_club_list;
            List<data.Club> friendClubs = new List<data.Club>();
            for (int i = 0; i < friendClubIds.Count; i++)
            {
                Club friend = getDataById(friendClubIds[i]);
                friendClubs.Add(friend);
            }
            return friendClubs;
        }

        public Club getClubByUserId(int userId)
        {
            // List.Find returns the first club whose user field matches, or the default value when
            // none matches.
            return dataDic.Values.ToList().Find(item => item.user == userId);
        }
    }
}
