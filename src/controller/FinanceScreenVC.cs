/*
 * Shows the club's finance overview and its TV and jersey sponsor offers on the Main scene. init
 * loads the scene and turns on the header's scroll arrows, whose callback flips the page view;
 * onSceneReady builds the FinanceScreen view and listens for sign_for_sponsorship, redrawing all
 * three pages from the proxies on each reply. destroy removes that listener. The tutorial steps
 * switch pages and point at the first sponsor of each list.
 */
using SimpleJSON;
using UnityEngine;
using view.financescreen;
using model.data.finance;
using System.Collections.Generic;

namespace controller {
	public class FinanceScreenVC : BaseViewController<FinanceScreenVP>, IViewController {
		public FinanceScreenVC () {
		}

		public void init () {
			loadScene (Scenes.Main);
			// The callback reads view when an arrow is used, so it works even though view is only
			// set later by createView.
			GameManager.instance.viewManager.header.view.scrollArrowsEnable (0, 3, (at) => {
				view.pageView.changeCurrentPage (at);
			});
		}

		public override void onSceneReady () {
			createView ("FinanceScreen");
			view.init ();
			Messenger.AddListener<JSONClass> ("sign_for_sponsorship", onServerResponse);
			updateView ();
		}

		public void destroy () {
			Messenger.RemoveListener<JSONClass> ("sign_for_sponsorship", onServerResponse);
		}

		private void onServerResponse (JSONClass json) {
			updateView ();
		}

		public void updateView () {

			List<Sponsorship> tvSponsorshipList = GameManager.instance.sponsorProxy.getSponsorshipsByType(SponsorType.TV);
			List<Sponsorship> jerseySponsorshipList = GameManager.instance.sponsorProxy.getSponsorshipsByType(SponsorType.Jersey);

			view.tvSponsorPage.updatePage (tvSponsorshipList);
			view.jerseySponsorPage.updatePage (jerseySponsorshipList);
			view.overviewPage.updatePage (GameManager.instance.clubProxy.myClub.finance);
		}

		public static string tutorStepInfo () {
			return "TUTOR_POP_FINANCE".Translate();
		}

		/// <summary>
		/// Each sign-button sub-step switches the page first, so the first list item is read from
		/// the page being shown; it passes no action and TutorHint.none, so the button is only
		/// pointed at.
		/// </summary>
		public static void tutorAddSteps (Tutor tutor) {
			GameManager gm = GameManager.instance;
			ViewManager vm = gm.viewManager;
			var step0 = tutor.makeHeaderMenuButtonStep (
				ViewType.Finance,
				vm.header.view.financeBtn,
				"TUTOR_SS01_FINANCE".Translate(),
				tutorStepInfo()
			);
			step0.addSubStepPopupOnly(tutor, "TUTOR_SS02_FINANCE".Translate());
			step0.addSubStep(() => {
				FinanceScreenVC vc = vm.getCurrentView () as FinanceScreenVC;
				vc.view.pageView.changeCurrentPage (1, true);
				FinancePageSponsorListItem sponsorItem = vc.view.tvSponsorPage.list.getItemByIndex (0).GetComponent<FinancePageSponsorListItem>();
				tutor.setupPopup (
					"TUTOR_SS03_FINANCE".Translate(),
					meow.toViewport (sponsorItem.signBtn.GetComponent<RectTransform> ()),
					null,
					TutorHint.none
				);
			});
			step0.addSubStepPopupOnly(tutor, "TUTOR_SS04_FINANCE".Translate());
			step0.addSubStep(() => {
				FinanceScreenVC vc = vm.getCurrentView () as FinanceScreenVC;
				vc.view.pageView.changeCurrentPage (2, true);
				FinancePageSponsorListItem sponsorItem = vc.view.jerseySponsorPage.list.getItemByIndex (0).GetComponent<FinancePageSponsorListItem>();
				tutor.setupPopup (
					"TUTOR_SS05_FINANCE".Translate(),
					meow.toViewport (sponsorItem.signBtn.GetComponent<UnityEngine.RectTransform> ()),
					null,
					TutorHint.none
				);
			});
		}

		UnityEngine.GameObject IViewController.getView () {
			return getView ();
		}
	}
}
