/*
 * Fills a building upgrade panel with data for one building and its next level, and switches
 * between two layouts. The panel must be active before show is called. Finished buildings with a
 * next level get a tall layout with price, next description and a thumbnail loaded in a coroutine.
 * Buildings still upgrading get the quick-complete price and timer. Otherwise the compact layout
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.ground
{
    public class UpgradePanelVP : MonoBehaviour
    {
        [HideInInspector]
        public model.data.ground.BaseBuilding buildingData;

        public Button upgradeBtn;
        public Button quickCompleteBtn;
        public Button closeBtn;

        public Text levelTxt;
        public Text descTxt;
        public Text titleTxt;
        public Text upgradedDescTxt;

        public Image thumbImg;
        public Image upgradeBackImg;

        public Slider timerSlider;

        void Awake()
        {
            closeBtn.onClick.AddListener(() =>
            {
                // Returns to the ground scene's sub menu for the building type stored by the last
                // show, then hides this panel.
                FindObjectOfType<GroundSceneVP>().subMenu.show(this.buildingData.type);
                this.gameObject.SetActive(false);
            });
        }

        public void show(model.data.ground.BaseBuilding building, bool isCompleted)
        {
            // Cancels a thumbnail load left from an earlier show, so an old image cannot land in
            // thumbImg after the content changes.
            StopAllCoroutines();
            // An inactive panel is left untouched; the activeInHierarchy check below depends on
            // the panel being active here.
            if (!this.gameObject.activeInHierarchy)
                return;

            buildingData = building;

            this.levelTxt.text = "LEVEL".Translate() + "\n" + building.level;
            this.descTxt.text = building.desc;
            this.titleTxt.text = building.title;

            // Looks up the next level's data; null means the building has no further upgrade.
            model.data.ground.BaseBuilding nextUpgradeBuilding = GameManager.instance.groundProxy.findBuilding(building.type, building.level + 1);

            if (isCompleted)
            {
                this.quickCompleteBtn.gameObject.SetActive(false);
                this.timerSlider.gameObject.SetActive(false);
                if (nextUpgradeBuilding != null)
                {   
                    // Tall layout with room for the upgrade preview.
                    transform.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 1026);
                    this.upgradeBtn.gameObject.SetActive(true);
                    this.upgradeBtn.transform.Find("priceTxt").GetComponent<Text>().text = nextUpgradeBuilding.require.money.ToString().ToFormatedDigit();
                    upgradedDescTxt.text = nextUpgradeBuilding.desc;
                    this.upgradeBackImg.gameObject.SetActive(true);
                    this.thumbImg.gameObject.SetActive(true);
                    StartCoroutine(UIHelper.instance.loadStadThumb(nextUpgradeBuilding, this.thumbImg, null));
                }
                else
                {
                    this.upgradeBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                this.upgradeBtn.gameObject.SetActive(false);
                this.quickCompleteBtn.gameObject.SetActive(true);
                this.timerSlider.gameObject.SetActive(true);
                this.quickCompleteBtn.transform.Find("priceTxt").GetComponent<Text>().text = building.quick_require.token.ToString();
            }

            // Reached both while an upgrade is running and at the last level; it shrinks the panel
            // to 625 high and clears the preview.
            if (!this.upgradeBtn.gameObject.activeInHierarchy)
            {
                transform.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 625);
                this.upgradeBackImg.gameObject.SetActive(false);
                this.thumbImg.gameObject.SetActive(false);
                upgradedDescTxt.text = string.Empty;
            }
        }

        void OnDestroy()
        {
            StopAllCoroutines();
            this.upgradeBtn.onClick.RemoveAllListeners();
            this.quickCompleteBtn.onClick.RemoveAllListeners();
            this.closeBtn.onClick.RemoveAllListeners();
        }
    }
}
