/*
 * Builds the main UI canvas and swaps the current screen controller, keeping a back and forward
 * history of at most five views with their string parameters. init must run before anything else,
 * since it sets the canvas layers, preloader and header. changeView is the entry point: it first
 * offers to save pending header edits, and otherwise starts a coroutine that updates history,
 * builds the new controller, destroys the old one and raises onViewChanged. The arrow methods and
 * refreshView replay history entries through the same path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using controller.popup;

public class ViewManager{
	/// <summary>
	/// oldVc is null on the first change and has already been destroyed when the delegate runs.
	/// </summary>
	public delegate void ViewChangedDelegate(controller.IViewController newVc, controller.IViewController oldVc);

    const int maxHistoryLength = 5;

	//CLASS PROPERTIES
	public ViewChangedDelegate onViewChanged;

	public controller.HeaderVC header;
	public Canvas mainCanvas;
	public Transform mainCanvasBack;
	public Transform mainCanvasContent;
	public Transform mainCanvasHeader;
	public Transform mainCanvasTop;
	public Transform mainCanvasTutor;
	public Transform preloader;

	public Camera mainCam;

	public ViewType currentViewType;

	/// <summary>
	/// Index into _history of the view being shown; _history and _historyParams are parallel and
	/// always changed together.
	/// </summary>
	private int _currHistoryIndex;
	private List<ViewType> _history = new List<ViewType>();
	private List<string[]> _historyParams = new List<string[]>();
	private controller.IViewController _vc = null;
	/// <summary>
	/// Handle of the running view change, kept so a newer request can stop an unfinished one.
	/// </summary>
	private Coroutine _changeCoru;

	
	//PUBLIC METHODS

	public ViewManager ()
	{
	}

	public void init() {		
		// The canvas prefab must sit in a Resources folder under the name "MainCanvas", and a
		// GameObject named "Main Camera" must exist.
		mainCanvas = GameObject.Instantiate(Resources.Load <Canvas> ("MainCanvas"));
		mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();

		mainCanvasBack = mainCanvas.transform.Find("Base/Back");
		mainCanvasHeader = mainCanvas.transform.Find ("Base/Header");
		mainCanvasContent = mainCanvas.transform.Find ("Base/Content");
		mainCanvasTop = mainCanvas.transform.Find("Base/Top");
		preloader = mainCanvas.transform.Find("Base/Preloader");
		mainCanvasTutor = mainCanvas.transform.Find ("Base/Tutor");

		header = new controller.HeaderVC ();
		header.init ();

		// The canvas outlives scene loads, so the view layers stay valid across scenes.
		GameObject.DontDestroyOnLoad (mainCanvas);
	}
		
	//CALLBACKS
	private void onAlertCancelHandler() {
		// Triggers the header's own cancel handling, then rebuilds the current view; the view that
		// was asked for is not opened.
		header.view.cancelBtn.onClick.Invoke();

		refreshView (true);
	}

	private void onAlertSaveHandler() {
		header.view.saveBtn.onClick.Invoke ();
	}

	private void onSaveComplete() {
		// After a save, the current view is rebuilt from history instead of moving to the
		// requested view.
		refreshView (true);
	}

	/// <summary>
	/// Main entry point to change the current View.
	/// If there are unsaved changes the user is asked to save them first.
	/// 
	/// The current View (previously known as screen) gets destroyed.
	/// History gets the values added.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="isFromHistory">If set to <c>true</c> is from history.</param>
	/// <param name="paramsString">Parameters string.</param>
	public void changeView(ViewType type, bool isFromHistory = false, params string[] paramsString){

		GameManager.instance.viewManager.header.view.scrollArrowsDisable();
        
		DebugUtil.LogJS(string.Format("ViewManager changeView: {0}  isFromHistory: {1}", type, isFromHistory), DebugTags.CHECK_POINT);

        // Pending edits stop the change here; the answer buttons lead to cancel or save, both of
        // which end in refreshView.
        if (header.isSaveBtnShown) {
            AlertPopupVC alert = new AlertPopupVC(view.popup.AlertTypes.YES_NO_DESCRIPTION, "INFO", "ALERT_SAVE_CHANGES", false);
            GameManager.instance.popupManager.show(alert);
            alert.view.noBtn.onClick.AddListener(onAlertCancelHandler);
            alert.view.yesBtn.onClick.AddListener(onAlertSaveHandler);
            // Removed first so that repeated prompts keep a single subscription.
            header.onSaveComplete -= onSaveComplete;
            header.onSaveComplete += onSaveComplete;
            return;
        }

        // Stopping the earlier coroutine means a fast second request wins and the first view is
        // never built.
        if (_changeCoru != null) {
            GameManager.instance.StopCoroutine(_changeCoru);
        }

        _changeCoru = GameManager.instance.StartCoroutine(changeViewCoru(type, isFromHistory, paramsString));
    }

    private IEnumerator changeViewCoru(ViewType type, bool isFromHistory = false, params string[] paramsString) {
		// A view change always clears the save and cancel buttons first.
		header.hideSaveCancelButtons (false);

		mainCanvasBack.gameObject.SetActive (true);

        // Overview is full screen: no header and no background layer.
        if (type == ViewType.Overview) {
			header.hideHeader(true);
			mainCanvasBack.gameObject.SetActive (false);
		}
		else {
            header.hideHeader(false);
		}
		showPreloader (true);

		// Waiting one frame lets the preloader show before the new controller is built.
		yield return null;

		controller.IViewController oldVc = _vc;
		
		if (!isFromHistory) {
			// Opening a new view after going back drops the forward entries. Example: history
			// [A,B,C,D] at index 1, open E: RemoveRange(2, 4-1-1=2) leaves [A,B], then E is added,
			// giving [A,B,E] at index 2.
			if (_history.Count > 0 && _currHistoryIndex != _history.Count - 1) {
				_history.RemoveRange (_currHistoryIndex + 1, _history.Count - 1 - _currHistoryIndex);
				_historyParams.RemoveRange (_currHistoryIndex + 1, _historyParams.Count - 1 - _currHistoryIndex);
			}

			// Opening the view that is already current adds no duplicate entry; the params tell the
			// cup from the champions league.
			if (_history.Count == 0 || (_history.Count > 0 && (_history [_currHistoryIndex] != type || string.Join (",", _historyParams [_currHistoryIndex]) != string.Join (",", paramsString)))) {
				// Parameters are compared joined by commas, so ["1","2"] and ["1,2"] count as the
				// same entry.
				_history.Add (type);
				_historyParams.Add (paramsString);

				// A sixth entry pushes out the oldest, so the history holds no more than five
				// views.
				if (_history.Count > maxHistoryLength) {
					_history.RemoveAt (0);
					_historyParams.RemoveAt (0);
				}

				_currHistoryIndex = _history.Count - 1;
			}
		}

		//CREATE VIEW
		switch (type) {
			case ViewType.Overview:
				_vc =  new controller.OverviewScreenVC();
				break;
			case ViewType.Ground:
				_vc = new controller.GroundSceneVC();
				break;
			case ViewType.FlickShot:
				_vc = new controller.FlickShotSceneVC();
				controller.FlickShotSceneVC flickVC = _vc as controller.FlickShotSceneVC;
				int value;
				// The first parameter is read as a number and cast to the training type; text that
				// fails to parse gives 0.
				int.TryParse (paramsString[0], out value);
				flickVC.gameType = (model.data.training.SpecialTrainingType)value;
				break;
			case ViewType.Squad:
				_vc = new controller.SquadScreenVC();
				controller.SquadScreenVC squadVC = _vc as controller.SquadScreenVC;
				if (paramsString.Length > 0) {
					bool isLive;
					// Only "true" in any letter case gives true; other text leaves the match not
					// live.
					bool.TryParse (paramsString[0], out isLive);
					squadVC.isLiveMatch = isLive;
					int matchFixtureId;
					// The second parameter is the fixture id; text that fails to parse gives 0.
					int.TryParse(paramsString[1], out matchFixtureId);
					squadVC.fixtureId = matchFixtureId;
				}
				break;
			case ViewType.Match:
				_vc = new controller.MatchScreenVC ();
				break;
			case ViewType.Loading:
				_vc = new controller.LoadingScreenVC ();
				break;
			case ViewType.Training:
				controller.TrainingScreenVC trainingVC = new controller.TrainingScreenVC ();
				_vc = trainingVC;
				// -1 marks no player chosen when no parameter is passed; an unparsable parameter
				// gives 0, not -1.
				int preSelectedPlayerId = -1;
				if (0 < paramsString.Length) {
					int parsedId;
					int.TryParse (paramsString [0], out parsedId);
					preSelectedPlayerId = parsedId;
				}
				trainingVC.preSelectedPlayerId = preSelectedPlayerId;
				break;
			case ViewType.Standing:
				_vc = new controller.StandingScreenVC ();
				break;
			case ViewType.Staff:
				_vc = new controller.StaffScreenVC ();
				break;
			case ViewType.Cup:
				_vc = new controller.CupScreenVC ();
				(_vc as controller.CupScreenVC).leagType = paramsString [0];
				break;
			case ViewType.Transfer:
				_vc = new controller.TransferScreenVC ();
				break;
			case ViewType.Club:
				_vc = new controller.ClubScreenVC ();
				break;
			case ViewType.Finance:
				_vc = new controller.FinanceScreenVC ();
				break;
			case ViewType.Fixture:
				_vc = new controller.FixtureScreenVC ();
				break;
		}
		// The old controller is torn down only after the new one has been constructed, but before
		// the new one's init runs.
		if (oldVc != null) {
			oldVc.destroy ();

			if (oldVc.getView () != null) {
				// Deactivated and unparented before Destroy, since Destroy takes effect at end of
				// frame and the new view, built next, must not find the old one.
				oldVc.getView ().SetActive (false);
				oldVc.getView ().transform.SetParent (null);
				GameObject.Destroy (oldVc.getView ());
			}
		}
		// currentViewType is set after init, so during init it still names the previous view.
		_vc.init ();
		currentViewType = type;
		showPreloader (false);

		if (onViewChanged != null) {
			onViewChanged (_vc, oldVc);
		}
	}

	public void showPreloader(bool show) {
		preloader.gameObject.SetActive (show);
	}

	/// <summary>
	/// Shows the next view. Called by user, when he clicks on right arrow.
	/// </summary>
	public void showNextView(){
		// At the newest entry the forward arrow does nothing.
		if (_currHistoryIndex == _history.Count - 1) {
			return;
		}

		_currHistoryIndex++;
		changeView (_history [_currHistoryIndex], true, _historyParams [_currHistoryIndex]);
	}


	/// <summary>
	/// Shows the previous view. Called by user, when he clicks on left arrow.
	/// </summary>
	public void showPreviousView(){
		// The back arrow stops at the oldest entry and never goes back to an Overview entry.
		if (_currHistoryIndex <= 0) {
			return;
		}

		if (_history [_currHistoryIndex-1] == ViewType.Overview) {
			return;
		}
		
		// The index moves before changeView runs, and changeView with isFromHistory true leaves
		// the history lists untouched.
		_currHistoryIndex--;
		changeView (_history [_currHistoryIndex], true, _historyParams [_currHistoryIndex]);
	}

	/// <summary>
	/// Without a controller there is nothing to refresh, so calls made before the first change are
	/// ignored.
	/// </summary>
	public void refreshView(bool hardUpdate = true) {
		DebugUtil.LogJS (string.Format ("ViewManager refreshView hardUpdate:{0}", hardUpdate), DebugTags.CHECK_POINT);
		
		if(_vc == null)
		{
			return;
		}

		if (hardUpdate) {
			// Ground and FlickShot scenes are never rebuilt by a hard refresh.
			if (_vc is controller.GroundSceneVC) {
				return;
			}
			if (_vc is controller.FlickShotSceneVC) {
				return;
			}

			GameManager.instance.viewManager.showPreloader (false);
			// Rebuilds the current history entry with its stored parameters, passing back through
			// the save prompt check.
			changeView (_history [_currHistoryIndex], true, _historyParams [_currHistoryIndex]);
		} else {
			//pure resfresh (some service dispatch just to update view a little bit)
			_vc.updateView ();
		}
	}

	/// <summary>
	/// Returns null until the first view change has finished.
	/// </summary>
	public controller.IViewController getCurrentView() {
		DebugUtil.LogJS (string.Format("currentView {0} {1}", currentViewType, _vc), DebugTags.CHECK_POINT);
		return _vc;
	}
}
