// Stand-in for Unity's UnityEngine.Camera, Canvas and CanvasGroup. The camera draws nothing; it is a perspective camera
// (60 degree field of view) on the 1920x1080 screen whose point conversions follow its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		const float FieldOfView = 60f;
		const float NearClipPlane = 0.3f;

		static readonly List<Camera> _cameras = new List<Camera>();

		Camera()
		{
			_cameras.Add(this);
		}

		// the enabled camera on an active object tagged MainCamera (or named "Main Camera")
		public static Camera main
		{
			get
			{
				Camera named = null;
				_cameras.RemoveAll(c => c._destroyed);
				foreach (Camera c in _cameras)
				{
					if (!c.isActiveAndEnabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (named == null && c.gameObject.name == "Main Camera") named = c;
				}
				return named;
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		internal float TanHalf => (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2f);
		float Aspect => (float)pixelWidth / pixelHeight;

		// camera-space direction (z = 1) through a screen point
		Vector3 ViewDirection(Vector3 screen)
		{
			float nx = screen.x / pixelWidth * 2f - 1f;
			float ny = screen.y / pixelHeight * 2f - 1f;
			return new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = ViewDirection(position);
			Transform t = transform;
			return new Ray(t.position + t.rotation * (d * NearClipPlane), t.rotation * d);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			return t.position + t.rotation * (ViewDirection(position) * position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			if (Math.Abs(local.z) < 1e-6f) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
			float nx = local.x / (local.z * TanHalf * Aspect);
			float ny = local.y / (local.z * TanHalf);
			return new Vector3((nx + 1f) / 2f * pixelWidth, (ny + 1f) / 2f * pixelHeight, local.z);
		}
	}

	// A root canvas given a camera is a Screen Space - Camera canvas: the engine keeps it its plane distance (an editor
	// value, 100 unless the prefab holds one) in front of the camera, facing it, scaled so the screen fills the view there.
	public sealed class Canvas : Behaviour
	{
		private float _planeDistance = 100f;
		private Camera _worldCamera;

		public Camera worldCamera
		{
			get => _worldCamera;
			set
			{
				_worldCamera = value;
				if (value == null || transform.parent != null) return;
				Transform cam = value.transform;
				transform.rotation = cam.rotation;
				transform.position = cam.position + cam.rotation * new Vector3(0f, 0f, _planeDistance);
				float scale = 2f * _planeDistance * value.TanHalf / Screen.height;
				transform.localScale = new Vector3(scale, scale, scale);
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}
}
