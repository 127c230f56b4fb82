/*
 * One club detail row: title text, value text and the name of the Club field it shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.clubscreen
{
	public class ClubScreenDetailListItem : MonoBehaviour {

		public Text titleTxt;
		public Text valueTxt;
		[HideInInspector]
		public string fieldName;

		// Use this for initialization
		void Start () {
	
		}
	
		void OnDestroy () 
		{

		}
	}
}
