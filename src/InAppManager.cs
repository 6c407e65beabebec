/*
 * Records a remove-ads purchase and turns ads off. Purchase callbacks set paid. setL then stores
 * an encoded marker under the PlayerPrefs key "l". checkL reads that marker back and decodes it
 * with the key from getMagicKey. When the marker matches, it hides ads through PluginScript. Awake
 * keeps one instance alive across scene loads.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class InAppManager : MonoBehaviour
{	
	bool paid = false;

	private static InAppManager _instance;

	public static InAppManager Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		// A second copy destroys itself and its GameObject, so Instance keeps pointing at the
		// first one.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			Destroy(base.gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(this);
	}

	void Start () {
	}

	public void OnInAppThread(bool buy, PluginProps.InAppType type, string identifier)
	{
		StartCoroutine(OnInAppI(buy, type, identifier));
	}

	/// <summary>
	/// Waits 0.01 s, so OnInApp runs in a later coroutine step of this component instead of inside
	/// the caller.
	/// </summary>
	private IEnumerator OnInAppI(bool buy, PluginProps.InAppType type, string identifier)
	{
		yield return new WaitForSeconds(0.01f);
		OnInApp(buy, type, identifier);
	}

	public void OnInApp(bool buy, PluginProps.InAppType type, string identifier)
	{
		Debug.Log("OnInApp: " + identifier);
		
		// With buy false the call only logs. An identifier the switch does not list returns before
		// PaidAndroidInApp, so the stored marker is left as it was.
		if (buy){
		    bool done=true;
		    switch (identifier)
		    {
		        case "com.renrivan.game.mahjong3.removeads":
		            done=true;
			PluginScript.Instance.track("removeads/buy");
		            GlobalVariables.instance.RemoveAdd.val = true;
			// Refreshes whichever scene is loaded, so the purchase shows at once.
			if(Application.loadedLevelName == "Home") {
			    Debug.Log ("pouet");
				GameObject.Find("Home").GetComponent<MainHome>().SetBuy();
				GameObject.Find("Home").GetComponent<MainHome>().DisplayToaster();
			} else if(Application.loadedLevelName == "Game")
			    GameObject.Find("GameRoot").GetComponent<GameOrientationManager>().ReSetUIs(true);
				break;
			default:
			    Debug.Log ("WRONGINAPPNAME");
			    done= false;
			    return;
	    }
	    if (done==true) PaidAndroidInApp();
	}
	}
	
	public void PaidAndroidInApp()
	{
		paid = true;
		setL();
		checkL();
	}

	public void PaidIOSInApp()
	{
		paid = true;
		setL();
		checkL();
	}

	/// <summary>
	/// Must run before checkL, which only reads PlayerPrefs. With paid false the empty value
	/// written here makes checkL turn ads back on.
	/// </summary>
	public void setL()
	{
		if (paid) {
			PlayerPrefs.SetString ("l", Encrypt ("removeads", getMagicKey ()));
		} else {
			PlayerPrefs.SetString ("l", string.Empty);
		}
		PlayerPrefs.Save ();
	}

	public void checkL()
	{
		string strIn = PlayerPrefs.GetString("l", string.Empty);

		if (strIn != string.Empty)
		{
			string decryptRes = Decrypt (strIn, getMagicKey ());
			if(decryptRes == "removeads") {
				paid = true;
				PluginScript.Instance.hidePub (0);
				PluginScript.Instance.pub=false;
			}
		}
		else
		{
			PluginScript.Instance.pub = true;
		}
	}

	public void PaidWP8InApp()
	{
		paid = true;
		setL ();
		checkL ();
	}

	public void RefundedWP8InApp()
	{
		paid = false;
		setL ();
		checkL ();
	}

	/// <summary>
	/// XORs each character with the key character at the same index, cycling the key, and writes
	/// the result as four digits. With key "1234567", 'r' (114) ^ '1' (49) = 67, giving "0067".
	/// </summary>
	static public string Encrypt(string strIn, string strKey)
	{
		string encryptRes = string.Empty;
		
		for(int i = 0; i < strIn.Length; ++i)
			encryptRes += string.Format("{0:0000}", (int)(strIn[i] ^ strKey[i % strKey.Length]));

		return encryptRes;
	}

	/// <summary>
	/// Random.Range on ints excludes the upper bound, so the key is a seven-digit string from
	/// 1000000 to 1999999. It is created once and reused.
	/// </summary>
	public static string getMagicKey() {
		string item = PlayerPrefs.GetString ("sesame", string.Empty);

		if (item == string.Empty) {
			item = UnityEngine.Random.Range (1000000, 2000000).ToString ();
			PlayerPrefs.SetString ("sesame", item);
			PlayerPrefs.Save ();
		}

		return item;
	}

	/// <summary>
	/// Reverses Encrypt four digits at a time: "0067" parses to 67, and 67 ^ '1' gives 'r'. The
	/// input length must be a multiple of four for Substring.
	/// </summary>
	static public string Decrypt(string strIn, string strKey)
	{
		string decryptRes = string.Empty;
		
		for(int i = 0; i < strIn.Length; i += 4)
			decryptRes += (char)(System.Convert.ToByte(strIn.Substring(i, 4)) ^ strKey[(i / 4) % strKey.Length]);
		
		return decryptRes;
	}
}
