/*
 * Shows a rate-this-app prompt, filling the app name into its texts and picking a portrait or
 * landscape layout. Closing plays the tweens in reverse, which destroys the prompt at the end.
 * Ask4RateButton calls YesClicked, NeverAgainClicked and Close, and a pause that follows Yes turns
 * the prompt off for good.
 */
using UnityEngine;
using System.Collections;

public class Ask4RateScript : MonoBehaviour 
{
	public enum enumAskButton
	{
		Yes,
		No,
		NeverAgain,
		Close,
		None
	}
	
	public UILabel[] AskText;
	public TweenAlpha[] tw_alpha;
	public TweenAnchor[] tw_anchor;
	public GameObject portrait;
	public GameObject landscape;
	
	private bool clicked_yes;
	
	// Use this for initialization
	void Start () 
	{
		Debug.Log("Ask4rate");

		landscape.SetActive(true);
		portrait.SetActive(true);
		
		// Both case variants of the placeholder are replaced before the text is upper-cased.
		AskText[0].text = AskText[0].text.Replace("%1S", TextManager.translate["app_name"]);
		AskText[0].text = AskText[0].text.Replace("%1s", TextManager.translate["app_name"]);
		AskText[0].text = AskText[0].text.ToUpper();
		AskText[1].text = AskText[1].text.Replace("%1S", TextManager.translate["app_name"]);
		AskText[1].text = AskText[1].text.Replace("%1s", TextManager.translate["app_name"]);
		AskText[1].text = AskText[1].text.ToUpper();
		
		landscape.SetActive(false);
		portrait.SetActive(false);
		// Only the Home scene picks a layout from the screen shape; every other scene uses
		// landscape.
		if(Application.loadedLevelName == "Home")
		{
			if(Screen.width > Screen.height)
				landscape.SetActive(true);
			else
				portrait.SetActive(true);
		}
		else
			landscape.SetActive(true);

		
		// Collected after the layout is chosen, so tweens under the inactive layout are skipped.
		tw_alpha = GetComponentsInChildren<TweenAlpha>();
		tw_anchor = GetComponentsInChildren<TweenAnchor>();
	}
	void Update()
	{
		// Outside the Game scene, the layout follows the screen orientation every frame.
		if(Application.loadedLevelName == "Game")
			return;

		if(Screen.width > Screen.height)
		{
			landscape.SetActive(true);
			portrait.SetActive(false);
		}
		else
		{
			landscape.SetActive(false);
			portrait.SetActive(true);
		}
	}
	
	public IEnumerator YesClicked()
	{
		SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuClic);
		// Waits out the click sound plus 0.05 seconds before opening the rating.
		yield return new WaitForSeconds(SoundManager.Instance.select_sound.length + 0.05f);

		clicked_yes = true;
		PluginScript.Instance.rate();
	}
	public void NeverAgainClicked()
	{
		SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuClic);
		GlobalVariables.instance.showAskForRate.val = false;
		Close();
	}
	public void Close()
	{
		SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuClic);
		// The first alpha tween stays enabled while it plays, so a repeated close during the
		// animation stops here.
		if(tw_alpha[0].isActiveAndEnabled)
		    return;
		
		foreach(TweenAlpha alpha in tw_alpha)
			alpha.PlayReverse();
		                
		foreach(TweenAnchor  anchor  in tw_anchor)
		{
			// DestroyThis is bound by name and runs when each anchor tween finishes its reverse.
			anchor.AddOnFinished(new EventDelegate(this, "DestroyThis"));
			anchor.PlayReverse();
		}
		if(Application.loadedLevelName == "Game")
			GameObject.Find("GameRoot").GetComponent<MainScript>().GameWin(true);
	}
		
	void DestroyThis()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	void OnApplicationPause(bool pauseStatus) 
	{
		// Only a pause that comes after YesClicked disables future prompts and closes this one.
		if(clicked_yes)
		{
			GlobalVariables.instance.showAskForRate.val = false;
			Close();
		}
	}
}
