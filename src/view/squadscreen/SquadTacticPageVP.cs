/*
 * Lets the player edit a team Strategy through sliders and tells a listener when the edits differ
 * from the strategy as it was loaded. init binds each slider to a handler that maps its value to a
 * localized label and a Strategy field. updatePage then takes the strategy, snapshots a deep copy
 * and moves the sliders to match. After each edit, onAnySliderChanged compares the snapshot with
 * the live strategy and raises onTacticChanged only while they differ. The offside and counter
 * controls act as on/off toggles driven by pointer release rather than by value changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using model.data.team;

namespace view.squadscreen
{
	public class SquadTacticPageVP : MonoBehaviour, IViewPresenter
	{
		public delegate void SquadTacticEvent();
		/// <summary>
		/// Raised after each edit that leaves the strategy different from the loaded snapshot, so
		/// it can fire many times in a row; an edit that restores the original raises nothing.
		/// </summary>
		public SquadTacticEvent onTacticChanged;
		
		public Text attackTxt;
		public Text mentalityTxt;
		public Text mentalityValueTxt;
		public Slider mentalitySlider;
		
		public Text focusPassTxt;
		public Text focusPassValueTxt;
		public Slider focusPassSlider;
		
		public Text passStyleTxt;
		public Text passStyleValueTxt;
		public Slider passStyleSlider;
		
		public Text forceCounterTxt;
		public Text forceCounterValueTxt;
		public Slider forceCounterSlider;	
		
		public Text defenceTxt;
		public Text pressTxt;
		public Text pressValueTxt;
		public Slider pressSlider;
		
		public Text tackleTxt;
		public Text tackleValueTxt;
		public Slider tackleSlider;		
		
		public Text markTxt;
		public Text markValueTxt;
		public Slider markSlider;		

		public Text offsideTxt;
		public Text offsideValueTxt;
		public Slider offsideSlider;	

		/// <summary>
		/// Exposes the same object passed to updatePage, not a copy, so every slider edit is
		/// visible to whoever supplied it.
		/// </summary>
		public Strategy strategy { get { return _strategy; } }
		private Strategy _strategy;
		/// <summary>
		/// Deep copy taken in updatePage, used only as the baseline for change detection.
		/// </summary>
		private Strategy _orginalStrategy;
		
		/// <summary>
		/// Label keys indexed by the truncated slider value, so each slider's range must stay
		/// within its array: mentality 0 to 4, pass style 0 to 2, press 0 to 1.
		/// </summary>
		private string[] _mentalityValues = {"ATTACKING_OPTION_1", "ATTACKING_OPTION_2",
											"ATTACKING_OPTION_3", "ATTACKING_OPTION_4",
											"ATTACKING_OPTION_5"};
		private string[] _focusPassingValues = {"PASSING_OPTION_1", "PASSING_OPTION_2",
											"PASSING_OPTION_3", "PASSING_OPTION_4",
											"PASSING_OPTION_5"};
		private string[] _passStyleValues = {"PASS_STYLE_OPTION_1", "PASS_STYLE_OPTION_2",
											"PASS_STYLE_OPTION_3"};
		
		private string[] _pressValues = {"PRESS_OPTION_1", "PRESS_OPTION_2"} ;
		
		private string[] _tackleValues = {"TACKLE_OPTION_1", "TACKLE_OPTION_2",
											"TACKLE_OPTION_3"};
		
		private string[] _markValues = {"MARK_OPTION_1", "MARK_OPTION_2"} ;

		// Mono Funcs

		public void init() 
		{			
			sliderBinder(mentalitySlider, mentalityTxt, "TEAM_MENTALITY", onMentalityChanged);
			sliderBinder(focusPassSlider, focusPassTxt, "FOCUS_PASS", onFocusPassChanged);
			sliderBinder(passStyleSlider, passStyleTxt, "PASS_STYLE", onPassStyleChanged);	
			sliderBinder(pressSlider, pressTxt, "PRESSING_STYLE", onPressChanged);		
			sliderBinder(tackleSlider, tackleTxt, "TACKLING_STYLE", onTackleChanged);		
			sliderBinder(markSlider, markTxt, "MARKING_STYLE", onMarkChanged);		
			
			// These two sliders react on pointer release through an EventTrigger that must already
			// be on the slider object, since GetComponent is used. The toggle runs before the
			// change check so the check sees the new flag.
			EventTrigger.Entry counterEntry = new EventTrigger.Entry();
			counterEntry.eventID = EventTriggerType.PointerUp;
			counterEntry.callback.AddListener( (eventData) => { onForceCounterChanged(); onAnySliderChanged();} );
			forceCounterSlider.GetComponent<EventTrigger>().triggers.Add(counterEntry);			
			
			forceCounterTxt.text = LocalizationManager.instance.translate("FORCE_COUNTER");
			
			
			EventTrigger.Entry offsideEntry = new EventTrigger.Entry();
			offsideEntry.eventID = EventTriggerType.PointerUp;
			offsideEntry.callback.AddListener( (eventData) => { onOffsideTrapChanged(); onAnySliderChanged(); } );
			offsideSlider.GetComponent<EventTrigger>().triggers.Add(offsideEntry);			
			
			offsideTxt.text = LocalizationManager.instance.translate("OFFSIDE_TRAP");
		}

		void OnDestroy()
		{
			onTacticChanged = null;
			mentalitySlider.onValueChanged.RemoveAllListeners();
			focusPassSlider.onValueChanged.RemoveAllListeners();
			passStyleSlider.onValueChanged.RemoveAllListeners();
			forceCounterSlider.onValueChanged.RemoveAllListeners();
			pressSlider.onValueChanged.RemoveAllListeners();
			tackleSlider.onValueChanged.RemoveAllListeners();
			markSlider.onValueChanged.RemoveAllListeners();
			offsideSlider.onValueChanged.RemoveAllListeners();
		}
		
		/// <summary>
		/// init must have run first so that setting the slider values reaches the handlers. Unity
		/// fires onValueChanged only when a value actually changes, so a label whose slider already
		/// holds that value keeps its old text.
		/// </summary>
		public void updatePage(Strategy strategy)
		{		
			_strategy = strategy;
			// The snapshot is taken before the sliders move, so the handler callbacks triggered
			// below write back identical values and the comparison finds no difference.
			_orginalStrategy = _strategy.DeepClone();
			
			mentalitySlider.value = _strategy.attack;
			focusPassSlider.value = _strategy.passing;
			passStyleSlider.value = _strategy.passing_style;
			pressSlider.value = _strategy.pressing;
			tackleSlider.value = _strategy.tackling;
			markSlider.value = _strategy.marking;
			
			// Toggle sliders carry the booleans as 1 or 0; their labels are set only by the
			// pointer-release handlers.
			if(_strategy.offside)  offsideSlider.value = 1;
			else offsideSlider.value = 0;

			if(_strategy.counter) forceCounterSlider.value = 1;
			else forceCounterSlider.value = 0;
		}		


		private void sliderBinder(Slider slider,
		                          Text titleTxt,
		                          string title, 
		                          UnityAction<float> valueChangeCallback)
		{
			// Listener order matters: a UnityEvent calls listeners in the order they were added,
			// so the field-specific callback writes into the strategy before onAnySliderChanged
			// compares it.
			slider.onValueChanged.AddListener(valueChangeCallback);
			slider.onValueChanged.AddListener(onAnySliderChanged);
			titleTxt.text = LocalizationManager.instance.translate(title);
		}
		
		/// <summary>
		/// The default argument lets this serve both as a float slider listener and as a plain call
		/// from the toggle triggers.
		/// </summary>
		private void onAnySliderChanged(float value = 0)
		{
			if (onTacticChanged != null)
			{
				// Compares the JSON text of both strategies, so any field difference the
				// serializer emits counts as a change.
				if(SimpleJSONSerializer.serialize(_orginalStrategy).ToString() != SimpleJSONSerializer.serialize(_strategy).ToString())
				{
					onTacticChanged();
				}
			}
		}
		
		private void onOffsideTrapChanged()
		{
			// Flips from the slider's current value rather than from where the pointer was
			// released: 0 becomes 1 and ON, anything else becomes 0 and OFF.
			if(offsideSlider.value == 0)
			{
				offsideSlider.value = 1;
				offsideValueTxt.text = LocalizationManager.instance.translate("ON");
				_strategy.offside = true;
			}
			else
			{
				offsideSlider.value = 0;
				offsideValueTxt.text = LocalizationManager.instance.translate("OFF");
				_strategy.offside = false;
			}
		}
		
		private void onForceCounterChanged()
		{
			if(forceCounterSlider.value == 0)
			{
				forceCounterSlider.value = 1;
				forceCounterValueTxt.text = LocalizationManager.instance.translate("ON");
				_strategy.counter = true;
			}
			else
			{
				forceCounterSlider.value = 0;
				forceCounterValueTxt.text = LocalizationManager.instance.translate("OFF");
				_strategy.counter = false;
			}
		}
		
		private void onPressChanged(float value)
		{
			// The float is truncated to an index. A value of 1 shows PRESS_OPTION_2 translated and
			// stores pressing = 1, and a value past the array's end throws.
			pressValueTxt.text = LocalizationManager.instance.translate(_pressValues[(int)value]);
			_strategy.pressing = (int)value;
		}
		
		private void onTackleChanged(float value)
		{
			tackleValueTxt.text = LocalizationManager.instance.translate(_tackleValues[(int)value]);
			_strategy.tackling = (int)value;
		}
		
		private void onMarkChanged(float value)
		{
			markValueTxt.text = LocalizationManager.instance.translate(_markValues[(int)value]);
			_strategy.marking = (int)value;
		}
		
		private void onMentalityChanged(float value)
		{
			// A value of 2 selects ATTACKING_OPTION_3 and stores attack = 2.
			mentalityValueTxt.text = LocalizationManager.instance.translate(_mentalityValues[(int)value]);
			_strategy.attack = (int)value;
		}
		
		private void onFocusPassChanged(float value)
		{
			focusPassValueTxt.text = LocalizationManager.instance.translate(_focusPassingValues[(int)value]);
			_strategy.passing = (int)value;
		}
		
		private void onPassStyleChanged(float value)
		{
			passStyleValueTxt.text = LocalizationManager.instance.translate(_passStyleValues[(int)value]);
			_strategy.passing_style = (int)value;
		}
	}
}
