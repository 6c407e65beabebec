// Stand-in for NGUI's UICamera event system: Click delivers a tap on an object as NGUI does,
// OnPress(true), OnPress(false), then OnClick.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// Clicks the object when it is active in the hierarchy and has an enabled collider; returns whether it did.
	public static bool Click (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c == null || !c.enabled) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
