/*
 * Shows the offers made for a player: market value, highest offer, and a list with one row per
 * offer. init wires the list to this handler, and updatePage stores the player, fills the texts
 * and rebuilds the rows. Each row's accept and delete buttons report the offer id through
 * onOfferAccept and onOfferDelete, which the owner must assign before a row is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;
using model.data;
using view.common;

namespace view.popup.playerdetail
{
	public class PlayerDetailSeeOffersPageVP : MonoBehaviour, IViewPresenter, IItemListHandler
	{
		public delegate void OfferAcceptDelegate(int offerId);
		public OfferAcceptDelegate onOfferAccept;
		public delegate void OfferDeleteDelegate(int offerId);
		public OfferAcceptDelegate onOfferDelete;

		public PlayerDetailOfferItem offerItemSample;
		public Text marketValueTxt, bestOfferTxt;
		public ItemList offerList;
		public Transform noOfferPanel;

		Player _player;

		public void init()
		{
			offerItemSample.gameObject.SetActive (false);

			offerList.listDelegate = this;
			// Each row is 150 units tall.
			offerList.fixedItemSize = new Vector2 (0f, 150f);
		}

		void OnDestroy(){
			onOfferAccept = null; onOfferDelete = null;
			GameObject.Destroy (offerItemSample.gameObject);
		}

		public void updatePage(Player player)
		{
			this._player = player;

			marketValueTxt.text = _player.value.ToString().ToFormatedDigit();

			if (_player.offers.Count > 0) {
				// Highest money among the offers, starting from 0; offers of 500, 1200 and 800
				// show 1200.
				int bestOffer = 0;
				for (int i = 0; i < _player.offers.Count; i++) {
					if (_player.offers [i].money > bestOffer) {
						bestOffer = _player.offers [i].money;
					}
				}

				bestOfferTxt.text = bestOffer.ToString().ToFormatedDigit();

				noOfferPanel.gameObject.SetActive (false);

			} else {
				// With no offers, the no-offer panel is shown and bestOfferTxt is not rewritten.
				noOfferPanel.gameObject.SetActive (true);
			}

			offerList.showItems (0f,-1f);
		}

		#region ItemListHandler
		public int getListItemCount(int listId)
		{
			return _player.offers.Count;
		}

		public GameObject getListItem(int listId, int index)
		{
			PlayerDetailOfferItem item = GameObject.Instantiate (offerItemSample);
			item.gameObject.SetActive (true);

			item.offer = _player.offers[index];
			item.show ();
			// The lambdas read item.offer at click time, so they report the id of the offer
			// assigned to this row.
			item.acceptBtn.onClick.AddListener (() => onOfferAccept (item.offer.id));
			item.deleteBtn.onClick.AddListener (() => onOfferDelete (item.offer.id));

			return item.gameObject;
		}

		#endregion
	}
}
