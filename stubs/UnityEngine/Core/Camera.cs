// Stand-in for Unity's UnityEngine.Camera, Canvas and CanvasGroup. The camera draws nothing; it is a perspective camera
// (60 degree field of view) on the 1280x720 screen whose point conversions follow its transform.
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

		float TanHalf => (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2f);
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

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}
}
