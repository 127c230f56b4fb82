/*
 * A popup that takes its close button from the shared PopupBack in Awake and clears that button's
 * listeners in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
#pragma warning disable 0108
namespace view.popup
{
    public class NotEnoughResourcesPopupVP : MonoBehaviour, IViewPresenter
    {      
		[HideInInspector]
		public Button closeBtn;
        public SimpleBtn actionBtn;
        public Text descTxt;
		public PopupBack popupBack;

        void Awake()
        {
            closeBtn    = popupBack.closeBtn;
        }

		void OnDestroy()
        {
            closeBtn.onClick.RemoveAllListeners();
        }
    }
}
