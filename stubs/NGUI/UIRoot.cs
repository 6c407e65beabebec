// Stand-in for NGUI's UIRoot: scales the UI so that its active height in pixels fills two world units
// (the height of an orthographic camera of size 1), so children are laid out in pixels.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// Flexible scaling: the screen height kept within minimum..maximum.
	public int activeHeight { get { return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); } }

	protected virtual void Start () { UpdateScale(); }

	protected virtual void Update () { UpdateScale(); }

	void UpdateScale ()
	{
		float size = 2f / Mathf.Max(1, activeHeight);
		transform.localScale = new Vector3(size, size, size);
	}
}
