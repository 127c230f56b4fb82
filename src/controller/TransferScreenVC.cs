/*
 * Controls the transfer screen: once the main scene is ready it builds the TransferScreen view,
 * asks the server for the transfer lists one frame later, and redraws whenever a list or follow
 * response arrives. updateView turns the player ids stored in the transfer proxy into Player
 * records and hands the auction, scout and following lists to the view. Header scroll arrows are
 * wired in init to flip the view's pages. A static helper adds tutorial steps that walk through
 * the first auction entry and its bid button, but only when the auction list has entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using controller.popup;
using model.data;
using model.data.team;
using UnityEngine;
using view.transferscreen;

namespace controller
{
    public class TransferScreenVC : BaseViewController<TransferScreenVP>, IViewController
    {
        bool gotResponse = false;
        TutorFn tutorFn = null;

        #region IViewController implementation

        public void init()
        {
            loadScene(Scenes.Main);
            // The header calls back with the chosen page index, and the page view is moved
            // straight to it.
            GameManager.instance.viewManager.header.view.scrollArrowsEnable(0, 3, delegate(int at)
            {
                view.pageView.changeCurrentPage(at);
            });
        }

        public override void onSceneReady()
        {
            createView("TransferScreen");

            view.init();

            Messenger.AddListener<SimpleJSON.JSONClass>("get_transfer_lists", onServerResponse);
            Messenger.AddListener<SimpleJSON.JSONClass>("follow_player", onServerResponse);

            // Started on the view so that destroy's StopAllCoroutines can cancel the request if
            // the screen closes within that first frame.
            view.StartCoroutine(requestForTransferList());
        }

        IEnumerator requestForTransferList()
        {
            yield return null;
            GameManager.instance.serverConnector.getTransferListsReq();
        }

        public void destroy()
        {
            // Stops a pending transfer-list request that has not yet been sent.
            view.StopAllCoroutines();
            Messenger.RemoveListener<SimpleJSON.JSONClass>("get_transfer_lists", onServerResponse);
            Messenger.RemoveListener<SimpleJSON.JSONClass>("follow_player", onServerResponse);
        }

        /// <summary>
        /// Both message types redraw from the proxy's current state; the JSON payload is not read.
        /// </summary>
        private void onServerResponse(SimpleJSON.JSONClass json)
        {
            updateView();
        }

        #endregion

        /// <summary>
        /// Each id list is resolved one id at a time through playerProxy.getDataById, keeping the
        /// stored order, so auction entry 0 in the view matches auction_players[0].
        /// </summary>
        public void updateView()
        {
            List<Player> auctionPlayers = new List<Player>();
            List<Player> followingPlayers = new List<Player>();
            List<Player> scoutPlayers = new List<Player>();

            for (int i = 0; i < GameManager.instance.transferProxy.transfer.auction_players.Count; i++)
            {
                auctionPlayers.Add(GameManager.instance.playerProxy.getDataById(GameManager.instance.transferProxy.transfer.auction_players[i]));
            }
            
            for (int i = 0; i < GameManager.instance.transferProxy.transfer.following_players.Count; i++)
            {
                followingPlayers.Add(GameManager.instance.playerProxy.getDataById(GameManager.instance.transferProxy.transfer.following_players[i]));
            }
            
            for (int i = 0; i < GameManager.instance.transferProxy.transfer.scout_players.Count; i++)
            {
                scoutPlayers.Add(GameManager.instance.playerProxy.getDataById(GameManager.instance.transferProxy.transfer.scout_players[i]));
            }
            
            // The view takes the scout list before the following list, the reverse of the order
            // they are built in above.
            view.updatePage(auctionPlayers, scoutPlayers, followingPlayers);
            gotResponse = true;
            if (tutorFn != null)
            {
                tutorFn();
            }
        }

        #region static
        public static string tutorStepInfo()
        {
            return "TUTOR_POP_TRANSFER".Translate();
        }

        public static void tutorAddSteps(Tutor tutor)
        {
            var gm = GameManager.instance;
            // Every sub step below reads auction item 0, so the steps are added only when there is
            // at least one auction player; with an empty list the tutor gets no transfer steps at
            // all.
            if (0 < gm.transferProxy.transfer.auction_players.Count)
            {
                var vm = gm.viewManager;
                var pm = gm.popupManager;
                var step01 = tutor.makeHeaderMenuButtonStep(ViewType.Transfer, vm.header.view.transferBtn,
                    "TUTOR_SS01_TRANSFER".Translate(), tutorStepInfo());
                step01.addSubStep(() =>
                {
                    var vc = vm.getCurrentView() as TransferScreenVC;
                    var item = vc.view.auctionList.getItemByIndex(0);
                    var player = vc.view.getAuctionPlayers()[0];
                    tutor.setupPopup("TUTOR_SS02_TRANSFER".Translate(player.name),
                        item.GetComponent<RectTransform>().toViewport(), hint: TutorHint.none);
                });
                step01.addSubStep(() =>
                {
                    // Declared before the call so the callback passed to popDetails can refer to
                    // the popup returned by that same call.
                    PlayerDetailPopupVC pop = null;
                    var vc = vm.getCurrentView() as TransferScreenVC;
                    var item = vc.view.auctionList.getItemByIndex(0);
                    var id = item.GetComponent<TranferListItem>().playerData.id;
                    pop = vc.view.popDetails(id, () =>
                    {
                        var bidBtn = pop.view.auctionPage.bidBtn;
                        // Pressing the tutorial highlight clicks the real bid button.
                        tutor.setupPopup("TUTOR_SS03_TRANSFER".Translate(), 
                            bidBtn.GetComponent<RectTransform>().toViewport(),
                            push: () =>
                        {
                            bidBtn.onClick.Invoke();
                        }, hint: TutorHint.none);
                        // Registers a one-time action on the bid button that removes the detail
                        // popup by its id.
                        Tutor.injectOnce(bidBtn, delegate
                        {
                            pm.removePopupById(pop.getId());
                        });
                    });
                });
                // Two text-only steps finish the walkthrough after the bid.
                step01.addSubStepPopupOnly(tutor, "TUTOR_SS04_TRANSFER".Translate());
                step01.addSubStepPopupOnly(tutor, "TUTOR_SS05_TRANSFER".Translate());
            }
        }
        #endregion
        private delegate void TutorFn();
    }
}
