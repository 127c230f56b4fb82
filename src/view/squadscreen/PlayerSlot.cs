/*
 * Handles a player entry outside the pitch that can be tapped or dragged onto it. show has to run
 * first: it looks up the player through SquadFormationPageVP, draws the position indicator and
 * fills the SquadPlayer. FixedUpdate and OnPointerUp both read the Player it stores. Holding past
 * dragActivateTime starts a ghost drag unless the player is blocked. A quick, still tap opens the
 * player detail popup, and drops are handed to onDropOverPlayerSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using view.common;
using model.data.team;



/**************NAMESPACE*****************/
namespace view.squadscreen
{  // namespace start

/**************CLASS*****************/
public class PlayerSlot : MonoBehaviour, IDropHandler, IPointerDownHandler, IPointerUpHandler {

/*************FIELDS**************/
public int playerId = -1;
[HideInInspector]
public float dragActivateTime;
public PlayerPositionIndicator positionIndicator;
public Image pressedImg;

private bool _isPointerDown = false;
private float _selectionTime = 0;
private SquadPlayer _squadPlayer;
private Vector3 _mouseDownPos;
private Player _playerData;

/*************UNITY FUNCTION**************/
void Awake()
{
    // 0.3 seconds separates a tap from a drag, the same delay the pitch slots use.
    this.dragActivateTime = 0.3f;
    this._squadPlayer = this.GetComponent<SquadPlayer>();
}

/**************PUBLIC FUNCTION****************/
public void show()
{
    SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
    this._playerData = formationPage.getPlayerById(this.playerId);
    this.positionIndicator.show(this._playerData.positions);
    this._squadPlayer.playerId = this.playerId;
    this._squadPlayer.refresh();
}


void FixedUpdate()
{
    if(this._isPointerDown && Time.time-this._selectionTime>=this.dragActivateTime)
    {
        // The flag is cleared before the availability check, so a blocked player isn't checked
        // again on every fixed step.
        this._isPointerDown = false;
        // A player is blocked if flagged unable or if the id is listed as unavailable for either
        // the home or the visitor side of the current match.
        bool unable = this._playerData.unable || (GameManager.instance.matchProxy.match.home_unavailable.Contains(this._playerData.id)
                                                || GameManager.instance.matchProxy.match.visitor_unavailable.Contains(this._playerData.id));
        if(unable) { return; }
        SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
        formationPage.createGhost(this.playerId);
    }
}

void OnDestroy()
{
}

/***********INTERFACE IMPLEMENTATION***********/
public void OnDrop(PointerEventData eventData)
{
    SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
    formationPage.onDropOverPlayerSlot(this.gameObject.GetComponent<PlayerSlot>());
}

public void OnPointerDown(PointerEventData eventData)
{
    this._selectionTime = Time.time;
    this._isPointerDown = true;
    this._mouseDownPos = Input.mousePosition;
    this.pressedImg.gameObject.SetActive(true);
}

public void OnPointerUp(PointerEventData eventData){
    this._isPointerDown = false;
    // A tap needs under 10 pixels of movement, a release before the drag delay, and stored player
    // data whose id isn't -1.
    if(Vector3.Distance(this._mouseDownPos, Input.mousePosition)<10 && (Time.time-this._selectionTime)<this.dragActivateTime && this._playerData.id!=-1)
    {
        controller.popup.PlayerDetailPopupVC popupVC = new controller.popup.PlayerDetailPopupVC();
        popupVC.playerId = this._playerData.id;
        GameManager.instance.popupManager.show(popupVC, false);
    }
    this.pressedImg.gameObject.SetActive(false);
}

}// class end

}// namespace end
