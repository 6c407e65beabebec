using UnityEngine;

public class CheckAppOfDay : MonoBehaviour 
{
	private UITexture appTexture;
	private UISprite cadreButton;

	// Use this for initialization
	void Start () 
	{
		appTexture = GetComponent<UITexture>();
		cadreButton = GetComponentInParent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(appTexture.mainTexture != null)
		{
			cadreButton.enabled = true;
			GameObject.Destroy(this);
		}
	}
}
