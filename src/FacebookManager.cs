/*
 * Keeps a single persistent instance that shows and hides modal UI panels over one shared
 * background, and resizes the UI root when the screen orientation changes. Each show method turns
 * the background on before showing its panel. Each hide method hides its panel before asking the
 * background to close, so the background stays up while any panel is still active. Open and Close
 * fire only when the background actually switches state. OnOrentationChange fires when the
 * width/height comparison flips.
 */
using UnityEngine;
using System;

public class FacebookManager : MonoBehaviour
{
	static FacebookManager instance = null;
	
	[HideInInspector]
	public Orientation currentOrientation;
	
	public GameObject Background;
	public FacebookStage Loading;
	public FacebookStage AppScore;
	public FacebookStage Message;
	public FacebookStage Permission;

	public bool isOpen = false;
	
	public static FacebookManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// A later copy, for example one loaded again with its scene, removes itself so that
		// Instance keeps pointing at the first object.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(instance);
	}

	void Start()
	{
	}

	public void showLoading()
	{
		showBackground();
		Loading.show();
	}

	public void hideLoading()
	{
		Loading.hide();
		hideBackground();
	}

	public void showMsg(string txt)
	{
		showBackground();
		Message.GetComponent<PanelMessage>().Init(txt);
		Message.show();
	}
	
	public void hideMsg()
	{
		Message.hide();
		hideBackground();
	}

	public void showPermission (string txt, string txtBtn, Action BtnClick){
		showBackground();
		Permission.GetComponent<PanelPermission>().Init(txt,txtBtn,BtnClick);
		Permission.show();
	}
	
	public void hidePermission()
	{
		Permission.hide();
		hideBackground();
	}

	public void showLeaderboard(string invite_title,string invite_message,string invite_trad)
	{
		showBackground();
		AppScore.GetComponent<PanelAppScore>().Init(invite_title,invite_message,invite_trad);
		AppScore.show();
	}

	public void hideLeaderboard()
	{
		AppScore.hide();
		hideBackground();
	}

	void showBackground()
	{
		if (!isOpen)
		{
			Background.SetActive(true);
			isOpen = true;
			Open();
		}
	}

	void hideBackground()
	{
		// The panel being hidden must already be inactive at this point, which is why every hide
		// method calls hide() before hideBackground().
		if (!Message.isActive && !AppScore.isActive && !Loading.isActive && !Permission.isActive)
		{
			Background.SetActive(false);
			isOpen = false;
			Close();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			back ();
		}

		CheckOrientation();
	}
	
	private void back()
	{
		// This line has no return, so one Escape press can close the loading panel and also a
		// message or leaderboard under it.
		if (Loading.isActive) { hideLoading(); }
		if (Message.isActive) { hideMsg(); return; }
		if (AppScore.isActive) { hideLeaderboard(); return; }
	}

	// Check screen orientation change
	void CheckOrientation()
	{
		// A square screen takes the landscape branch. The UIRoot heights are written only when the
		// orientation changes, not on every frame.
		if (Screen.width < Screen.height)
		{
			if (currentOrientation != Orientation.Portrait)
			{
				currentOrientation = Orientation.Portrait;
				GetComponent<UIRoot>().manualHeight = 1280;
				GetComponent<UIRoot>().minimumHeight = 1280;
				GetComponent<UIRoot>().maximumHeight = 1280;
				OnOrentationChange(currentOrientation);
			}
		}
		else
		{
			if (currentOrientation != Orientation.Landscape)
			{
				currentOrientation = Orientation.Landscape;
				GetComponent<UIRoot>().manualHeight = 720;
				GetComponent<UIRoot>().minimumHeight = 720;
				GetComponent<UIRoot>().maximumHeight = 720;
				OnOrentationChange(currentOrientation);
			}
		}
	}
	
	public Action<Orientation> OnOrentationChange = delegate(Orientation o) { };
	public Action Open = delegate() { };
	public Action Close = delegate() { };
}
