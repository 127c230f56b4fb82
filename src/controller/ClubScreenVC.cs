/*
 * Shows the player's club on the Main scene and keeps it current. init starts the scene load,
 * after which onSceneReady builds the ClubScreen view, wires its two edit buttons to open the
 * club-info and logo-edit popups, and subscribes to the change_club_info and save_club_kit
 * messages, each of which redraws the page from clubProxy.myClub. destroy must drop those same two
 * subscriptions. The static tutor methods build a tutorial that walks through both popups, each
 * step opening the popup that the next step reads.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;
using view.clubscreen;
using controller.popup;
using view.popup;
using UnityEngine;

namespace controller {
	public class ClubScreenVC : BaseViewController<ClubScreenVP>, IViewController {
		public ClubScreenVC () {
		}

		public void init () {
			loadScene (Scenes.Main);
		}

		public override void onSceneReady () {
			createView ("ClubScreen");
            view.init ();

            view.editModeBtn.onClick.AddListener(() => {
                controller.popup.ChangeClubInfoPopupVC cVc = new controller.popup.ChangeClubInfoPopupVC();
                GameManager.instance.popupManager.show(cVc);
            });

            view.editBrandBtn.onClick.AddListener(() => {
                controller.popup.ClubLogoEditPopupVC cVc = new controller.popup.ClubLogoEditPopupVC();
                GameManager.instance.popupManager.show(cVc);
            });

			// Registered after the view exists because the handler reads view; both names share
			// one handler and must stay paired with the removals in destroy.
			Messenger.AddListener<JSONClass> ("change_club_info", onServerResponse);
			Messenger.AddListener<JSONClass> ("save_club_kit", onServerResponse);
			updateView ();
		}

		public void destroy () {
			Messenger.RemoveListener<JSONClass> ("change_club_info", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("save_club_kit", onServerResponse);
		}

		public void updateView () {
			view.updatePage (GameManager.instance.clubProxy.myClub);
        }

		/// <summary>
		/// The response is not read; the page is redrawn from clubProxy.myClub instead.
		/// </summary>
		private void onServerResponse (JSONClass res) {
			updateView ();
		}

		/// <summary>
		/// 튜토리얼
		/// </summary>
		public static string tutorStepInfo () {
			return "TUTOR_POP_CLUB".Translate();
		}

		/// <summary>
		/// Adds one header-button step followed by four sub-steps in this order: logo button, logo
		/// popup, club-settings button, info popup. Each button sub-step clicks its button, so the
		/// popup sub-step after it finds that popup as the last one shown.
		/// </summary>
		public static void tutorAddSteps (Tutor tutor) {
			// 팔정보 갱신 뷰에 출력/터치해서 수정 팝업 오픈
			// 수정/출력하여 완료버튼 터치

			GameManager gm = GameManager.instance;
			ViewManager vm = gm.viewManager;
			//클럽정보 창 튜토리얼 시작 클럽관리
			var step0 = tutor.makeHeaderMenuButtonStep (
				ViewType.Club,
				vm.header.view.clubBtn,
				"TUTOR_SS01_CLUB".Translate(),
				tutorStepInfo()
			);

			step0.addSubStep (() => {
				// Assumes the club screen is the current view; the as cast yields null otherwise.
				ClubScreenVC vc = vm.getCurrentView () as ClubScreenVC;
				var button = vc.view.editBrandBtn;
				tutor.setupPopup (
					"TUTOR_SS02_CLUB".Translate(),
					meow.toViewport (button.GetComponent<RectTransform> ()),
					() => button.onClick.Invoke (),
					TutorHint.noInjectNext | TutorHint.hasInteraction | TutorHint.verticalArrow
				);
				Tutor.injectOnce (button, () => tutor.nextWithFadeOut ());
			});

            //뱃지 수정 창 튜토리얼.
            step0.addSubStep(() => {
                PopupManager pm = gm.popupManager;
                ClubLogoEditPopupVC vc = pm.getLastPopup() as ClubLogoEditPopupVC;
                GameObject closeButton = vc.view.closeBtn.gameObject;
                meow.note("+++++++++++++++++++++++++++++++++ club pop 0 presented " + 0);
                tutor.setupPopup(null,
                    meow.toViewport(vc.view.GetComponent<RectTransform>()),
                    null,
                    (TutorHint.noInjectNext | TutorHint.hasInteraction));
                meow.note("+++++++++++++++++++++++++++++++++ club pop 0 presented " + 1);
                // The close button stays hidden so this step can only end through save, which
                // restores it before advancing.
                closeButton.SetActive (false);
                Tutor.injectOnce(vc.view.saveBtn, () => {
                    closeButton.SetActive(true);
                    tutor.nextWithFadeOut();
                });
            });

			step0.addSubStep (() => {
				ClubScreenVC vc = vm.getCurrentView () as ClubScreenVC;
				var editBtn = vc.view.editModeBtn; // 클럽설정 버튼 클릭
				tutor.setupPopup (
                    "TUTOR_SS02_CLUB".Translate(),
					meow.toViewport (editBtn.GetComponent<RectTransform> ()), 
					() => editBtn.onClick.Invoke (),
					TutorHint.forceSingle | TutorHint.noInjectNext | TutorHint.hasInteraction | TutorHint.verticalArrow
				);
				// Advances only after the settings button itself is pressed, which opens
				// ChangeClubInfoPopupVC for the next sub-step.
				Tutor.injectOnce (editBtn, () => tutor.nextWithFadeOut ());
			});
			step0.addSubStep (() => {
				PopupManager pm = gm.popupManager;
				ChangeClubInfoPopupVC vc = pm.getLastPopup () as ChangeClubInfoPopupVC;
				GameObject closeButton = vc.view.closeBtn.gameObject;
				meow.note ("+++++++++++++++++++++++++++++++++ club pop 1 presented " + 0);
				tutor.setupPopup (null, 
					meow.toViewport (vc.view.GetComponent<RectTransform> ()), 
					null,
					(TutorHint.noInjectNext | TutorHint.hasInteraction));
				meow.note ("+++++++++++++++++++++++++++++++++ club pop 1 presented " + 1);
				closeButton.SetActive (false);
				Tutor.injectOnce (vc.view.saveBtn, () => {
					closeButton.SetActive (true);
					tutor.nextWithFadeOut ();
				});
			});
		}

		UnityEngine.GameObject IViewController.getView () {
			return getView ();
		}
	}
}
