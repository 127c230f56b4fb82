using UnityEngine;
using UnityEngine.EventSystems;

 /// <summary>
 /// Orbits the camera around lookAtPos while the player drags. It runs in LateUpdate so it moves
 /// after anything that changed this frame.
 /// </summary>
 public class OrbitCam : MonoBehaviour
	{
		public Vector3 lookAtPos = new Vector3();
		public Vector3 camDesiredAngle = new Vector3(); //카메라가 보는 방향
		public Vector3 camCurrAngle = new Vector3(); //현재 카메라 각도
		public float distanceOffSet; //거리 계산을 위한 오프셋
		public float highOffSet;// 높이 계산을 위한 오프셋

		public float sensitivity;

		Camera _cam;
		Vector3 _camBeganAngle = new Vector3(); //카메라 방향값을 저장해둘 벡터
		Vector3 _camCurrentLookAtPos = new Vector3();
		Vector3 _mouseBeganPos = new Vector3(); //마우스 온/터치 시작 위치
		// SmoothDamp's angular speeds (degrees per second), kept from frame to frame.
		float _velY;
		float _velX;

		bool _isStartedOverGUI = false;

		void Awake()
		{
			_cam = this.gameObject.GetComponent<Camera>(); //카메라 컴포넌트

			_camCurrentLookAtPos = lookAtPos;
		}

		void LateUpdate()
		{
			//마우스를 클릭했을 때
			if (Input.GetMouseButtonDown(0))
			{
				// Each press resets all angles to zero, so a drag measures the turn from where the
				// press began, not an absolute heading.
				applyAngleAsCurrent();

				//해당 위치에 터치가 들어왔을때

				if (Input.touchCount > 0)
				{
					// A drag that starts over UI is ignored until release, so using a panel never
					// turns the camera.
					_isStartedOverGUI = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);

				}
				else
				{
					_isStartedOverGUI = EventSystem.current.IsPointerOverGameObject();
				}

			}
			else if (Input.GetMouseButtonUp(0))
			{
				//마우스를 클릭하고있지 않을 때

				_isStartedOverGUI = false;
			}
			else if (Input.GetMouseButton(0) && !_isStartedOverGUI)
			{
				calcDesiredAngle();
			}

			//SmoothDamp 벡터,각도 의 부드러운 움직임

			// The angles rotated last frame; the camera turns by the step SmoothDamp takes from them.
			float lastY = camCurrAngle.y;
			float lastX = camCurrAngle.x;

			Vector3 emptyVel = new Vector3();
			_camCurrentLookAtPos = Vector3.SmoothDamp(_camCurrentLookAtPos, lookAtPos, ref emptyVel, 0.1f);

			_cam.transform.LookAt(_camCurrentLookAtPos); // 카메라를 obj에 향하게 설정
			
			camCurrAngle.y = Mathf.SmoothDamp(camCurrAngle.y, camDesiredAngle.y, ref _velY, 0.1f);
			_cam.transform.RotateAround(lookAtPos, new Vector3(0, 1, 0), camCurrAngle.y - lastY);
			
			camCurrAngle.x = Mathf.SmoothDamp(camCurrAngle.x, camDesiredAngle.x, ref _velX, 0.1f);
			_cam.transform.RotateAround(lookAtPos, new Vector3(1, 0, 0), camCurrAngle.x - lastX);

			
			// Each frame the camera closes a tenth of the gap to distanceOffSet along its facing.
			// For example, distance 30 and offset 10 moves it 2 units forward.
			float distance = Vector3.Distance(_cam.transform.position, lookAtPos);
			_cam.transform.Translate(Vector3.forward * ((distance - distanceOffSet) / 10));

			// Height eases the same way, along the camera's own up axis. For example, y 5 and
			// highOffSet 15 moves it up 1.
			_cam.transform.Translate(Vector3.up * ((highOffSet - _cam.transform.position.y) / 10));
			
		}

		public void applyAngleAsCurrent() //마우스/터치 시작 위치를 저장하고 카메라 각도를 초기화
		{
			_mouseBeganPos = Input.mousePosition;

			_camBeganAngle = new Vector3(); //카메라 각도 방향값
			camDesiredAngle = new Vector3();
			camCurrAngle = new Vector3(); //현재 카메라 각도
			_velY = _velX = 0f;
		}

		public void calcDesiredAngle()
		{
			// Horizontal drag is taken as a fraction of screen width. For example, a 250 px left
			// drag on a 1000 px screen with sensitivity 360 gives 90 degrees. The % 360 keeps the
			// result between -360 and 360.
			camDesiredAngle.y = (_camBeganAngle.y + ((_mouseBeganPos.x - Input.mousePosition.x) / _cam.pixelWidth) * sensitivity) % 360;
		}

		/// <summary>
		/// Since _camBeganAngle is only ever set to zero here, this is the size of camCurrAngle
		/// since the press.
		/// </summary>
		public float amountOfAngleChanged()               //카메라가 바뀌는 양을 return한다. 
		{
			return Vector3.Distance(_camBeganAngle, camCurrAngle);
		}
	}
