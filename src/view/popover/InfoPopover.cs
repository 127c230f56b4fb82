/*
 * Popover variant that only exposes a title and a description text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.popover
{
    public class InfoPopover : BasePopover
    {
        public Text titleTxt, descTxt;

        public InfoPopover()
        {
        }
    }
}
