using UnityEngine;

public class PanelAppScore : MonoBehaviour
{
	public UILabel inviteBtn;
		
	[HideInInspector]
	public string title;
	[HideInInspector]
	public string message;

    /// <summary>
    /// Title and message are kept for the invite. Only invite_trad is displayed, as the button
    /// label.
    /// </summary>
    public void Init(string invite_title, string invite_message, string invite_trad)
	{
		title = invite_title;
		message = invite_message;
		inviteBtn.text = invite_trad;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
