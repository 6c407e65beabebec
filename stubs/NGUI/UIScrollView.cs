// Stand-in for NGUI's UIScrollView: scrolls the content of its panel by moving the panel and
// shifting the panel's clip region back by the same amount.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
	}
}
