// Stand-in for Unity's Camera: Camera.main and the screen/world projections (orthographic and perspective;
// screen pixels with the origin bottom-left, z the distance in front of the camera, as in Unity).

namespace UnityEngine
{
	public enum CameraClearFlags { SolidColor = 2 }

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize;
		public float fieldOfView = 60f;
		public float nearClipPlane, farClipPlane, depth;
		public int cullingMask;
		public CameraClearFlags clearFlags;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The enabled camera on an object tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject go in UnityHost.s_objects)
					if (go.tag == "MainCamera") {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		// Half the view's height and width at distance z from the camera.
		void halfSize(float z, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfW = halfH * aspect;
		}

		Vector3 worldToViewport(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			halfSize(p.z, out hw, out hh);
			return new Vector3((p.x / hw + 1f) * 0.5f, (p.y / hh + 1f) * 0.5f, p.z);
		}

		Vector3 viewportToWorld(Vector3 position)
		{
			float hw, hh;
			halfSize(position.z, out hw, out hh);
			Vector3 p = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToViewport(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return viewportToWorld(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}

	// Unity's legacy GUI layer, which a camera object may carry (added by name); nothing draws here.
	public sealed class GUILayer : Behaviour { }
}
