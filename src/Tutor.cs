/*
 * Runs a step-by-step tutorial overlay. Four blocker panels dim the screen around one highlighted
 * rectangle, and a popup with a message and a bobbing arrow points at it. Each Step's onLoad
 * starts its SubSteps, and each SubStep usually calls setupPopup. setupPopup builds the blocker
 * and popup rectangles and starts a fade-in, which Update animates from blockerState and the
 * elapsed time dur. Tapping next starts a fade-out; when it ends, endBlockerState loads the next
 * SubStep, or the next Step once a step's SubSteps run out. The step index and the finished flag
 * are kept in PlayerPrefs, so a later run resumes at the saved step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class Tutor: MonoBehaviour
{
	public GameObject		connectionPanel;
	public GameObject		rootLayout;
	public GameObject		tutLayout;

	public RectTransform	pagerLayout;
	public Image			pagerImg;
	public Text				pagerMsg;

	public RectTransform	popSpeechLayout;
	public RectTransform	popSpeechBubble;
	public Image			popSpeechGuy;
	public Text				popSpeechMsg;
	public Button			popSpeechBtnNext;
	public Button			popSpeechBtnSkip;

	public RectTransform	popSingleLayout;
	public Text				popSingleMsg;
	public Button			popSingleBtnNext;
	public Button			popSingleBtnSkip;

	public	RectTransform	popBlockerTL;
	public	RectTransform	popBlockerTR;
	public	RectTransform	popBlockerBL;
	public	RectTransform	popBlockerBR;
	public	RectTransform	popBlockerHidden;
	public Image			popArrow;
	public Button			pagerBtn;

	/// <summary>
	/// Tutorial order; sample() rebuilds the list by having each screen controller append its
	/// steps.
	/// </summary>
	public List<Step>		steps;

	[HideInInspector]
	public object subStepPreviousTag;

	/// <summary>
	/// These four are picked by setupHighlight: speech-bubble or single layout, or all null when
	/// the popup has no text, which makes Update skip popup animation.
	/// </summary>
	private Button popNext;
	private Text popDesc;
	private RectTransform popRT;
	private RectTransform popRTAnim;

	/// <summary>
	/// dur is seconds since the last blocker state change; durMax is the length of the running
	/// fade, set in setBlockerState.
	/// </summary>
	private float dur;
	private float durMax;
	/// <summary>
	/// Viewport-space (0..1) rectangles for the four blockers, the popup on and off screen, and the
	/// arrow's bobbing path.
	/// </summary>
	private MinMax2 mmTL;
	private MinMax2 mmTR;
	private MinMax2 mmBL;
	private MinMax2 mmBR;
	private MinMax2 mmPop;
	private MinMax2 mmPopOffScreen;
	private MinMax2 mmArrow;
	/// <summary>
	/// Half the arrow's size in viewport units, added and subtracted around its animated centre.
	/// </summary>
	private Vector2 arrowRadInViewport;

	public float alphaLocked = 1f;
	public float alphaUnlocked = 1f;
	public float durLock = 0.6f;
	public float durUnlock = 0.4f;
	public float durArrowPeriod = 2f;
	public float popBlockDurMax = 3f;

	public Ease fnLock = Ease.OutQuad;
	public Ease fnUnlock = Ease.OutQuad;
	public Ease fnArrow = Ease.InOutSine;

	/// <summary>
	/// Starts closed: in block state Update uses k = 0, so all blockers cover the full screen.
	/// </summary>
	private BlockerState blockerState = BlockerState.block;

	private int idxStep;
	/// <summary>
	/// -1 means no SubStep loaded yet; subStepNext pre-increments, so the first load uses index 0.
	/// </summary>
	private int idxSubStep = -1;

	private Action<BlockerState, BlockerState> onBlockerStateChange;
	private Action onBlockerStateChangeEnded;

	private const string		prefsModeKey = "TutorPresented";
	private const string		prefsStepKey = "TutorStepAt";

	public class SubStep {
		public GameObject			highlighted;
		public string		desc;
		public Action		onLoad;
		/// <summary>
		/// Set true when subStepNext loads this SubStep.
		/// </summary>
		public bool			presented;
		public SubStep() {}
		public SubStep(Action fn, GameObject go = null) {
			this.onLoad = fn;
			this.highlighted = go;
		}
	}

	public class Step {
		public string		desc;
		public Action		onLoad;
		public List<SubStep>subSteps = new List<SubStep>();
		public Step() {}
		public Step(Action fn, string desc = "<none>") {
			this.onLoad = fn;
			this.desc = desc;
		}
		/// <summary>
		/// True when Find finds no SubStep with presented false, so an empty list also gives true.
		/// </summary>
		public bool allSubStepsPresented {
			get {
				return null == subSteps.Find( e => {
					return !e.presented;
				});
			}
		}
		public void addSubStep(Action fn, GameObject go = null) {
			subSteps.Add( new SubStep(fn, go) );
		}
		public void addSubStepPopupOnly (Tutor tutor, string text) {
			// A zero-size rectangle takes setupHighlight's no-highlight branch: the whole screen
			// stays dimmed and no arrow is shown.
			addSubStep( () => { tutor.setupPopup(text, MinMax2.zero, null, TutorHint.none); }, null);
		}
		public void addSubStepOtherButton(Tutor tutor, string text,
			bool nextByPopup, bool otherInteractable,
			Func<Button> fn,
			bool entireColumn = false,
			GameObject go = null
		) {
			addSubStep( () => {
				var b = fn();
				var mmb = b.GetComponent<RectTransform>().toViewport();
				// Stretches the highlight from the button down to the viewport bottom.
				if (entireColumn) mmb.min.y = 0f;
				// otherInteractable lets the highlighted button take taps; without nextByPopup only
				// that button moves on.
				var hint = otherInteractable ? TutorHint.hasInteraction : TutorHint.none;
				if (!nextByPopup) {
					hint |= TutorHint.noInjectNext;
					injectOnce(b, () => tutor.nextWithFadeOut());
				}
				tutor.setupPopup(text, mmb, null, hint);
			}, go);
		}
	}

	void Awake() {
		// Skip only deactivates the tutor object; the saved step and the presented flag are not
		// changed here.
		popSpeechBtnSkip.onClick.AddListener(() => {
			gameObject.SetActive(false);
		});
		popSingleBtnSkip.onClick.AddListener(() => {
			gameObject.SetActive(false);
		});

		connectionPanel = GameObject.Find("content/ConnStat");
		arrowRadInViewport = meow.normalizeByScreen(new Vector2(0.05f,0.05f));
	}
		
	/// <summary>
	/// Clamped smoothstep: 0 at k ≤ 0, 1 at k ≥ 1, eased between.
	/// </summary>
	private float Smooth(float k)
	{
		return Mathf.SmoothStep(0,1, Mathf.Clamp01(k) );
	}

	/// <summary>
	/// Triangle wave over 0..1: k = 0.25 gives 0.5, k = 0.5 gives 1, and k = 1 gives 0.
	/// </summary>
	private float Oscillate(float k)
	{
		return 2 * (k > 0.5 ? 1-k : k);
	}

	float fadeIn(float k)
	{
		return meow.fifth(k);
	}

	/// <summary>
	/// Complement of the fadeIn curve, so a fade-out starts at 1 - fifth(0) and heads toward 0.
	/// </summary>
	float fadeOut(float k)
	{
		return 1f - meow.fifth(k);
	}

	/// <summary>
	/// Blends each blocker's anchors from the full screen (k = 0, everything covered) to its
	/// computed rectangle (k = 1, hole open).
	/// </summary>
	void syncBlockers(float k = 0f, float alpha = 1f)
	{
		popBlockerTL.GetComponent<Image>().setAlpha(alpha);
		popBlockerTR.GetComponent<Image>().setAlpha(alpha);
		popBlockerBL.GetComponent<Image>().setAlpha(alpha);
		popBlockerBR.GetComponent<Image>().setAlpha(alpha);

		popBlockerTL.anchorMin = Vector2.Lerp(Vector2.zero, mmTL.min, k);
		popBlockerTL.anchorMax = Vector2.Lerp(Vector2.one, mmTL.max, k);
		popBlockerTR.anchorMin = Vector2.Lerp(Vector2.zero, mmTR.min, k);
		popBlockerTR.anchorMax = Vector2.Lerp(Vector2.one, mmTR.max, k);
		popBlockerBL.anchorMin = Vector2.Lerp(Vector2.zero, mmBL.min, k);
		popBlockerBL.anchorMax = Vector2.Lerp(Vector2.one, mmBL.max, k);
		popBlockerBR.anchorMin = Vector2.Lerp(Vector2.zero, mmBR.min, k);
		popBlockerBR.anchorMax = Vector2.Lerp(Vector2.one,  mmBR.max, k);
	}
		
	void Update()
	{
		// dur grows every frame, including in block and safe, but only the two fades read it.
		dur += Time.deltaTime;
		float k = 0f;

		switch (blockerState)
		{
			case BlockerState.fadeOut:
				k = fadeOut(Mathf.Clamp01(dur / durMax));
				break;

			case BlockerState.fadeIn:
				k = fadeIn(Mathf.Clamp01(dur / durMax));
				break;

			case BlockerState.safe:
				k = 1;
				break;

			case BlockerState.block:
				k = 0;
				break;
		}
			
		// Blockers are fully opaque when closed and 0.8 when open; k = 0.5 gives 0.9.
		var alpha = Mathf.Lerp(1,0.8f, k);

		if (popBlockerBR.gameObject.activeInHierarchy) {
			syncBlockers(k, alpha);
		}
		
		if (null != popRT)
		{
			// The popup fades with k and slides from its off-screen rectangle to its on-screen
			// one.
			popRT.GetComponent<CanvasGroup>().alpha = k;
			popRT.anchorMin = Vector2.Lerp(mmPopOffScreen.min, mmPop.min, k);
			popRT.anchorMax = Vector2.Lerp(mmPopOffScreen.max, mmPop.max, k);

			var arrowIsOn = popArrow.gameObject.activeInHierarchy;
			var rtAnimIsOn = popRTAnim.gameObject.activeInHierarchy;
			if (arrowIsOn || rtAnimIsOn) {
				// Swings between 0 and 1 at 0.8 Hz, one cycle every 1.25 s; kArrow = 1 puts the
				// arrow at mmArrow.max, nearest the highlight.
				var kArrow = 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * 0.8f * Time.time);
				if (arrowIsOn) {
					var rt = popArrow.GetComponent<RectTransform>();
					var cp = Vector2.Lerp(mmArrow.min, mmArrow.max, kArrow);
					rt.anchorMin = cp - arrowRadInViewport;
					rt.anchorMax = cp + arrowRadInViewport;
					// Zero offsets make the arrow's rectangle match its anchors exactly.
					rt.offsetMax = rt.offsetMin = Vector2.zero;
					popArrow.setAlpha(k);
				}
				if (rtAnimIsOn) {
					var rt = popRTAnim;
					var v = Vector2.one;
					// Shifts the popup's animated part sideways by the amount V2S gives for kArrow
					// * 0.006, with no vertical shift.
					v.x = meow.V2S(kArrow * 0.006f * v).x;
					v.y = 0;
					rt.offsetMin = rt.offsetMax = v;
				}
			}
		}
	}

	private void notifyHeader() {
		var m = GameManager.instance;
		var vm = m.viewManager;
		var headerView = vm.header.view;

		// While the tutorial is unfinished, the current step index is saved for resuming; once
		// finished, 0 is saved instead.
		prefsIdxStep = isNotPresented ? idxStep : 0;
		headerView.tutorNotify(steps.Count);
	}

	private void stepsBegin() {
		// With no steps, the tutorial is marked presented and nothing is shown.
		if (null == steps) {
			isNotPresented = false;
			return;
		}
		
		pagerLayout.gameObject.SetActive(false);
		popSpeechLayout.gameObject.SetActive(false);
		popSingleLayout.gameObject.SetActive(false);
		popArrow.gameObject.SetActive(false);
		// Seeds the popup with the speech layout and its current anchors as both on- and
		// off-screen rectangles, so Update has valid values before the first setupPopup.
		popRTAnim = popRT = popSpeechLayout;

		mmPop.min = popRT.anchorMin;
		mmPop.max = popRT.anchorMax;
		mmPopOffScreen = mmPop;
		// Full-screen blocker rectangles, so any k in syncBlockers keeps the screen covered.
		mmTL = mmTR = mmBL = mmBR = MinMax2.range01;

		setBlockerState(BlockerState.block);
		syncBlockers(0, 1f);
		isNotPresented = true;

		// The start point comes from the saved index, replacing whatever idxStep held. An
		// out-of-range index restarts at 0, and the decrement cancels stepNext's pre-increment:
		// saved 3 becomes 2, then stepNext loads step 3.
		idxStep = prefsIdxStep;
		if (idxStep >= steps.Count) {
			idxStep = 0;
		}
		--idxStep;
		stepNext();

		popSpeechBtnNext.GetComponentInChildren<Text>().text = "TUTOR_NEXT".Translate();
		popSingleBtnNext.GetComponentInChildren<Text>().text = "TUTOR_NEXT".Translate();

		meow.note(string.Format("TUTOR BEG n {0}", steps.Count));
	}

	private void stepsEnd() {
		var m = GameManager.instance;

		// The order matters: isNotPresented must be false before notifyHeader, so the saved step
		// index is reset to 0, and both before the sync, which sends them.
		// close the screen
		gameObject.SetActive(false);
		isNotPresented = false;

		notifyHeader();
		m.serverConnector.syncTutorData();
		meow.note("TUTOR END");
	}

	private void stepNext() {
		// Past the last step the tutorial ends; otherwise the new step starts with blockers fully
		// closed and its index saved.
		if ((idxStep += 1) < steps.Count) {
			idxSubStep = -1;
			syncBlockers(0, 1f);
			steps[idxStep].onLoad();

			notifyHeader();
			return;
		}
		stepsEnd();
	}

	private void subStepNext() {
		var step = steps[idxStep];
		var subs = step.subSteps;
		// Runs the next SubStep, or moves to the next Step after the last one, reached from
		// endBlockerState after every fade-out.
		if ((idxSubStep += 1) < subs.Count) {
			var sub = subs[idxSubStep];
			sub.presented = true;
			sub.onLoad();
			subStepPreviousTag = null;
			return;
		}
		stepNext();
	}

	private void subStepNextDelayed() {
	}
		
	public Step makeStep(string desc) {
		// Its onLoad loads the first SubStep directly.
		var step = new Step( () => { subStepNext(); }, desc);
		steps.Add(step);
		return step;
	}

	public Step makeChangeViewStep(ViewType type) {
		// Switches to the given view if needed and loads the first SubStep only once that view is
		// current.
		var step = new Step( () => { delayUntilViewChange(type, () => subStepNext() ); }, "<none>");
		steps.Add(step);
		return step;
	}

	public Step makeHeaderMenuButtonStep(ViewType viewType, Button item, string msg, string desc = "<none>") {
		var m = GameManager.instance;
		var viewManager = m.viewManager;
		var headerView = viewManager.header.view;

		var step = new Step();
		Action fn = null;
		// Runs once the header menu finishes scrolling to the item; it unsubscribes itself so it
		// fires once.
		fn = ( () => {
			headerView.fnMoveComplete -= fn;
			subStepNext();
		});
		step.desc = desc;
		step.onLoad = () => {
			headerView.showMenuWithScroll(item, fn);
		};
		step.addSubStep( () => {
			// Tapping the popup's next button clicks the item itself, so both taps go through the
			// injectOnce handler below.
			setupPopup(msg, item.GetComponent<RectTransform>().toViewport(), () => {
				item.onClick.Invoke();
				},
				TutorHint.forceSingle |
				TutorHint.noInjectNext |
				TutorHint.hasInteraction |
				TutorHint.verticalArrow
			);
			injectOnce(item, () => {
				nextWithFadeOut();
				// Skips the fade-out animation to its last 0.2 s. With durMax 0.4, dur becomes at
				// least 0.2, but endBlockerState still fires on its own timer.
				dur = Mathf.Max(dur, durMax - 0.2f);
			});
		}, item.gameObject);
		steps.Add(step);
		return step;
	}

	public void setupPager(bool initialElemState) {
		pagerLayout.gameObject.SetActive(true);
		popSingleLayout.gameObject.SetActive(false);
		popSpeechLayout.gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads one highlighted popup. vmm is the highlight in viewport units, and a zero size means
	/// none. push runs after the next button is tapped. hint picks the layout, the arrow, whether
	/// the highlight takes taps, and whether the next button advances.
	/// </summary>
	public void setupPopup(string text, MinMax2 vmm, Action push = null, TutorHint hint = TutorHint.none) {
		pagerLayout.gameObject.SetActive(false);
		// RemoveAllListeners clears runtime listeners left by earlier SubSteps, so each tap of
		// next advances only once.
		popSpeechBtnNext.onClick.RemoveAllListeners();
		popSingleBtnNext.onClick.RemoveAllListeners();

		setupHighlight(text, vmm, hint);

		if (null != popNext) {
			injectOnce(popNext, () => {
				if (!hint.has(TutorHint.noInjectNext)) { 
					nextWithFadeOut();
				}
				if (null != push) {
					push();
				}
			});
		}
		setBlockerState(BlockerState.fadeIn);
		// Applies the new rectangles at once instead of on the next frame.
		Update();
	}

	public void nextWithFadeOut() {
		setBlockerState(BlockerState.fadeOut);
	}

	private void setBlockerState(BlockerState next) {
		if (null != onBlockerStateChange) {
			// Called with the old and new states before the switch.
			onBlockerStateChange(blockerState, next);
		}

		meow.note(string.Format("TUTOR set blocker {0} {1}", blockerState, next));
		blockerState = next;
		dur = 0;
		// A fade still pending (the highlighted button tapped during the fade-in) must not end
		// this one.
		CancelInvoke("endBlockerState");

		switch (next) {
		case BlockerState.fadeIn:
			tutLayout.GetComponent<CanvasGroup>().interactable = false;
			// Interaction is off during either fade and comes back only when a fade-in ends; block
			// and safe set no timer and leave durMax as it was.
			Invoke("endBlockerState", durMax = 0.6f);
			break;

		case BlockerState.fadeOut:
			tutLayout.GetComponent<CanvasGroup>().interactable = false;
			Invoke("endBlockerState", durMax = 0.4f);
			break;
		}
	}

	private void endBlockerState() {
		meow.note(string.Format("TUTOR end blocker {0}", blockerState));
		// The next state is block or safe, and Update reads no timing for either.
		dur = durMax = 0;

		switch (blockerState) {
		case BlockerState.fadeIn:
			tutLayout.GetComponent<CanvasGroup>().interactable = true;
			blockerState = BlockerState.safe;
			break;
		
		case BlockerState.fadeOut:
			blockerState = BlockerState.block;
			// The end of each fade-out is what advances the tutorial.
			subStepNext();
			break;

		default:
			break;

		}
	}
		
	private void setupHighlight(string text, MinMax2 vmm, TutorHint hints) {
		var mmFull = new MinMax2(Vector2.zero, Vector2.one);

		var vsize = vmm.size;
		var epsilon = 0.0001f;
		// No highlight: TL, TR and BL collapse to nothing and BR covers the whole viewport. The
		// popup is centred at the lower-right corner unless a gravity hint moves it, and the arrow
		// is off.
		if (vsize.x < epsilon && vsize.y < epsilon) {
			mmTL.min = Vector2.zero;
			mmTL.max = Vector2.zero;
			mmTR.min = Vector2.zero;
			mmTR.max = Vector2.zero;
			mmBL.min = Vector2.zero;
			mmBL.max = Vector2.zero;
			mmBR.min = Vector2.zero;
			mmBR.max = Vector2.one;
			var center = new Vector2(1,0);
			mmPop.center = center;
			hints |= TutorHint.noArrow;

		} else {
			var margin = 0f / 8f;
			var marginHalf = margin * 0.5f;

			// The four blockers tile the screen around vmm like a pinwheel. TL covers the left
			// edge to vmm's right and vmm's top to the screen top; TR covers right of vmm from
			// vmm's bottom up; BL covers the left side from the bottom to vmm's top; BR covers
			// right of vmm's left edge, below vmm. margin is 0, so the hole is exactly vmm.
			mmTL.assign(mmFull.min.x - margin, vmm   .max.y - marginHalf, vmm   .max.x + marginHalf, mmFull.max.y + margin);
			mmTR.assign(vmm   .max.x - marginHalf, vmm   .min.y - marginHalf, mmFull.max.x + margin, mmFull.max.y + margin);
			mmBL.assign(mmFull.min.x - margin, mmFull.min.y - margin, vmm   .min.x + marginHalf, vmm   .max.y + marginHalf);
			mmBR.assign(vmm   .min.x - marginHalf, mmFull.min.y - margin, mmFull.max.x + margin, vmm   .min.y + marginHalf);

			mmTL.min = mmTL.min.V2S();
			mmTL.max = mmTL.max.V2S();
			mmTR.min = mmTR.min.V2S();
			mmTR.max = mmTR.max.V2S();
			mmBL.min = mmBL.min.V2S();
			mmBL.max = mmBL.max.V2S();
			mmBR.min = mmBR.min.V2S();
			mmBR.max = mmBR.max.V2S();

			var rmargin = 0f;
			// Converted with V2S, mins are floored and maxes ceiled, so each blocker grows outward
			// to whole units.
			mmTL.min.x = Mathf.Floor(mmTL.min.x) - rmargin;
			mmTL.min.y = Mathf.Floor(mmTL.min.y) - rmargin;
			mmTL.max.x = Mathf.Ceil (mmTL.max.x) + rmargin;
			mmTL.max.y = Mathf.Ceil (mmTL.max.y) + rmargin;
			mmTR.min.x = Mathf.Floor(mmTR.min.x) - rmargin;
			mmTR.min.y = Mathf.Floor(mmTR.min.y) - rmargin;
			mmTR.max.x = Mathf.Ceil (mmTR.max.x) + rmargin;
			mmTR.max.y = Mathf.Ceil (mmTR.max.y) + rmargin;
			mmBL.min.x = Mathf.Floor(mmBL.min.x) - rmargin;
			mmBL.min.y = Mathf.Floor(mmBL.min.y) - rmargin;
			mmBL.max.x = Mathf.Ceil (mmBL.max.x) + rmargin;
			mmBL.max.y = Mathf.Ceil (mmBL.max.y) + rmargin;
			mmBR.min.x = Mathf.Floor(mmBR.min.x) - rmargin;
			mmBR.min.y = Mathf.Floor(mmBR.min.y) - rmargin;
			mmBR.max.x = Mathf.Ceil (mmBR.max.x) + rmargin;
			mmBR.max.y = Mathf.Ceil (mmBR.max.y) + rmargin;

			var hgap = 2f;
			// Neighbouring blockers overlap by 2 units, so no gap opens between them.
			mmTL.max.x = mmTR.min.x + hgap;
			mmBL.max.x = mmBR.min.x + hgap;
			mmTL.min.y = mmBL.max.y - hgap;
			mmTR.min.y = mmBR.max.y - hgap;

			var overhang = 10f;
			// Outer edges are pushed 10 units past the screen edge.
			mmTL.min.x-=overhang;    mmTL.max.y+=overhang;
			mmTR.max.x+=overhang;    mmTR.max.y+=overhang;
			mmBL.min.x-=overhang;    mmBL.min.y-=overhang;
			mmBR.max.x+=overhang;    mmBR.min.y-=overhang;

			mmTL.min = mmTL.min.S2V();
			mmTL.max = mmTL.max.S2V();
			mmTR.min = mmTR.min.S2V();
			mmTR.max = mmTR.max.S2V();
			mmBL.min = mmBL.min.S2V();
			mmBL.max = mmBL.max.S2V();
			mmBR.min = mmBR.min.S2V();
			mmBR.max = mmBR.max.S2V();

			// The popup is anchored at the outer corner of the largest blocker, away from the
			// hole.
			mmPop.center = featureOfLargestBlocker();
			// The extra blocker stays off only when the hint lets the highlight take taps.
			popBlockerHidden.gameObject.SetActive( !hints.has(TutorHint.hasInteraction) );
		}
			
		// No text means blockers only, with no popup or arrow, and setupPopup then injects no next
		// handler.
		if (null == text) {
			popRT = popRTAnim = null;
			popDesc = null;
			popNext = null;
			popSingleLayout.gameObject.SetActive(false);
			popSpeechLayout.gameObject.SetActive(false);
			popArrow.gameObject.SetActive(false);
			return;
		}

		var useWideLayout = false;
		if (!hints.has(TutorHint.forceSpeech)) {
			// forceSpeech overrides everything. Otherwise the single layout is used when forced or
			// when the highlight is over 0.6 of the viewport in either direction: a 0.9-wide
			// button gets it.
			if (hints.has(TutorHint.forceSingle) || vsize.x > 0.6f || vsize.y > 0.6f) {
				useWideLayout = true;
			}
		}
		if (useWideLayout) {
			popRT = popSingleLayout;
			popRTAnim = popSingleLayout;
			popDesc = popSingleMsg;
			popNext = popSingleBtnNext;

			popSingleLayout.gameObject.SetActive(true);
			popSpeechLayout.gameObject.SetActive(false);

		} else {
			popRT = popSpeechLayout;
			popRTAnim = popSpeechBubble;
			popDesc = popSpeechMsg;
			popNext = popSpeechBtnNext;

			popSingleLayout.gameObject.SetActive(false);
			popSpeechLayout.gameObject.SetActive(true);
		}
		popDesc.text = text;

		var charCount = text.Length;
		var heightRatio = 0f;
		// Popup height in viewport units by text length: 25 characters gives 0.4.
		if (charCount < 10) {
			heightRatio = 0.2f;
		} else if (charCount < 20) {
			heightRatio = 0.3f;
		} else if (charCount < 30) {
			heightRatio = 0.4f;
		} else {
			heightRatio = 0.5f;
		}

		// gravityCenter serves as the mask of the gravity bits and as one of their values, so only
		// an exact match moves the popup; any other combination keeps the earlier centre.
		switch (hints & TutorHint.gravityCenter) {
		case TutorHint.gravityTop: 			mmPop.center = new Vector2(0.5f, 1.0f);		break;
		case TutorHint.gravityBottom:		mmPop.center = new Vector2(0.5f, 0.0f);		break;
		case TutorHint.gravityLeft:			mmPop.center = new Vector2(0.0f, 0.5f);		break;
		case TutorHint.gravityRight:		mmPop.center = new Vector2(1.0f, 0.5f);		break;
		case TutorHint.gravityTopLeft:		mmPop.center = new Vector2(0.0f, 1.0f);		break;
		case TutorHint.gravityTopRight:		mmPop.center = new Vector2(1.0f, 1.0f);		break;
		case TutorHint.gravityBottomLeft:	mmPop.center = new Vector2(0.0f, 0.0f);		break;
		case TutorHint.gravityBottomRight:	mmPop.center = new Vector2(1.0f, 0.0f);		break;
		case TutorHint.gravityCenter:		mmPop.center = new Vector2(0.5f, 0.5f);		break;
		default: break;
		}

		var min = new Vector2(-0.01f,-0.01f);
		mmFull.grow(meow.normalizeByScreen(min));
		mmPop.ysize = heightRatio;
		// The popup gets the chosen height and is fitted inside the slightly adjusted full
		// viewport.
		mmPop = meow.limitTo(mmPop, mmFull);
		// The frame is then widened by the popup's width plus the margin, with no vertical change,
		// and the snapped rectangle is where the popup slides in from.
		min = mmPop.size - 2 * min;
		min.y = 0;
		mmFull.grow(meow.normalizeByScreen(min));
		mmPopOffScreen = mmPop;
		mmPopOffScreen = meow.snapTo(mmPop, mmFull);

		var useArrow = !hints.has(TutorHint.noArrow);
		var oarrow = popArrow.gameObject;
		oarrow.SetActive(useArrow);
		if (useArrow) {
			var pivot = vmm.center;
			var rt = oarrow.GetComponent<RectTransform>();

			var vlimit = 0.9f;
			// The verticalArrow hint, or a highlight over 0.9 wide and under 0.9 tall, puts the
			// arrow above or below. A highlight over 0.9 tall and under 0.9 wide always puts it
			// beside, even with the hint.
			var useHorz = hints.has(TutorHint.verticalArrow);
			if (! useHorz) {
				if (vmm.xsize > vlimit && vmm.ysize < vlimit) {
					useHorz = true;
				}
			}
			if (useHorz && vmm.ysize > vlimit && vmm.xsize < vlimit) {
				useHorz = false;
			}

			if (useHorz) {
				// Highlight in the upper half: the arrow sits below it, rotated 90 degrees, and
				// bobs from orig down to orig - 2r, with max nearest the hole.
				if (pivot.y > 0.5f) {
					var orig = vmm.min.y - arrowRadInViewport.y;
					var center = vmm.xcenter;
					var step = 2 * arrowRadInViewport.y;
					mmArrow.max.y= orig;
					mmArrow.min.y=orig - step;
					mmArrow.min.x=mmArrow.max.x = center;
					rt.localRotation = Quaternion.Euler(0,0,90);
				} else {
					var orig = vmm.max.y + arrowRadInViewport.y;
					var center = vmm.xcenter;
					var step = 2 * arrowRadInViewport.y;
					mmArrow.max.y = orig;
					mmArrow.min.y = orig + step;
					mmArrow.min.x = mmArrow.max.x = center;
					rt.localRotation = Quaternion.Euler(0,0,-90);
				}
			} else {
				// Highlight in the right half: the arrow sits left of it. A highlight centred at
				// (0.7, 0.3) puts it at vmm.min.x - r, bobbing out to vmm.min.x - 3r.
				if (pivot.x > 0.5f) {
					var orig = vmm.min.x -  arrowRadInViewport.x;
					var center = vmm.ycenter;
					var step = 2 * arrowRadInViewport.x;
					mmArrow.max.x= orig;
					mmArrow.min.x = orig - step;
					mmArrow.min.y = mmArrow.max.y = center;
					rt.localRotation = Quaternion.Euler(0,0,0);
				} else {
					var orig = vmm.max.x +  arrowRadInViewport.x;
					var center = vmm.ycenter;
					var step = 2 * arrowRadInViewport.x;
					mmArrow.max.x = orig;
					mmArrow.min.x = orig + step;
					mmArrow.min.y = mmArrow.max.y = center;
					rt.localRotation = Quaternion.Euler(0,0,180);
				}
			}
		}
	}
		
	/// <summary>
	/// Centre of the blocker with the largest area; on equal areas the earlier check wins, so BR
	/// beats the others.
	/// </summary>
	private Vector2 centerOfLargestBlocker() {
		var blocker = mmBR;
		var maxarea = blocker.area;
		var curarea = mmTR.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			blocker = mmTR;
		}
		curarea = mmTL.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			blocker = mmTL;
		}
		curarea = mmBL.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			blocker = mmBL;
		}
		return blocker.center;	
	}

	/// <summary>
	/// Like centerOfLargestBlocker, but returns that blocker's outer screen corner; ties go to BR.
	/// </summary>
	private Vector2 featureOfLargestBlocker() {
		var pivot = mmBR.lowerRight;
		var maxarea = mmBR.area;
		var curarea = mmTR.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			pivot = mmTR.upperRight;
		}
		curarea = mmTL.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			pivot = mmTL.upperLeft;
		}
		curarea = mmBL.area;
		if (curarea > maxarea) {
			maxarea = curarea;
			pivot = mmBL.lowerLeft;
		}
		return pivot;
	}

	private Step makeWelcomeStep() {
		// An empty Step, with no desc, onLoad or SubSteps, added to the list and returned for the
		// caller to fill.
		var step = new Step();
		steps.Add(step);
		return step;
	}

	private void restart() {
		idxStep = 0;
		// stepsBegin replaces idxStep with the saved index, so the 0 set here does not decide the
		// start.
		stepsBegin();
	}

	public void sample() {
		steps = new List<Step>();
		addSteps();
		restart();
	}

	private void addSteps() {
		// The order of these calls is the order of the tutorial's steps.
		controller.ClubScreenVC.tutorAddSteps(this);
		controller.StandingScreenVC.tutorAddSteps(this);
		controller.FixtureScreenVC.tutorAddSteps(this);
		controller.SquadScreenVC.tutorAddSteps(this);
		controller.TrainingScreenVC.tutorAddSteps(this);
		controller.TransferScreenVC.tutorAddSteps(this);
		controller.FinanceScreenVC.tutorAddSteps(this);
	}

	/// <summary>
	/// The descriptions of the steps that apply now, as sample() makes them: the fixture and
	/// transfer steps depend on the game state. A running step list is left as it is.
	/// </summary>
	public static List<string> gatherTutorialStepInfo() {
		var tutor = GameManager.instance.viewManager.mainCanvasTutor.GetComponent<Tutor>();
		var running = tutor.steps;
		tutor.steps = new List<Step>();
		tutor.addSteps();
		var infos = tutor.steps.Select(e => e.desc).ToList();
		tutor.steps = running;
		return infos;
	}

	public static void moveToView(ViewType viewTo, Action onMove) {
		var m = GameManager.instance;

		// Popups are cleared even when no view change is needed.
		m.popupManager.removeAllPopups();
		if (viewTo == m.viewManager.currentViewType) {
			onMove();
		} else {
			delayUntilViewChange(viewTo, onMove);
		}
	}

	/// <summary>
	/// With doChange false, it waits for the user to switch views. ViewType.Any fires on the next
	/// view change of any kind and never requests one.
	/// </summary>
	public static void delayUntilViewChange(ViewType type, Action fnDelayed, bool doChange = true) {
		var m = GameManager.instance;
		var vm = m.viewManager;

		if (vm.currentViewType == type) {
			fnDelayed();
			return;
		}

		ViewManager.ViewChangedDelegate fn = null;
		// The handler unsubscribes itself the first time its condition holds, so fnDelayed runs
		// once.
		fn = ((next, prev) => {
			if (type == ViewType.Any || vm.currentViewType == type) {
				vm.onViewChanged -= fn;
				fnDelayed();
			}
		});
		vm.onViewChanged += fn;

		if (doChange && type != ViewType.Any) {
			vm.changeView(type);
		}
	}

	public static void injectViewChange(Button btn, UnityAction fn) {
		// fn stays on the button until the next view change, which also clears all popups.
		btn.onClick.AddListener(fn);
		moveToView(ViewType.Any, () => {
			btn.onClick.RemoveListener(fn);
		});
	}

	public static void injectOnce(Button btn, UnityAction once) {
		UnityAction fn = null;
		// The listener removes itself after once runs; adding several to one button stacks them,
		// and each fires once.
		fn = (() => {
			once();
			btn.onClick.RemoveListener(fn);
		});
		btn.onClick.AddListener(fn);
	}

	public static void injectOnce(Toggle btn, UnityAction<bool> once) {
		UnityAction<bool> fn = null;
		fn = ((k) => {
			once(k);
			btn.onValueChanged.RemoveListener(fn);
		});
		btn.onValueChanged.AddListener(fn);
	}

	public static void launchTutor(bool removePopups = false) {
		var m = GameManager.instance;
		var vm = m.viewManager;
		var obj = vm.mainCanvasTutor.gameObject;
		if (removePopups) {
			var pm = m.popupManager;
			pm.removeAllPopups();
		}
		// The object must be active before sample() runs the first step's onLoad.
		obj.SetActive(true);
		var tutor = obj.GetComponent<Tutor>();
		tutor.sample();
	}

	private enum BlockerState {
		/// <summary>
		/// block keeps the screen fully covered (k = 0) and safe keeps the hole open (k = 1);
		/// fadeIn and fadeOut move between them over durMax.
		/// </summary>
		fadeIn, fadeOut, block, safe
	}

	/// <summary>
	/// Stored inverted: 0, or no key, means not yet presented, so true is written as 0. This setter
	/// does not call Save; the later prefsIdxStep write does, which also stores this flag.
	/// </summary>
	public static bool isNotPresented { 
		get {
			return (0 == PlayerPrefs.GetInt(prefsModeKey, 0));
		} 
		set {
			PlayerPrefs.SetInt(prefsModeKey, value ? 0 : 1);
		}
	}

	public static int prefsIdxStep {
		get {
			return PlayerPrefs.GetInt(prefsStepKey, 0);
		}
		set {
			PlayerPrefs.SetInt(prefsStepKey, value);
			// Written to disk on every step change, so progress survives a quit partway through.
			PlayerPrefs.Save();
		}
	}
}
