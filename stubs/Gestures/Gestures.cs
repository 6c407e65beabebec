// Stand-in for the FingerGestures library: the gesture events (TapGesture, DragGesture, PinchGesture)
// and FingerGestures, through which the host reports a tap, drag or pinch to the scene's handlers.
using System.Collections.Generic;
using UnityEngine;

public class TapGesture
{
	/// Screen position in pixels from the bottom-left.
	public Vector2 Position;
	/// The object tapped, or null.
	public GameObject Selection;
}

public class DragGesture
{
	/// Movement since the last report, in screen pixels.
	public Vector2 DeltaMove;
}

public class PinchGesture
{
	/// Change of the distance between the two fingers, in screen pixels.
	public float Delta;
}

public static class FingerGestures
{
	/// Sends OnTap to the scene's handlers; Selection is the nearest object (in z, toward the main
	/// camera) whose enabled collider's bounds hold the main camera's world point under the position.
	public static void Tap (Vector2 screenPos)
	{
		TapGesture g = new TapGesture { Position = screenPos };
		Camera cam = Camera.main;
		if (cam != null)
		{
			Vector3 p = cam.ScreenToWorldPoint(screenPos);
			float camZ = cam.transform.position.z, best = float.MaxValue;
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go == null || !go.activeInHierarchy) continue;
				Collider c = go.GetComponent<Collider>();
				if (c == null || !c.enabled) continue;
				Bounds b = c.bounds;
				if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) continue;
				float d = Mathf.Abs(b.center.z - camZ);
				if (d < best) { best = d; g.Selection = go; }
			}
		}
		Send("OnTap", g);
	}

	/// Sends moveCamera to the scene's handlers.
	public static void Drag (Vector2 delta) { Send("moveCamera", new DragGesture { DeltaMove = delta }); }

	/// Sends zoomCamera to the scene's handlers.
	public static void Pinch (float delta) { Send("zoomCamera", new PinchGesture { Delta = delta }); }

	static void Send (string message, object gesture)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			if (go == null || !go.activeInHierarchy) continue;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (mb != null && mb.enabled && Messages.Find(mb.GetType(), message, 1) != null) { targets.Add(go); break; }
		}
		foreach (GameObject go in targets) go.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
	}
}
