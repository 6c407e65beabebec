/*
 * Forwards a click on a rating-prompt button to the Ask4RateScript found on its grandparent,
 * choosing the action by the button's type. The Yes coroutine runs on this button's own component.
 */
using UnityEngine;

public class Ask4RateButton : MonoBehaviour 
{
	public enum enumAskButton
	{
		Yes,
		Close,
		NeverAgain
	}
	public enumAskButton type;
	
	Ask4RateScript parentScript;
	void Awake()
	{
		parentScript = transform.parent.parent.gameObject.GetComponent<Ask4RateScript>();
	}
	
	public void OnClick()
	{
		switch(type)
		{
			case enumAskButton.Yes:
				StartCoroutine(parentScript.YesClicked());
				break;
			case enumAskButton.Close:
				parentScript.Close();
				break;
			case enumAskButton.NeverAgain:
				parentScript.NeverAgainClicked();
				break;
		}
	}
}
