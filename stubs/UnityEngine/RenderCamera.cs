// Stand-in for Unity's Camera (engine not on this machine): nothing is drawn, but screen and world points map through a pinhole or orthographic model.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static List<Camera> sAll = new List<Camera>();
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public Camera() { sAll.Add(this); }

		// The first live, enabled camera tagged MainCamera; a scene that is not here would hold one, so a blank one stands in for it.
		public static Camera main
		{
			get
			{
				sAll.RemoveAll(c => c == null || c.gameObject == null);
				foreach (Camera c in sAll)
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.transform.position = new Vector3(0, 1, -10);
				return go.AddComponent<Camera>();
			}
		}

		int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Screen point to camera-space offset at depth 1 (perspective) or the plane offset (orthographic).
		Vector3 Local(Vector3 p)
		{
			float nx = 2f * p.x / pixelWidth - 1f, ny = 2f * p.y / pixelHeight - 1f;
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector3(nx * h * aspect, ny * h, 1f);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 l = Local(p);
			if (orthographic) return new Ray(transform.position + r * new Vector3(l.x, l.y, nearClipPlane), r * Vector3.forward);
			Vector3 d = (r * l).normalized;
			return new Ray(transform.position + d * (nearClipPlane / Vector3.Dot(d, r * Vector3.forward)), d);
		}

		// p.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 l = Local(p);
			Vector3 c = orthographic ? new Vector3(l.x, l.y, p.z) : new Vector3(l.x * p.z, l.y * p.z, p.z);
			return transform.position + transform.rotation * c;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float s = orthographic || c.z == 0 ? 1f : c.z;
			float nx = c.x / (s * h * aspect), ny = c.y / (s * h);
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, c.z);
		}

		// Nothing is drawn: the target is cleared to opaque black.
		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(new Color32(0, 0, 0, 255));
		}
	}
}
