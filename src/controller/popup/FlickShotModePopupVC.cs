/*
 * Popup for a flick shot drill mode that lists every player of the current team. The caller sets
 * gameMode, and forceToSelect if needed, before init, which passes the mode to the view before the
 * view's setup runs.
 */
using System.Linq;
using model.data.training;
using model.data.team;
using UnityEngine;
using view.popup;

namespace controller.popup
{
    public class FlickShotModePopupVC : BasePopupVC<FlickShotModePopupVP>, IPopupViewController
    {
        public SpecialTrainingType gameMode;
        
        /// <summary>
        /// When true, init hides the close button, so the popup has no dismiss control of its own.
        /// </summary>
        public bool forceToSelect;

        public FlickShotModePopupVC()
        {
            
        }

        #region IPopupViewController implementation

        public void init()
        {
            createView("FlickShotModePopup", false);

            view.closeBtn.onClick.AddListener(()=>
            {
                GameManager.instance.popupManager.removePopupById(getId());
            });

            // Assigned before view.init so the view's setup can use the mode.
            view.gameMode = gameMode;
            view.init();
            view.updatePage(GameManager.instance.playerProxy.getPlayersByTeamId(GameManager.instance.teamProxy.myCurrentTeam.id).Values.ToList());
        
            if (forceToSelect)
            {
                view.closeBtn.gameObject.SetActive(false);
            }
        }


        public void destroy()
        {
        }

        public PopupTypes getType()
        {
            return PopupTypes.FLICK_SHOT_MODE;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion
    }
}
