/*
 * Popover with title, description and token texts whose single button only closes it. The listener
 * added in Awake is removed again when the popover is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

namespace view.popover
{
    public class QuickFinishPopover : BasePopover
    {
        public Text titleTxt, descTxt, tokenTxt;
        public Button quickBtn;

        public QuickFinishPopover()
        {
        }

        void Awake()
        {
            this.quickBtn.onClick.AddListener(() =>
            {
                close();
            });
        }

        void OnDestroy()
        {
            this.quickBtn.onClick.RemoveAllListeners();
        }
    }
}
