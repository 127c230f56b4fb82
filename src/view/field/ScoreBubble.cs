/*
 * Points the bubble's billboard at the scene camera so the score faces the view.
 */
using UnityEngine;
using DG.Tweening;


namespace view.field
{
	public class ScoreBubble : MonoBehaviour {
	    public Camera                       cam;

	    private void Awake() {
	        cam = GameObject.FindObjectOfType<FlickShotSceneVP>().sceneCam;
	        GetComponent<view.common.BilboardFaceToCam>().cam = cam;
	    }
	}
}
