/*
 * Shows sponsorship offers in a four-column grid built from a hidden template item and lets the
 * player sign one of them. init must run first: it sizes the list and registers this page as the
 * list's delegate. The list then pulls the item count and each card through the IItemListHandler
 * methods after updatePage stores the offers. Signing checks the club's signed sponsorships and
 * shows an alert instead of calling the server when one of the same type is already held.
 */
using System.Collections.Generic;
using UnityEngine;
using view.common;
using controller.popup;
using model.data.finance;

namespace view.financescreen
{
    public class FinanceSponsorPageVP : MonoBehaviour, IItemListHandler
    {
        public ItemList list;
        public FinancePageSponsorListItem sampleListItem;

        private List<Sponsorship> _sponsors;

        public void init()
        {
            // Every card uses a fixed 460 by 800 cell, laid out four to a row.
            list.fixedItemSize = new Vector2(460f,800f);
            list.listDelegate = this;
            list.colmCount = 4;
            sampleListItem.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GameObject.Destroy(sampleListItem.gameObject);
        }

        public void updatePage(List<Sponsorship> sponsors)
        {
            _sponsors = sponsors;
            list.showItems();
        }

        #region IItemListHandler implementations

        public int getListItemCount (int listId)
        {
            // _sponsors starts null, so the list must not ask for items before updatePage has run.
            return _sponsors.Count;
        }

        public GameObject getListItem (int listId, int index)
        {
            // Each call clones the inactive template and activates only the clone, so the template
            // itself never shows in the grid.
            FinancePageSponsorListItem item = Instantiate(sampleListItem);
            item.gameObject.SetActive(true);
            item.sponsorship = _sponsors[index];
            item.signBtn.onClick.AddListener(()=>{
                // The lambda reads item.sponsorship when the button is clicked, so it signs
                // whatever the card holds at that moment.
                onSignContract(item.sponsorship);
            });
            item.show();
            return item.gameObject;
        }
        #endregion

        private void onSignContract(Sponsorship sponsorship)
        {
            // A club may hold only one sponsorship per type: each signed id is resolved through
            // sponsorProxy and its type is compared with the offer's type.
            List<int> signedSponsors = GameManager.instance.clubProxy.myClub.signed_sponsorships;
            for(var i=0; i<signedSponsors.Count; i++)
            {
                if(GameManager.instance.sponsorProxy.getDataById(signedSponsors[i]).type == sponsorship.type)
                {
                    AlertPopupVC popup = new AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "ALERT_CANT_SIGN", "ALERT_ALREADY_SIGNED", false);
                    GameManager.instance.popupManager.show(popup);
                    return;
                }
            }
            // No signed sponsorship shares the offer's type, so the request goes to the server;
            // nothing here refreshes the list.
            GameManager.instance.serverConnector.signForSponsorship(sponsorship.id);
        }
    }

}
