/*
 * A popup for upgrading a building that holds references to its buttons, image and texts.
 * OnDestroy clears the listeners on both the close button and the build button.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.ground;


namespace view.popup
{
    public class UpgradeBuildingPopupVP : MonoBehaviour, IViewPresenter
    {
        public Button closeBtn;
        public Button buildBtn;

        public Image stadImg;

        public Image timeImg;

        public Text titleTxt,stadTitleTxt;
        public Text descTxt, buildtimeTxt;
        public Text moneyTxt;

        public void init(BaseBuilding buildingData)
        {
        }

        void OnDestroy()
        {
            closeBtn.onClick.RemoveAllListeners();
            buildBtn.onClick.RemoveAllListeners();
        }
    }
}
