/*
 * Holds references to a lineup row's name and number texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.matchscreen
{
    public class MatchLineupListItem : MonoBehaviour
    {
        public Text nameTxt;
        public Text numberTxt;
    }
}
