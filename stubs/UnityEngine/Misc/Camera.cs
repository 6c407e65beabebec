// Stand-in for Unity's Camera (UnityEngine): main, allCameras, projection settings, and the
// screen/viewport/world conversions. An orthographic camera sees 2*orthographicSize world units
// vertically and aspect times that horizontally, centred on its position, looking along its forward.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect = -1f;   // < 0: follows the screen

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;

		public float aspect
		{
			get => m_Aspect >= 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight);
			set => m_Aspect = value;
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		// Enabled cameras on active scene objects, by depth ascending, ties in creation order.
		public static Camera[] allCameras
			=> FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();

		// The first enabled camera (in creation order) whose object is tagged "MainCamera".
		public static Camera main
			=> FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

		// Half extents of the view at distance z in front of the camera.
		void HalfView(float z, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			halfW = halfH * aspect;
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			HalfView(position.z, out float hw, out float hh);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
			=> ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
	}
}
