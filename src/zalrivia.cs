/*
 * Runs the promotion client. StartZALRIVIA posts device and app details to the API. WaitForRequest
 * unzips and parses the JSON answer into api: news, more games, three promos and the app of the
 * day. It also keeps a copy in a file that is read instead when four tries fail. Parsing raises
 * ready, and the next Update uses it to pick at most one promo dialog from the launch and promo
 * counters and the last promo ids kept in PlayerPrefs. Item scripts reach the scene-surviving
 * singleton through Instance, and their clicks open store URLs and post a click report whose
 * answer is ignored.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Collections;
using System.Collections.Generic;
using System;
using RenriVan;
using System.IO;

public class zalrivia : MonoBehaviour {
	/// <summary>
	/// Copy of the chosen promo's texts and icon URL, made by notifPromoDialogThread for the dialog
	/// to read.
	/// </summary>
	public class PromoInfo {
		public string title;
		public string description;
		public string iconUrl;
	}

	public UIRootZALRIVIABase uiRootPrefab;

	/// <summary>
	/// Set once api is filled from the network or the cache file; Update clears it, so the promo
	/// choice runs once per load.
	/// </summary>
	private bool ready;
	public ApiBase api;
	/// <summary>
	/// Inspector switch: Update turns it back off and calls resetALL, so ticking it resets the
	/// counters once.
	/// </summary>
	public bool reset_prefs = false;
	public string PackageName;

	[HideInInspector]
	public bool newsLoaded = false;
	
	[HideInInspector]
	public UIRootZALRIVIABase uirootZalrivia;

	public ZALRIVIAAppOfDayBase MMUSIAappOfDay;

	/// <summary>
	/// closeZALRIVIAItem sends targetCallback to this object; nothing is sent unless both are set.
	/// </summary>
	public GameObject target;
	public string targetCallback;

	public static string apiUrl = "https://api.renrivan.com/api/zalrivia.ashx";

	/// <summary>
	/// When false, Update still consumes ready but shows no promo and leaves the promo counter as
	/// it is.
	/// </summary>
	public bool notifAllowed = true;

	public string RefererComplement = string.Empty;

	[HideInInspector]
	public bool moreGamesLoaded;

	public int versionCode = 1;

	private int promo_id;
	private string promo_url;
	public PromoInfo promoInfo;
	private string promo_pName = string.Empty;

	private static zalrivia instance;

	#region routine Start Instance

	/// <summary>
	/// Failed requests so far; it is never reset, so once it reaches 3 any later failure in the
	/// same run goes straight to the cache file.
	/// </summary>
	private int trycount = 0;

	void Start() {
	}

	private IEnumerator DelayedZALRIVIAStartForDebug ()
	{
		yield return new WaitForSeconds(5f);
		StartZALRIVIA();
	}
	#endregion

	#region Popup Clean + Target CallBack
	
	/// <summary>
	/// Drops the UI camera to depth -1, so it draws before cameras of higher depth, then asks the
	/// root to clear its content; checkUIRoot raises it back to 100.
	/// </summary>
	public void clean(bool forCameraActivation) {		
		if (uirootZalrivia != null) {
			uirootZalrivia.CameraRoot.GetComponent<Camera>().depth = -1;
			uirootZalrivia.clean ();
		}
	}

	public void closeZALRIVIAItem() {
		if (target != null && !string.IsNullOrEmpty(targetCallback)) {
			target.SendMessage(targetCallback, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	/// <summary>
	/// Sends ZALRIVIAListOpen to every active GameObject, with no error where there is no receiver;
	/// broadcastCloseList does the same with ZALRIVIAListClose.
	/// </summary>
	public void broadcastOpenList() {
			var go = (GameObject[])FindObjectsOfType(typeof(GameObject));
			for(int i=0;i<go.Length;i++) {
				go[i].SendMessage("ZALRIVIAListOpen", SendMessageOptions.DontRequireReceiver);
			}
	}

	public void broadcastCloseList() {
			var go = (GameObject[])FindObjectsOfType(typeof(GameObject));
			for(int i=0;i<go.Length;i++) {
				go[i].SendMessage("ZALRIVIAListClose", SendMessageOptions.DontRequireReceiver);
			}
	}


	/// <summary>
	/// The launch counter is raised right away, before the answer arrives, so the Update that
	/// follows this load already counts this launch.
	/// </summary>
	public void StartZALRIVIA() {
		loadUrlParam(0, false);
		launchCountIncrement();
	}

	/// <summary>
	/// The root survives scene loads, and camera depth 100 makes it draw after, and so on top of,
	/// cameras of lower depth.
	/// </summary>
	public void loadUIRoot() {
		uirootZalrivia = Instantiate<UIRootZALRIVIABase>(uiRootPrefab);
		DontDestroyOnLoad(uirootZalrivia);
		uirootZalrivia.name = "UIRootZALRIVIABase";
		uirootZalrivia.CameraRoot.GetComponent<Camera>().depth = 100;
	}

	public void checkUIRoot() {
		if (uirootZalrivia == null) {
			loadUIRoot();
		}
		uirootZalrivia.CameraRoot.GetComponent<Camera>().depth = 100;
	}

	/// <summary>
	/// Clearing instance lets the next zalrivia whose Awake runs become the singleton.
	/// </summary>
	public void KillMeImFamous() {
		Destroy (this);
		Destroy (gameObject);
		instance = null;
	}

	public static zalrivia Instance{ get { return instance; } }

	/// <summary>
	/// Keeps the first instance; any later one destroys itself and its object.
	/// </summary>
	void Awake() {
		if (instance != null && instance != this) {
			Destroy (this);
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (this);
		}
	}

	/// <summary>
	/// Asks a Java plug-in method, given the current activity and the package name, whether that
	/// package is installed; on other platforms it gives false, so every promo counts as not
	/// installed.
	/// </summary>
	public static bool isPackageNameInDevice (string pname) {
		if (Application.platform == RuntimePlatform.Android) {
			using var frame = AndroidPlugin.AndroidJNIUtils.PushLocalFrame();
			IntPtr unityPlayerClass = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
			var jfieldID = AndroidJNI.GetStaticFieldID(unityPlayerClass, "currentActivity", "Landroid/app/Activity;");
			var currentActivity = AndroidJNI.GetStaticObjectField(unityPlayerClass, jfieldID);
			IntPtr classID = AndroidJNI.FindClass("com/renrivan/mmusiaunity/Plugin");
			IntPtr methodID = AndroidJNI.GetStaticMethodID(classID, "packages", "(Landroid/content/Context;Ljava/lang/String;)Z");		
			jvalue[] jParams = new jvalue[2];
			jParams[0] = new jvalue();
			jParams[1] = new jvalue();
			jParams[0].l = currentActivity;
			jParams[1].l = AndroidJNI.NewStringUTF(pname);			
			return AndroidJNI.CallStaticBooleanMethod(classID, methodID, jParams);
		}
		return false;
	}

	public static int getSDK() {
		if (Application.platform == RuntimePlatform.Android) {
			return 15;
		}
		return 4;
	}

	/// <summary>
	/// Used by loadUrlParam and by the click reports that send pn, so an empty PackageName makes
	/// them throw before any request goes out; Instance must already be set by Awake.
	/// </summary>
	public static string getAppPackageName() {
		if (string.IsNullOrEmpty(Instance.PackageName)) {
			throw new Exception ("NO PACKAGENAME SET IN ZALRIVIA UNITY MANAGER !!!");
		}
		return Instance.PackageName;
	}

	public static string getDeviceID() {
		return AndroidPlugin.Core.getUniqueID();
	}

	/// <summary>
	/// Only French gives fr; every other system language is sent as en.
	/// </summary>
	public static string getLanguage() {
		return Application.systemLanguage.Equals(SystemLanguage.French)?"fr":"en";
	}

	public int getAppVersionCode() {
		if (Application.platform == RuntimePlatform.Android) {
			return 1;
		}
		return versionCode;
	}

	public static string getModelNumber() {
		return SystemInfo.deviceModel;
	}

	public static string getScreenSize() {
		return string.Empty + Screen.width + "x" + Screen.height;
	}

	public static string getZALRIVIAVersion() {
		return "4";
	}

	/// <summary>
	/// LatestNewsId goes out as lid; gu is added only when forceUpdate is set. The answer is
	/// handled by WaitForRequest.
	/// </summary>
	public void loadUrlParam(int LatestNewsId, bool forceUpdate) {
		var form = new WWWForm();
		form.AddField("di", getDeviceID());
		form.AddField("lng", getLanguage());
		form.AddField("lid", string.Empty + LatestNewsId);
		form.AddField("ver", string.Empty + getAppVersionCode());
		form.AddField("pn", getAppPackageName());
		form.AddField("pm", getModelNumber());
		form.AddField("sw", getScreenSize());
		form.AddField("sv", "" + getSDK());
		form.AddField("mmver", "" + getZALRIVIAVersion());
		if (forceUpdate)
			form.AddField("gu", "1");

		Dictionary<string,string> headers = new Dictionary<string, string>(); 
		headers.Add ("Accept-Encoding", "gzip");

 
		var www = new WWW(apiUrl, form.data, headers);
		StartCoroutine(WaitForRequest(www));
	}

	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		
		// check for errors
		if (www.error == null && www.isDone)
		{
			// The body is unzipped only when the answer declares gzip encoding; otherwise the text
			// is taken as is.
			string mygzipString = null;
 
			if (www.responseHeaders.ContainsKey ("CONTENT-ENCODING")) {
				string encoding = www.responseHeaders ["CONTENT-ENCODING"];	// http://msdn.microsoft.com/fr-fr/library/system.net.httpresponseheader.aspx
				if (encoding.Contains ("gzip")) {
					mygzipString = GZipStream.UncompressString (www.bytes);
				}
			}
			if (mygzipString == null) {
				mygzipString = www.text;
			}
			// A body that is not a JSON object gives null here, and loadResultJSONObject then
			// throws, ending this coroutine before ready is set and before the cache is rewritten.
			var dict = MagmaJson.Deserialize(mygzipString) as Dictionary<string, object>;
			loadResultJSONObject(dict);

			if (MMUSIAappOfDay != null) {
				loadIcon(api.appodayIconUrl, MMUSIAappOfDay.GetComponent<UITexture> (), true);
			}

			ready = true;

			// The cache keeps the decompressed JSON, so the fallback below parses it without
			// unzipping.
			if (File.Exists (Application.persistentDataPath + "/mmusiajsoncache"))
				File.Delete (Application.persistentDataPath + "/mmusiajsoncache");

			WorkAround.IO.File.WriteAllText (Application.persistentDataPath + "/mmusiajsoncache", mygzipString);
		} else {
			// trycount goes from 0 to 3 over three retries one second apart, so four requests fail
			// before the cache file is tried; each retry starts a new coroutine and this one ends.
			if (trycount <= 2) {
				trycount = trycount + 1;
				yield return new WaitForSeconds (1);
				loadUrlParam(0, false);
			} else {
				// With no cache file nothing is loaded: api keeps its previous value (null on a
				// first run) and ready stays false, so no promo is chosen.
				if (File.Exists (Application.persistentDataPath + "/mmusiajsoncache")){
					string mygzipString = null;
					mygzipString = WorkAround.IO.File.ReadAllText (Application.persistentDataPath + "/mmusiajsoncache");
					if (mygzipString == null) {
						mygzipString = www.text;
					}
					var dict = MagmaJson.Deserialize(mygzipString) as Dictionary<string, object>;
					loadResultJSONObject(dict);

				if (MMUSIAappOfDay != null) {
					loadIcon(api.appodayIconUrl, MMUSIAappOfDay.GetComponent<UITexture> (), true);
				}

					ready = true;
				}	
			}
		}
	}

	/// <summary>
	/// Called from the app-of-the-day button's Start. It does nothing until api has an
	/// app-of-the-day URL, and WaitForRequest loads the icon itself when the answer comes. If no
	/// button registered, the first one found in the scene is used.
	/// </summary>
	public void AppOfDayIfAvailable() {
		if (api == null) { return; }
		if (string.IsNullOrEmpty (api.appodayUrl)) { return; }
		if (MMUSIAappOfDay == null) {
			ZALRIVIAAppOfDayBase found = (ZALRIVIAAppOfDayBase)FindObjectOfType(typeof(ZALRIVIAAppOfDayBase));
			if (found != null) {
				MMUSIAappOfDay = found;
			}
		}
		if (MMUSIAappOfDay != null) {
			loadIcon(api.appodayIconUrl, MMUSIAappOfDay.GetComponent<UITexture> (), true);
		}
	}

	/// <summary>
	/// Replaces api with fresh lists, so an earlier load's data is dropped. A news or more-games
	/// entry with a missing or unparsable field is logged and skipped. The top-level keys have no
	/// guard: one missing or malformed key throws and leaves api partly filled.
	/// </summary>
	void loadResultJSONObject (Dictionary<string, object> js) {
		api = new ApiBase ();
		api.news = new List<ItemNews> ();
		api.moregames = new List<ItemMoreGames> ();
		api.promo = new List<Promo> ();

 		// NEWS LIST
		var js_news  = js["news"] as List<object>;
		for (int i=0; i < js_news.Count; i++) {
			try {
				var js_news_item = js_news[i] as Dictionary<string, object>;
				ItemNews nw = new ItemNews ();
				nw.NewsID = int.Parse(js_news_item["NewsID"].ToString());
				nw.NewsLanguage = js_news_item["NewsLanguage"].ToString ();
				nw.NewsTitle = js_news_item["NewsTitle"].ToString ();
				nw.NewsDesc = js_news_item["NewsDesc"].ToString ();
				nw.NewsDate = DateTime.Parse(js_news_item["NewsDate"].ToString ());
				nw.NewsUrlLink = js_news_item["NewsUrlLink"].ToString ();
				nw.NewsUrlMarket = js_news_item["NewsUrlMarket"].ToString ();

				// For example, the URL a?b becomes a?b&- followed by the complement, and a becomes
				// a?- followed by it.
				if (nw.NewsUrlMarket.Contains("?")) {
					nw.NewsUrlMarket = nw.NewsUrlMarket  + "&-" + RefererComplement;
				} else {
					nw.NewsUrlMarket = nw.NewsUrlMarket + "?-" + RefererComplement;
				}

				nw.imgUrl = js_news_item["NewsImgUrl"].ToString ();
				api.news.Add(nw);
			} catch (Exception e) { Debug.LogException(e); }
		}

		// MORE GAMES LIST
		var js_moregames = js["moregames"] as List<object>;
		for (int i=0; i < js_moregames.Count; i++) {
			try {
				var js_moregames_item = js_moregames[i] as Dictionary<string, object>;


				ItemMoreGames mg = new ItemMoreGames ();

				mg.title = js_moregames_item["title"].ToString ();
				mg.urlImg = js_moregames_item["urlImg"].ToString ();
				mg.urlMarket = js_moregames_item["urlMarket"].ToString ();
				mg.pname = js_moregames_item["pname"].ToString ();
				mg.free = int.Parse(js_moregames_item["free"].ToString ());
				
				api.moregames.Add(mg);
			} catch (Exception e) { Debug.LogException(e); }
		}

		api.HasNewNews = int.Parse(js["HasNewNews"].ToString());
		api.HasNewUpdates = int.Parse(js["HasNewUpdates"].ToString());
		api.HasNewVersionAvailable = int.Parse(js["newVersionAvailable"].ToString());
		
		// Promo
		Promo promo = new Promo ();
		// The promos come from keys with no suffix, with 2 and with 3, and land at indexes 0, 1
		// and 2, the order Update checks them in.
		promo.promoId = int.Parse(js["promoId"].ToString());
		promo.promoTitle = js["promoTitle"].ToString();
		promo.promoDesc = js["promoDesc"].ToString();
		promo.promoUrl = js["promoUrl"].ToString();
		promo.promoIconUrl = js["promoIconUrl"].ToString();
		promo.promoPName = js["promoPName"].ToString();

		api.promo.Add (promo);

		promo = new Promo ();
		promo.promoId = int.Parse(js["promoId2"].ToString());
		promo.promoTitle = js["promoTitle2"].ToString();
		promo.promoDesc = js["promoDesc2"].ToString();
		promo.promoUrl = js["promoUrl2"].ToString();
		promo.promoIconUrl = js["promoIconUrl2"].ToString();
		promo.promoPName = js["promoPName2"].ToString();
		api.promo.Add (promo);

		promo = new Promo ();
		promo.promoId = int.Parse(js["promoId3"].ToString());
		promo.promoTitle = js["promoTitle3"].ToString();
		promo.promoDesc = js["promoDesc3"].ToString();
		promo.promoUrl = js["promoUrl3"].ToString();
		promo.promoIconUrl = js["promoIconUrl3"].ToString();
		promo.promoPName = js["promoPName3"].ToString();
		api.promo.Add (promo);

		// APP OF DAY
		api.appodayId = int.Parse(js["appodayId"].ToString());
		api.appodayName = js["appodayName"].ToString();
		api.appodayUrl = js["appodayUrl"].ToString();
		api.appodayIconUrl = js["appodayIconUrl"].ToString();
		
		// Lets an open UI refresh from the new api; without a root nothing is told.
		if (uirootZalrivia != null) {
			uirootZalrivia.BroadcastMsgZALRIVIA("ZALRIVIA_JsonApiLoaded");
		}
	}
	
	
	
	
	#region preferences
	/// <summary>
	/// launchCount counts StartZALRIVIA calls; Update shows promos only when it is above 1, that is
	/// from the second start on.
	/// </summary>
	void launchCountIncrement() {
		PlayerPrefs.SetInt ("ZALRIVIA_launchCount", getlaunchCount () + 1);
		PlayerPrefs.Save ();
	}
	int getlaunchCount() {
		return PlayerPrefs.GetInt ("ZALRIVIA_launchCount", 0);
	}

	/// <summary>
	/// Last promo id handled for each slot; it is 0 when never set, and no positive promo id
	/// matches 0.
	/// </summary>
	int getLatestPromoIDPref1() {
		return PlayerPrefs.GetInt ("ZALRIVIA_LatestPromoIDPref1");
	}
	int getLatestPromoIDPref2() {
		return PlayerPrefs.GetInt ("ZALRIVIA_LatestPromoIDPref2");
	}
	int getLatestPromoIDPref3() {
		return PlayerPrefs.GetInt ("ZALRIVIA_LatestPromoIDPref3");
	}

	void setLatestPromoIDPref1(int id) {
		PlayerPrefs.SetInt ("ZALRIVIA_LatestPromoIDPref1", id);
		PlayerPrefs.Save ();
	}

	void setLatestPromoIDPref2(int id) {
		PlayerPrefs.SetInt ("ZALRIVIA_LatestPromoIDPref2", id);
		PlayerPrefs.Save ();
	}

	void setLatestPromoIDPref3(int id) {
		PlayerPrefs.SetInt ("ZALRIVIA_LatestPromoIDPref3", id);
		PlayerPrefs.Save ();
	}	

	/// <summary>
	/// promoCount counts loads since a promo was last shown or found installed; slots 2 and 3 are
	/// tried only when it is a multiple of 3.
	/// </summary>
	void resetPromoCount() {
		PlayerPrefs.SetInt ("ZALRIVIA_promoCount", 0);
		PlayerPrefs.Save ();
	}
	void promoCountIncrement() {
		PlayerPrefs.SetInt ("ZALRIVIA_promoCount", getPromoCount () + 1);
		PlayerPrefs.Save ();
	}
	int getPromoCount() {
		return PlayerPrefs.GetInt ("ZALRIVIA_promoCount");
	}
	/// <summary>
	/// Clears all stored promo state and the launch count, so the next start behaves like a first
	/// one.
	/// </summary>
	public void resetALL() {
		setLatestPromoIDPref1 (0);
		setLatestPromoIDPref2 (0);
		setLatestPromoIDPref3 (0);
		resetPromoCount ();
		PlayerPrefs.SetInt("ZALRIVIA_launchCount", 0);
		PlayerPrefs.Save ();
	}
	#endregion
	
	/// <summary>
	/// Defaults appOfDay to false, so the picture is also cached on disk.
	/// </summary>
	public void loadIcon (string url, UITexture s) {
		loadIcon (url, s, false);
	}

	public void loadIcon (string url, UITexture s, bool appOfDay) {
		ZALRIVIAImgCacheManager.Instance.getImage (url, s, appOfDay);
	}
	
	#region displayZALRIVIAComponents
	/// <summary>
	/// Does nothing until api exists; newsLoaded is only set here, so further calls do nothing
	/// until something else clears it.
	/// </summary>
	public void showNews() {
		if (api == null) { return; }
		if (newsLoaded) { return; }
		newsLoaded = true;

		checkUIRoot();
		uirootZalrivia.DisplayNews();
	}

	public void showMoreGames() {
		if (api == null) { return; }
		if (moreGamesLoaded) { return; }
		moreGamesLoaded = true;

		checkUIRoot();
		uirootZalrivia.DisplayMoreGames();
	}

	/// <summary>
	/// Takes a 1-based slot number (1 to 3) and copies that promo into promoInfo and the fields
	/// DialogDownload uses; any other number throws.
	/// </summary>
	public void notifPromoDialogThread(int id) {
		id = id - 1;
		promoInfo = new PromoInfo ();
		promoInfo.title = api.promo[id].promoTitle;
		promoInfo.description = api.promo[id].promoDesc;
		promoInfo.iconUrl = api.promo[id].promoIconUrl;
		promo_pName = api.promo[id].promoPName;
		promo_pName = promo_pName + "";
		promo_id = api.promo[id].promoId;
		promo_url = api.promo[id].promoUrl;

		StartCoroutine (showNotifLate ());

	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the dialog waits until time
	/// runs again.
	/// </summary>
	IEnumerator showNotifLate() {
		yield return new WaitForSeconds (0.1f); // on attend un peu avant d'afficher....
		checkUIRoot();
		uirootZalrivia.DisplayPromoDialog();
	}

	void Update() {
		if (reset_prefs == true) {
			reset_prefs = false;
			resetALL();
		}
		if (ready) {
			ready = false;

			if (notifAllowed == true) {
				if (getlaunchCount () > 1) {
					
					bool hasShowPromo = false;

					// DISPLAY NOTIF PROMOTE
					if (api.promo [0].promoId > 0 && api.promo [0].promoId != getLatestPromoIDPref1 ()) {

					
						// Slot 1 is tried whenever its id is new. If the app is not installed, the
						// dialog shows and slots 2 and 3 are cleared so their promos may show
						// again. Either way, the id is stored and promoCount is reset.
						if (isPackageNameInDevice (api.promo [0].promoPName) == false) {

							resetPromoCount ();
							
							hasShowPromo = true;

							notifPromoDialogThread (1);
							setLatestPromoIDPref1 (api.promo [0].promoId);

							setLatestPromoIDPref2 (0);
							setLatestPromoIDPref3 (0);
						} else {
							resetPromoCount ();
							setLatestPromoIDPref1 (api.promo [0].promoId);
							hasShowPromo = false;
						}
					}
					
					// After a reset, the increment at the end leaves promoCount at 1, so the next
					// loads see 1, then 2, and skip; the one after sees 3 and may show. A fresh
					// install starts at 0 and may show at once.
					if (api.promo [1].promoId > 0 && hasShowPromo == false && getPromoCount () % 3 == 0 && api.promo [1].promoId != getLatestPromoIDPref2 ()) {
						
						
						if (isPackageNameInDevice (api.promo [1].promoPName) == false) {

							resetPromoCount ();
							
							hasShowPromo = true;
							notifPromoDialogThread (2);
							setLatestPromoIDPref2 (api.promo [1].promoId);

						} else {
							resetPromoCount ();
							setLatestPromoIDPref2 (api.promo [1].promoId);
							hasShowPromo = false;
						}
					}
					
					// Slot 3 can still be tried when slot 2 was skipped as installed, because that
					// branch leaves hasShowPromo false and the counter at 0.
					if (api.promo [2].promoId > 0 && hasShowPromo == false && getPromoCount () % 3 == 0 && api.promo [2].promoId != getLatestPromoIDPref3 ()) {

						
						if (isPackageNameInDevice (api.promo [2].promoPName) == false) {
						
							resetPromoCount ();

							hasShowPromo = true;
							notifPromoDialogThread (3);
							setLatestPromoIDPref3 (api.promo [2].promoId);
						} else {
							resetPromoCount ();
							setLatestPromoIDPref3 (api.promo [2].promoId);
							hasShowPromo = false;
						}
					}
					
					// Raised after every choice, so a reset above leaves it at 1.
					promoCountIncrement ();
				}
			
			}
			

		}
	}
	#endregion
	
	#region Network dependants Callbacks
	// when call HTTP request from coroutine, no need to wait response... but ok we never know
	IEnumerator ignoreResponse(WWW www)
	{
		// Only keeps the report request running until it ends; its result and any error are not
		// read.
		yield return www;
	}
	
	/// <summary>
	/// Opens promo_url and reports the click with the promo id, both set by the last
	/// notifPromoDialogThread call.
	/// </summary>
	public void DialogDownload() {

		Application.OpenURL (promo_url);
		
		var form = new WWWForm();
		form.AddField("di", getDeviceID());
		form.AddField("prid", promo_id);
		form.AddField("pn", getAppPackageName());
		form.AddField("a","clickpromo");
		form.AddField("dlg", "1");
		Dictionary<string,string> headers = new Dictionary<string, string>(); 
		headers.Add ("Accept-Encoding", "gzip, deflate");
		var www2 = new WWW(apiUrl, form.data, headers);
		StartCoroutine(ignoreResponse(www2));
		  
	}

	public void moreGamesDownload(ZALRIVIAMoreGameItem ns) {
		Application.OpenURL(ns.url);

		var form = new WWWForm();
		form.AddField("di", getDeviceID());
		form.AddField("pn", getAppPackageName());
		form.AddField("pn2", ns.pname);
		form.AddField("a","moregame");
		Dictionary<string,string> headers = new Dictionary<string, string>(); 
		headers.Add ("Accept-Encoding", "gzip, deflate");
		var www2 = new WWW(apiUrl, form.data, headers);
		StartCoroutine(ignoreResponse(www2));
	}

	/// <summary>
	/// News clicks send no package name, so this report does not call getAppPackageName.
	/// </summary>
	public void newsDownload(ZALRIVIANewsItem ns) {
		int id = ns.id;
		Application.OpenURL(ns.url);

		var form = new WWWForm();
		form.AddField("di", getDeviceID());
		form.AddField("nid", id);
		form.AddField("a","click");
		Dictionary<string,string> headers = new Dictionary<string, string>(); 
		headers.Add ("Accept-Encoding", "gzip, deflate");
		var www2 = new WWW(apiUrl, form.data, headers);
		StartCoroutine(ignoreResponse(www2));
	}

	/// <summary>
	/// The report is queued before the store URL opens; an empty app-of-the-day URL sends nothing.
	/// </summary>
	public void onClickAppofDay() {
		string url = api.appodayUrl;
		if (string.IsNullOrEmpty(url)) { return; }

		var form = new WWWForm();
		form.AddField("di", getDeviceID());
		form.AddField("aodid", api.appodayId);
		form.AddField("pn", getAppPackageName());
		form.AddField("a","appoday");
		Dictionary<string,string> headers = new Dictionary<string, string>(); 
		headers.Add ("Accept-Encoding", "gzip, deflate");
		var www2 = new WWW(apiUrl, form.data, headers);
		StartCoroutine(ignoreResponse(www2));

		Application.OpenURL(url);
	}
	#endregion
}
