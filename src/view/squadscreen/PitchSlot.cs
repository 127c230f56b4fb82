/*
 * Handles one position slot on the formation pitch. Setting playerId writes the id into the shared
 * Formation entry and calls refresh. refresh switches between the empty and filled views and works
 * out how well the player suits the slot's role. Pressing and holding past dragActivateTime asks
 * SquadFormationPageVP for a drag ghost. A short, still tap opens the player detail popup. Drops
 * are handed to the formation page, which decides what moves where.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using model.data.team;


/**************NAMESPACE*****************/
namespace view.squadscreen
{  // namespace start

/**************CLASS*****************/
public class PitchSlot : MonoBehaviour, IDropHandler, IPointerDownHandler, IPointerUpHandler {

/*************FIELDS**************/
[HideInInspector] public Vector2 pos = Vector2.zero;
/// <summary>
/// This is shown in the empty state and used as the key into the position-strength tables, so it
/// must be set before a player is assigned.
/// </summary>
[HideInInspector] public string role = "empty!";
[HideInInspector] public Formation formation;

public RectTransform emptyState;
public RectTransform playerState;
public Text emptyRoleTxt;
public Image compabilityImg;
public Image pressedImg;

[HideInInspector] public float dragActivateTime;
[HideInInspector] public int positionStrength = 0;

/// <summary>
/// -1 means the slot is empty; refresh and OnPointerUp both test for it.
/// </summary>
private int _playerId = -1;
public int playerId
{
    get
    {
		return this._playerId;
    }
    set
    {
		this._playerId = value;
        // formation must be assigned before this setter runs, since each assignment writes
        // straight through to it.
        this.formation.player_id = value;

        this.refresh();
    }
}


private bool _isPointerDown = false;
private float _selectionTime = 0;
/// <summary>
/// One colour per positionStrength from 0 to 4; strengths of 5 and above use no colour and hide the
/// image instead.
/// </summary>
private string[] _compabilityColors = {"#C30000FF","#C35400FF","#C38500FF","#C3B500FF","#A0C300FF"};
private SquadPlayer _squadPlayer;
private Vector3 _mouseDownPos;

//relativePositionStrengh
private Dictionary<string,Dictionary<string,int>> relativePositionStrengths;

/*************UNITY FUNCTION**************/
void Awake()
{
	this.relativePositionStrengths = GameManager.instance.settingsProxy.data.position_strength_relations;
    this.dragActivateTime = 0.3f;
    this._squadPlayer = this.GetComponent<SquadPlayer>();
}

void FixedUpdate()
{
    // The check runs in FixedUpdate, and clearing _isPointerDown means one held press creates at
    // most one ghost.
    if(this._isPointerDown && Time.time-this._selectionTime>=this.dragActivateTime)
    {
        SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
        formationPage.createGhost(this.playerId);
        this._isPointerDown = false;
    }
}

void OnDestroy()
{
	
}

/**************PUBLIC FUNCTION****************/
public void clear()
{
    // Going through the property also resets the formation entry and redraws the empty state.
    this.playerId = -1;
}

private void refresh()
{
    if(this._playerId!=-1)
    {
        SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
        Player playerObj = formationPage.getPlayerById(this.playerId);
        this.playerState.gameObject.SetActive(true);
        this.emptyState.gameObject.SetActive(false);

        this._squadPlayer.playerId = this.playerId;
        this._squadPlayer.refresh();

        // If the player already plays this role, that position's own strength is used directly.
        int index = playerObj.positions.IndexOf(this.role);
        if(index>-1)
        {
            this.positionStrength = playerObj.position_strengths[index];
        }
        else
        {
            // Starting from 0 means a combination only counts if it beats zero.
            this.positionStrength = 0;
            string position;
            for(int i=0;i<playerObj.positions.Count;i++)
            {
                position = playerObj.positions[i];
                // Each of the player's positions adds its relation offset toward this role, and
                // the best result wins. For example, strength 3 with an offset of -1 gives 2.
                int relativeStrength = playerObj.position_strengths[i]+this.relativePositionStrengths[position][this.role];
                if(relativeStrength>this.positionStrength)
                {
                    this.positionStrength = relativeStrength;
                }
            }
        }
        

        if(this.positionStrength<5)
        {
            this.compabilityImg.gameObject.SetActive(true);
            Color color;
            ColorUtility.TryParseHtmlString(this._compabilityColors[this.positionStrength],out color);
            this.compabilityImg.color = color;
        }
        else
        {
            this.compabilityImg.gameObject.SetActive(false);
        }
    }
    else
    {
        this.playerState.gameObject.SetActive(false);
        this.emptyState.gameObject.SetActive(true);
        this.emptyRoleTxt.text = this.role;
    }
}

/***********INTERFACE IMPLEMENTATION***********/
public void OnDrop(PointerEventData eventData)
{
    SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
    formationPage.onDropOverPitchSlot(this.gameObject.GetComponent<PitchSlot>());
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
    // A tap counts only on a filled slot, with the pointer moved under 10 pixels and released
    // before the drag delay.
    if(this._playerId!=-1 && Vector3.Distance(this._mouseDownPos, Input.mousePosition)<10 && (Time.time-this._selectionTime)<this.dragActivateTime)
    {
        controller.popup.PlayerDetailPopupVC popupVC = new controller.popup.PlayerDetailPopupVC();
        popupVC.playerId = this._playerId;
        GameManager.instance.popupManager.show(popupVC, false);
    }
    this.pressedImg.gameObject.SetActive(false);
}

}// class end

}// namespace end
