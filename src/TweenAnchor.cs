using UnityEngine;

/// <summary>
/// Tweens two anchors of the widget on the same object: top and bottom when vertical, left and right
/// otherwise, each from from[i] to to[i] (absolute values). setDif() takes the distances again after
/// from/to change; Awake takes them from the inspector's values.
/// </summary>
public class TweenAnchor : UITweener
{
	public int[] from = new int[2];
	public int[] to = new int[2];
	public bool vertical;

	private int[] dif = new int[2];
	private UIRect rect;

	void Awake ()
	{
		rect = GetComponent<UIRect>();
		setDif();
	}

	public void setDif ()
	{
		dif[0] = to[0] - from[0];
		dif[1] = to[1] - from[1];
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if(rect == null)
			rect = GetComponent<UIRect>();
		int a = from[0] + Mathf.RoundToInt(dif[0] * factor);
		int b = from[1] + Mathf.RoundToInt(dif[1] * factor);
		if(vertical)
		{
			rect.topAnchor.absolute = a;
			rect.bottomAnchor.absolute = b;
		}
		else
		{
			rect.leftAnchor.absolute = a;
			rect.rightAnchor.absolute = b;
		}
		rect.UpdateAnchors();
	}

	public override void SetCurrentValueToStart () { OnUpdate(0f, false); }

	public override void SetCurrentValueToEnd () { OnUpdate(1f, false); }
}
