/*
 * Gives a button a press animation. Start sets each listed color tween to 0.2 seconds toward the
 * shared button color, starting from white for sprites and from a fixed color for labels, and aims
 * each scale tween at the shared scale. Pressing plays the tweens forward and releasing plays them
 * back.
 */
using UnityEngine;

public class ButtonAnim : MonoBehaviour 
{
	public TweenColor[] tw_colors;
	public TweenScale[] tw_scales;
	public bool PlaySound;

	void Start()
	{
		foreach(TweenColor col in tw_colors)
		{
			if(col.gameObject.GetComponent<UISprite>())
			{
				col.duration = 0.2f;
				col.to = GlobalVariables.instance.buttonTweenColor;
				col.from = Color.white;
			}
			else if(col.gameObject.GetComponent<UILabel>())
			{
				col.duration = 0.2f;
				col.to = GlobalVariables.instance.buttonTweenColor;
				col.from = new Color(251f/255f, 208f/255f, 59f/255f);
			}
		}
		foreach(TweenScale scale in tw_scales)
		{
			scale.duration = 0.2f;
			scale.to = GlobalVariables.instance.buttonTweenScale;
		}
	}

	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			foreach(TweenColor col in tw_colors)
				col.PlayForward();
			foreach(TweenScale scale in tw_scales)
				scale.PlayForward();
		}
		else
		{
			foreach(TweenColor col in tw_colors)
				col.PlayReverse();
			foreach(TweenScale scale in tw_scales)
				scale.PlayReverse();
		}
	}
}
