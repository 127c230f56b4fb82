/*
 * Lists the clubs open for a friendly match and marks, for each, any pending friendly fixture with
 * the player's own team. updatePage stores the clubs and has the ItemList rebuild, which calls
 * back into getListItemCount and getListItem once per row; Start must run first, since it caches
 * the player's team.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using model.data;
using view.common;
using model.data.league;
using model.data.team;
using System.Linq;
using controller.popup;


namespace view.popup.friendlymatch
{
    public class FriendlyMatchListPageVP : MonoBehaviour, IItemListHandler
    {
        public ItemList list;
        public FriendlyMatchListItem listItemSample;
        
        List<Club> _friendlyClubs;
        Team myTeam;
        void Start(){
            myTeam = GameManager.instance.teamProxy.myStandardTeam;
            

            // The sample only serves as a template for clones, so it is hidden itself; each row is
            // 192 units high.
            listItemSample.gameObject.SetActive (false);
            list.fixedItemSize = new Vector2 (0, 192);
            list.listDelegate = this;

            
        }
            
        void OnDestroy(){
            Destroy(listItemSample.gameObject);
        }


        public void updatePage(List<model.data.Club> friendlyClubs){
            _friendlyClubs = friendlyClubs;
            list.showItems (0.05f, -1);
        
        }
            

        #region IItemListHandler implementation

        public int getListItemCount (int listId)
        {
            return _friendlyClubs.Count;
        }

        public UnityEngine.GameObject getListItem (int listId, int index)
        {
            FriendlyMatchListItem listItem = Instantiate (listItemSample.gameObject).GetComponent<FriendlyMatchListItem>();
            listItem.gameObject.SetActive (true);

            // The lambda reads listItem.clubData when clicked, so it sees what show below has left
            // there, and it looks up the popup in the scene at that moment.
            listItem.scheduleBtn.onClick.AddListener (() => {
                GameObject.FindObjectOfType<FriendlyMatchPopupVP>().showDetailPage(listItem.clubData);
            });

            Team team = GameManager.instance.teamProxy.getTeamByClubId(_friendlyClubs[index].id, "standard");

           
            List<Fixture> teamFixtures = GameManager.instance.fixtureProxy.getFixturesByTeamId(team.id).Values.ToList();
            // Reset so a club with no pending friendly against the player's team gets a null
            // fixture; the first match in the fixture collection's order wins.
            listItem.fixture = null;

            for(int i = 0 ; i < teamFixtures.Count ; i++){
                if(teamFixtures[i].status == 0 && teamFixtures[i].league == -1){ //Fixture that is not finished and played for friendly match
                    if(teamFixtures[i].home == myTeam.id || teamFixtures[i].visitor == myTeam.id){
                        listItem.fixture = teamFixtures[i];
                        break;

                    }
                }
            }


            listItem.show(_friendlyClubs[index]);
            return listItem.gameObject;
        }

        #endregion

    }



}
