using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using controller.popup;

/// <summary>
/// Keeps open popups in show order, so the last entry is the topmost one.
/// </summary>
public class PopupManager
{
	//CLASS PROPERTIES
	public int lastPopupId = -1;
	public List<controller.popup.IPopupViewController> allPopups = new List<controller.popup.IPopupViewController>();

	
	//PUBLIC METHODS

	public PopupManager ()
	{
	}

	/// <summary>
	/// Ids come from a counter that only grows, starting at 0, and are never reused, so an id stays
	/// unique even after its popup is removed.
	/// </summary>
	public void show(controller.popup.IPopupViewController popup, bool removeSameTypedPopups = false) {
		DebugUtil.LogJS(string.Format("PopupManager show type: {0}", popup.getType().ToString()), DebugTags.CHECK_POINT);

		// Same-typed popups are removed before the new one gets its id, so a popup that is already
		// in the list loses its old entry first.
		if(removeSameTypedPopups) {
			removePopupsByType(popup.getType());
		}

		lastPopupId++;
		popup.setId(lastPopupId);
		allPopups.Add(popup);
		popup.init();
	}

	public void removePopupsByType(controller.popup.PopupTypes type) {
		DebugUtil.LogJS ("PopupManager removePopupsByType", DebugTags.CHECK_POINT);
		//remove all object we find by type
		List<controller.popup.IPopupViewController> foundPopups = allPopups.Where (popup => popup.getType () == type).ToList ();
		// Each match is destroyed and taken out of allPopups through removePopupById, which runs
		// over a copied list so the source list is not changed while it is being walked.
		foundPopups.ForEach (popup => removePopupById(popup.getId()));
		
		//remove from our objects list the objects we found by type
		allPopups.RemoveAll (popup => popup.getType () == type);
	}

	public void removeAllPopups() {
		DebugUtil.LogJS ("PopupManager removeAllPopups", DebugTags.CHECK_POINT);

		// This copy is needed because removePopupById removes items from allPopups while the loop
		// runs.
		List<controller.popup.IPopupViewController> allPopupsClone = new List<controller.popup.IPopupViewController> (allPopups);
		allPopupsClone.ForEach (popup => removePopupById(popup.getId()));
		allPopups.Clear ();
	}

	public void removePopupById(int id) {
		// An unknown id is ignored.
		controller.popup.IPopupViewController foundPopup = allPopups.Find(popup => popup.getId()==id);

		if (foundPopup != null) {
			DebugUtil.LogJS (string.Format("PopupManager removePopupById type: {0}", foundPopup.getType ().ToString()), DebugTags.CHECK_POINT);

			// Controller cleanup runs before its GameObject is destroyed.
			foundPopup.destroy();

			if (foundPopup.getView() != null) {
				GameObject.Destroy (foundPopup.getView());
			}

			allPopups.Remove (foundPopup);
		}
	}

	public List<controller.popup.IPopupViewController> getPopupsByType(controller.popup.PopupTypes type) {
		return allPopups.Where (popup => popup.getType() == type).ToList();
	}

	public controller.popup.IPopupViewController getPopupByCustomId(string customId) {
		return allPopups.Find(popup => popup.getCustomId()==customId);
	}

	public void updateLastPopup() {
		if (allPopups.Count > 0) {
			IPopupViewController lastPopUp = allPopups [allPopups.Count - 1];
			DebugUtil.LogJS (string.Format("PopupManager updateLastPopup type: {0}", lastPopUp.getType ().ToString()), DebugTags.CHECK_POINT);
			// Re-showing with same-type removal destroys every popup of that type, including this
			// one, then adds it back with a new id and calls init again.
			this.show (lastPopUp, true);
		}
	}

    /// <summary>
    /// Returns the last IPopupViewController and null if there are no popups left.
    /// 
    /// Makes it more safe to call getLastPopup so we don't need an index bounds check everywhere we use it.
    /// </summary>
    /// <returns>null or IPopupViewController</returns>
	public controller.popup.IPopupViewController getLastPopup() {
		if (allPopups.Count > 0) {
			return allPopups [allPopups.Count - 1];
		}
        else {
            return null;
        }
	}
}
