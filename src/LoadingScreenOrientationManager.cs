/*
 * Lays out the loading screen's background, logo and label for the current orientation, and
 * re-applies the layout whenever the screen shape changes.
 */
using UnityEngine;

public class LoadingScreenOrientationManager : MonoBehaviour
{
	public UITexture background;
	public UITexture logo;
	public UILabel label;

	float ratioScreen;
	
	void Start ()
	{
		setBackground();
		ratioScreen = Screen.width/Screen.height;
	}

	void Update()
	{
		// Width and height are ints, so 1920x1080 stores 1 and 1080x1920 stores 0. Rotating
		// changes the value and re-runs setBackground.
		if (ratioScreen != Screen.width/Screen.height) {
			ratioScreen = Screen.width/Screen.height;
			setBackground ();
		}
	}
	
	public void setBackground()
	{
		// In landscape the background spans the full width and gets a height equal to that width;
		// portrait does the reverse. UpdateAnchors runs first, so the size read next is already
		// the new one.
		if(Screen.width > Screen.height)
		{
			//Fond
			background.leftAnchor.Set(0,0);
			background.rightAnchor.Set(1,0);
			background.UpdateAnchors();
			background.bottomAnchor.Set(0,0);
			background.topAnchor.Set(0,background.width);
			background.UpdateAnchors();

			logo.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			logo.aspectRatio = 262f/200f;

			label.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			label.aspectRatio = 49/5f;
		}
		else
		{
			//Fond	
			background.bottomAnchor.Set(0,0);
			background.topAnchor.Set(1,0);
			background.UpdateAnchors();
			background.leftAnchor.Set(0,0);
			background.rightAnchor.Set(0,background.height);
			

			logo.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			logo.aspectRatio = 262f/200f;

			label.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			label.aspectRatio = 49/5f;
		}
	}
}
