/*
 * Sets up a prompt panel with message text, a button caption and a stored callback, and re-insets
 * its background whenever FacebookManager reports an orientation.
 */
using UnityEngine;

public class PanelPermission : MonoBehaviour
{
	public UILabel lblText;
	public UILabel lblTxtBtn;
	public UISprite background;
	
	public float  pourcentX; 
	
	public System.Action action;
	
	public void  Init(string txt,string txtBtn,System.Action BtnClick)
	{
		lblText.text = txt;
		lblTxtBtn.text = txtBtn;
		this.action = BtnClick;		
	}
	
	// Use this for initialization
	void Start ()
	{
		// Hooked once here, unhooked in OnDestroy. OnEnable reapplies the layout after each later enable.
		FacebookManager.Instance.OnOrentationChange += orientationChange;
		
		orientationChange(FacebookManager.Instance.currentOrientation);
	}
	
	void  OnEnable()
	{
		orientationChange(FacebookManager.Instance.currentOrientation);
	}

	void  OnDestroy()
	{
		FacebookManager.Instance.OnOrentationChange -= orientationChange;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void  orientationChange(Orientation o)
	{
		// pourcentX is clamped to 0..1, then the background is inset on each side by the screen
		// dimension times (1 - pourcentX); in portrait with width 1080 and pourcentX 0.8, each
		// side moves in 216 pixels.
		if(pourcentX < 0f)
			pourcentX = 0f;
		if(pourcentX > 1f)
			pourcentX = 1f;			
		
		float p = 0f;
		
		if(o == Orientation.Portrait)
		{

			background.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			
			p = (float)Screen.width * (1f - pourcentX);				
			background.leftAnchor.absolute = (int)p;
			background.rightAnchor.absolute = (int)(-p);
		}
		else if(o == Orientation.Landscape)
		{
			// Landscape insets top and bottom by the screen height instead, with the aspect ratio
			// driven by height.
			background.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			
			p = (float)Screen.height * (1f - pourcentX);
			background.bottomAnchor.absolute = (int)p;
			background.topAnchor.absolute = (int)(-p);
		}
	}
}
