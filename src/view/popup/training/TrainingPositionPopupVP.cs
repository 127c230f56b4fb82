/*
 * Shows the popup for training a player in a new position. updatePage fills in the jersey, stars,
 * name, attribute chart and token cost from the player and the training. It then picks a
 * description and the completion marks from the optional order. When an order is given, the
 * loader's TimerControl runs from the order's start and end times against server time, and onTimer
 * keeps the bar's fill equal to the timer's completed fraction. init has to run before updatePage
 * is called with an order, because init fetches that timer and subscribes onTimer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using model.data;
using model.data.training;
using model.data.team;
using view.common;
using view.popup.playerdetail;


/**************NAMESPACE*****************/
namespace view.popup.training
{  // namespace start

/**************CLASS*****************/
public class TrainingPositionPopupVP : MonoBehaviour {

/**************FIELDS*****************/
//References
[HideInInspector] public Button closeBtn;
public view.common.PopupBack popupBack;
public Button startBtn;
public ClubJersey jersey;
public Text nameTxt;
public Text descTxt;
public Text remainTimeTxt;
public Text accomDaysTxt;
public Text naturalDaysTxt;
public Text tokenTxt;
public Image progressImg;
public PlayerPositionIndicator positionIndicator;

public Image loaderBar;
public Image accomCompletedImg;
public Image naturalCompletedImg;

public Image competentCheckTick;
public Image accomCheckTick;
public Image naturalCheckTick;

public AttributeChart attChart;
public OverallQualityStar overallStarImg;

//Model
[HideInInspector] private PositionTraining _training;
[HideInInspector] private Order _order;
[HideInInspector] private Player _player;

private TimerControl _loaderTimer;

/**************UNITY FUNCTION*****************/
private void Awake()
{
	// closeBtn comes from the PopupBack rather than the inspector, and OnDestroy depends on it
	// having been set here.
	this.closeBtn = this.popupBack.closeBtn;
}

public void init()
{
	this._loaderTimer = this.loaderBar.GetComponent<TimerControl>();
	this._loaderTimer.onTimer += this.onTimer;
}

private void OnDestroy()
{
	this.closeBtn.onClick.RemoveAllListeners();
	this.startBtn.onClick.RemoveAllListeners();
}

/***************PUBLIC FUCNTION***************/
public void updatePage(Player player, PositionTraining training, Order order = null)
{
	this._player = player;
	this._training = training;
	this._order = order;
	this.tokenTxt.text = this._training.require.token.ToString();
	// The bar starts empty on each update; with no order it stays at 0, because no timer is
	// started.
	this.loaderBar.fillAmount = 0;
	this.attChart.usePlayerData(player);

	this.jersey.show(this._player.teamObj.clubObj.kit, this._player.number);
	this.overallStarImg.show(this._player.overall, this._player.quality);
	this.nameTxt.text = this._player.name;
	this.positionIndicator.show(this._player.positions);

	if(this._order != null)
	{
		this.competentCheckTick.gameObject.SetActive(true);
		this.startBtn.gameObject.SetActive(false);
		// The duration is end minus start, so an order starting at 1000 and ending at 865000 runs
		// for 864000 seconds (10 days), measured against server time instead of the device clock.
		this._loaderTimer.startTimer(this._order.start_time,this._order.end_time-this._order.start_time, GameManager.instance.settingsProxy.serverTime);
		var remainingTime = TimeSpan.FromSeconds(this._loaderTimer.remainingTime);
		// Only a fully elapsed timer gets the natural-position text and marks; from half way the
		// accomplished stage is shown, and below half the competent stage.
		if(this._loaderTimer.completedPercent == 1) 
		{
			this.descTxt.text = "TRAINING_POS_NATURAL".Translate(new string[]{training.position_type});
			this.accomCheckTick.gameObject.SetActive(true);
			this.naturalCompletedImg.gameObject.SetActive(true);
		}
		else if(this._loaderTimer.completedPercent >= 0.5f)
		{
			this.accomCheckTick.gameObject.SetActive(true);
			this.accomCompletedImg.gameObject.SetActive(true);
			// remainingTime.Days is whole days left with the fraction dropped, so 2.9 days shows
			// as 2.
			this.descTxt.text = "TRAINING_POS_ACCOMPLISHED".Translate(new string[]{training.position_type.ToString(),remainingTime.Days.ToString()});
		}
		else
		{
			this.descTxt.text = "TRAINING_POS_COMPETENT".Translate(new string[]{training.position_type.ToString(),remainingTime.Days.ToString()});

		}
	}
	else
	{
		var time = TimeSpan.FromSeconds(this._training.needs_time);
		this.descTxt.text = "TRAINING_POS_START".Translate(new string[]{this._training.position_type.ToString(),time.Days.ToString()});

	}
	// The accomplished milestone is half the total in whole days with integer division. For
	// example, needs_time 604800 is 7 days, giving 3 here and 7 for natural.
	this.accomDaysTxt.text = (TimeSpan.FromSeconds(this._training.needs_time).Days/2).ToString();
	this.naturalDaysTxt.text = TimeSpan.FromSeconds(this._training.needs_time).Days.ToString();
}

private void onTimer(TimerControl timer)
{
	this.loaderBar.fillAmount = timer.completedPercent;
}

}// class end

}// namespace end
