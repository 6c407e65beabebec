// Stand-in for NGUI's UIWrapContent: lines its children up itemSize apart along the (horizontal)
// scroll view and, as the view scrolls, moves the ones that leave one end of the panel to the other end.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	UIPanel mPanel;

	protected virtual void Start ()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	protected virtual void OnEnable ()
	{
		mPanel = GetComponentInParent<UIPanel>();
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}

	protected virtual void OnDisable ()
	{
		if (mPanel != null) mPanel.onClipMove -= OnMove;
	}

	void OnMove (UIPanel p) { WrapContent(); }

	List<Transform> Children ()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
		return list;
	}

	/// Children in their current order, lined up from the origin.
	public void SortBasedOnScrollMovement ()
	{
		List<Transform> list = Children();
		list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		Line(list);
	}

	/// Children ordered by name, lined up from the origin.
	public void SortAlphabetically ()
	{
		List<Transform> list = Children();
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		Line(list);
	}

	void Line (List<Transform> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(i * itemSize, 0f, t.localPosition.z);
		}
	}

	/// Moves each child lying more than half the content's length from the centre of the panel's view
	/// to the other end.
	public void WrapContent ()
	{
		List<Transform> list = Children();
		if (list.Count == 0) return;
		UIPanel panel = mPanel != null ? mPanel : GetComponentInParent<UIPanel>();
		float extents = itemSize * list.Count * 0.5f;
		float centre = 0f;
		if (panel != null)
		{
			Vector3[] c = panel.worldCorners;
			centre = NGUITools.WorldToLocal(transform, (c[0] + c[2]) * 0.5f).x;
		}
		foreach (Transform t in list)
		{
			Vector3 p = t.localPosition;
			float d = p.x - centre;
			if (d < -extents) p.x += extents * 2f;
			else if (d > extents) p.x -= extents * 2f;
			else continue;
			t.localPosition = p;
		}
	}
}
