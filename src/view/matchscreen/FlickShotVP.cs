/*
 * Exposes three inspector-assigned buttons for the left, right and middle sides; the class has no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using model.data;

namespace view.matchscreen
{
    public class FlickShotVP : MonoBehaviour
    {

#pragma warning disable 0169, 0414

		public Button leftSideBtn;
        public Button rightSideBtn;
        public Button middleSideBtn;

        
#pragma warning restore 0169, 0414
    }
}
