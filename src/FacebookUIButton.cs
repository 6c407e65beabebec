/*
 * Sends a UI click to FacebookManager or FacebookPlugin, depending on the type field set on each
 * button. The Login type also logs out when already connected. It keeps the label text in step
 * with the connection state through the login callbacks.
 */
using UnityEngine;

public class FacebookUIButton : MonoBehaviour 
{
	public UILabel label;

	public enumFacebookUIButton type;

	void OnClick()
	{
		switch (type)
		{
		case enumFacebookUIButton.CloseMessage:
			FacebookManager.Instance.hideMsg();
			break;
		case enumFacebookUIButton.CloseLeaderboard:
			FacebookManager.Instance.hideLeaderboard();
			break;
		case enumFacebookUIButton.ClosePermission:
			FacebookManager.Instance.hidePermission();
			break;
		case enumFacebookUIButton.Login:
			if (!FacebookPlugin.Instance.isConnected)
			{
				FacebookPlugin.Instance.Login(LoginSuccess, LoginFail);
			}
			else
			{
				FacebookPlugin.Instance.Logout();
				label.text = "Log in";
			}

			break;
		case enumFacebookUIButton.Invite:
			if (FacebookPlugin.Instance.isConnected)
			{
				// The invite text comes from the leaderboard panel, so it reflects whatever
				// showLeaderboard last passed to Init.
				FacebookPlugin.Instance.inviteFriends(FacebookManager.Instance.AppScore.GetComponent<PanelAppScore>().title,
				                                      FacebookManager.Instance.AppScore.GetComponent<PanelAppScore>().message,
				                                      null, null);
			}
			break;
		case enumFacebookUIButton.showMessage:
			FacebookManager.Instance.showMsg("Mon message ICI qui peut etre très très très très très très très très très très très très très très long ...");
			break;
		case enumFacebookUIButton.showScores:
			if (FacebookPlugin.Instance.isConnected)
			{
				FacebookManager.Instance.showLeaderboard("title", "message", "Invite");
			}
			break;
		case enumFacebookUIButton.ShowPermission:
			FacebookManager.Instance.showPermission("Mon magnifique texte :)", "Publish", () => {
				Debug.Log("Youpii");
			});
			break;

		case enumFacebookUIButton.BtnPermission:
			if (FacebookPlugin.Instance.isConnected)
			{
				// Relies on showPermission having already stored the callback in PanelPermission.
				// The panel is hidden before the callback runs.
				FacebookManager.Instance.hidePermission();
				FacebookManager.Instance.Permission.GetComponent<PanelPermission>().action();
			}
			break;
		default:
			Debug.LogError("Facebook Button : Unknown type");
			break;
		}
	}

	/// <summary>
	/// The plugin calls this after a successful login. Its string argument is not used here.
	/// </summary>
	private void LoginSuccess(string s)
	{
		label.text = "Log out";
		FacebookManager.Instance.showMsg("You are now connected");
	}

	private void LoginFail(string e)
	{
		label.text = "Log in";
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
