// Stand-in for NGUI's UIScrollView: scrolls the content of its panel by moving the panel and
// shifting the panel's clip offset back by the same amount.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal }

	public Movement movement = Movement.Horizontal;

	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
	}
}
