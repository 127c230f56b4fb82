/*
 * Shows a dragged copy of a player that follows the pointer while the primary mouse button is held
 * and removes itself on release. Start stops the ghost from blocking raycasts, so drops reach the
 * slots under it. Start also turns off ScrollPaging on the squad screen so the drag doesn't swipe
 * pages, and loads the player into its SquadPlayer. On release, remove waits one frame, tells the
 * formation page the ghost is gone, turns paging back on and destroys the object.
 */
using System.Collections;
using UnityEngine;
using view.common;

/**************NAMESPACE*****************/
namespace view.squadscreen
{  // namespace start

/**************CLASS*****************/
public class PlayerGhost : MonoBehaviour {

/*************FIELDS***************/
[HideInInspector] public int playerId;
public static Vector2 touchDiff = new Vector2(60,60);

private SquadPlayer _squadPlayer;
private Coroutine _destroyCoru;

/*************UNITY FUNCTION*******************/
void Awake()
{
	this._squadPlayer = this.GetComponent<SquadPlayer>();
}

void Start()
{
    this.GetComponent<CanvasGroup>().blocksRaycasts = false;

    //disable formation screen to be swiped
    GameObject.FindObjectOfType<SquadScreenVP>().pageView.GetComponent<ScrollPaging>().enabled = false;
    this._squadPlayer.playerId = this.playerId;
    this._squadPlayer.refresh();
}

void Update()
{
    if(Input.GetMouseButton(0))
    {
        Vector3 mousePostion = Input.mousePosition;
        // ScreenToWorldPoint needs a depth; the ghost is placed 100 units in front of the main
        // camera.
        mousePostion.z = 100.0f; //distance of the plane from the camera
        this.gameObject.transform.localScale = Vector3.one*1.6f;
        this.gameObject.transform.position = Camera.main.ScreenToWorldPoint(mousePostion);
    }
    else
    {
        // Update keeps running until the object is destroyed, so this guard starts the removal
        // coroutine only once.
        if(this._destroyCoru==null)
            this._destroyCoru = this.StartCoroutine(this.remove());
    }
}

private IEnumerator remove()
{
    // The coroutine yields one frame before it notifies the formation page and tears down.
    yield return null;
    SquadFormationPageVP formationPage = GameObject.FindObjectOfType<SquadFormationPageVP>();
    formationPage.onGhostDestroyed();

    //enable formation screen to be swiped
    GameObject.FindObjectOfType<SquadScreenVP>().pageView.GetComponent<ScrollPaging>().enabled = true;
    GameObject.Destroy(this.gameObject);
}

}// class end

}// namespace end
