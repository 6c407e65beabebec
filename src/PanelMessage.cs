using UnityEngine;

public class PanelMessage : MonoBehaviour {

	public UISprite background;
	public UILabel label;
	
	public float  pourcentX; 
	
	public void Init(string txt)
	{
		label.text = txt;
	}

	// Use this for initialization
	void Start () {
		// Hooked once here, unhooked in OnDestroy. OnEnable reapplies the layout each time the panel is enabled again.
		FacebookManager.Instance.OnOrentationChange += orientationChange;
		
		orientationChange(FacebookManager.Instance.currentOrientation);
	}
	
	void OnEnable()
	{
		orientationChange(FacebookManager.Instance.currentOrientation);
	}

	void OnDestroy()
	{
		FacebookManager.Instance.OnOrentationChange -= orientationChange;
	}

	// Update is called once per frame
	void Update () {
	}
	
	private void orientationChange(Orientation o)
	{
		// pourcentX is clamped to 0..1 on every orientation change.
		if(pourcentX < 0f)
			pourcentX = 0f;
		if(pourcentX > 1f)
			pourcentX = 1f;
		
		float p = 0f;
		
		if(o == Orientation.Portrait)
		{

			background.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			
			// Offsets are in screen pixels. A width of 1080 with pourcentX 0.8 gives p = 216, so
			// left +216 and right -216. Landscape applies the same to height.
			p = (float)Screen.width * (1f - pourcentX);				
			background.leftAnchor.absolute = (int)p;
			background.rightAnchor.absolute = (int)(-p);
		}
		else if(o == Orientation.Landscape)
		{
			background.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			p = (float)Screen.height * (1f - pourcentX);
			background.bottomAnchor.absolute = (int)p;
			background.topAnchor.absolute = (int)(-p);
		}
	}
}
