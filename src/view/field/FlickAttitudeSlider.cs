/*
 * Turns a drag around a dial into an angle. While a press that began within hitRange pixels of the
 * dial's screen position is held, the angle swept since the press is added to the angle saved at
 * the press. The result is clamped to 0–45 degrees, shown on a rotated bar and a rounded label,
 * and reported through onChanged.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace view.field
{
    public class FlickAttitudeSlider : MonoBehaviour
    {
        /// <summary>
        /// Receives the clamped new angle and the angle saved at the start of the current press,
        /// not the value from the previous call.
        /// </summary>
        public delegate void CHANGED_DELEGATE(float newAngle, float oldAngle);
        public CHANGED_DELEGATE onChanged;

        /// <summary>
        /// Radius in screen pixels around the dial centre.
        /// </summary>
        public int hitRange = 200;

        public Camera cam;
        public Text angleTxt;
        public Transform angleBar;

        public float angle
        {
            get
            {
                return _barAngle;
            }
        }

        private Vector3 _pos;
        private float _dir;
        private float _barAngle;
        /// <summary>
        /// Angle at the start of the current press. Each Update adds the whole sweep since the
        /// press to it rather than per-frame changes.
        /// </summary>
        private float _oldAngle;
        private Vector3 _firstMousePos;
        private bool _isPressedOnDial;

        void Update()
        {
            if (!Input.GetMouseButton(0)) return;
            _pos = cam.WorldToScreenPoint(gameObject.transform.position);
            // Drags farther than hitRange pixels from the dial centre are ignored, including the
            // press itself, and so is a press begun farther away until it is released.
            if (Input.GetMouseButtonDown(0)) _isPressedOnDial = Vector3.Distance(_pos, Input.mousePosition) <= hitRange;
            if (!_isPressedOnDial || Vector3.Distance(_pos, Input.mousePosition) > hitRange)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
			{
				_firstMousePos = Input.mousePosition;
                _oldAngle = _barAngle;
			}

			// Both angles are Atan2 results in degrees. A press right of centre (0°) dragged to
			// the top (90°) adds 90, which clamps to 45.
			float firstDir = (Mathf.Atan2((_firstMousePos - _pos).y, (_firstMousePos - _pos).x)) * 180 / Mathf.PI ;
			_dir = (Mathf.Atan2((Input.mousePosition - _pos).y, (Input.mousePosition - _pos).x)) * 180 / Mathf.PI ;

			_dir = _dir - firstDir;

			updateAngleBar(_oldAngle + _dir);
        }

        /// <summary>
        /// Public so other code can set the angle directly. FlickShotHUD sets 26 at startup.
        /// </summary>
        public void updateAngleBar(float barAngle)
        {
            _barAngle = barAngle;

            if (_barAngle < 0)
            {
                _barAngle = 0;
            }
            else if (_barAngle > 45)
            {
                _barAngle = 45;
            }
            angleBar.transform.rotation = Quaternion.AngleAxis(_barAngle, Vector3.forward);
            // System.Math.Round rounds halves to even by default, so 22.5 shows as 22.
            angleTxt.text = System.Math.Round(angle) + "°";

            // Also fires on direct calls, where the second argument is whatever the last press
            // saved, or 0 before any press.
            if (onChanged != null) onChanged(angle, _oldAngle);
            
        }

        void OnDestroy()
        {
            onChanged = null;
        }
    }
}
