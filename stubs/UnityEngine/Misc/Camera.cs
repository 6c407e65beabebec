// Stand-in for Unity's Camera (UnityEngine): main, allCameras, projection settings, and the
// screen-to-world conversion. Cameras project orthographically (the host's cameras are all
// orthographic): one sees 2*orthographicSize world units vertically and aspect times that
// horizontally, centred on its position, looking along its forward.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;

		// Follows the screen.
		public float aspect => (float)Screen.width / Math.Max(1, Screen.height);

		// Enabled cameras on active scene objects, by depth ascending, ties in creation order.
		public static Camera[] allCameras
			=> FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();

		// The first enabled camera (in creation order) whose object is tagged "MainCamera".
		public static Camera main
			=> FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hh = orthographicSize, hw = hh * aspect;
			Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * hw, (position.y / Screen.height - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
