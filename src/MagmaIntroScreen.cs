/*
 * Runs an intro screen that preloads scene 2 while showing a list of promoted apps fetched from a
 * remote API. Start posts device, language, package name and platform to apiUrl. WaitForRequest
 * either serves a cached reply under 15 minutes old or waits for the server, unzips gzip replies,
 * caches them and retries on error. The parsed items fill apiPreHome, and jsonReady turns each
 * into a button under wrapContent whose icon comes through IntroScreenImageCacheManager.
 * loadCoroutine drives the progress bar and keeps the loaded scene inactive until loadNextScene is
 * called, for instance by the Escape key.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System.IO;

using Ionic.Zlib;

using Nix.Text;

using Nix.Maths;

public class MagmaIntroScreen : MonoBehaviour
{

    public GameObject prefabButtonForList;

    public UIWrapContent wrapContent;
    public UIScrollView uiScrollView;

    /// <summary>
    /// set your package name !!!!!!!!!!!!!!!!
    /// </summary>
    public string PackageName;

    public UISlider uiSlider;
    public UILabel labelProgress;

    public UITexture background;

    /// <summary>
    /// Set once any promoted app is clicked; it only decides which tracking event loadNextScene
    /// sends.
    /// </summary>
    private bool clickedGameItem = false;

    /// <summary>
    /// Screen aspect last used by setBackground; Update compares against it to re-anchor the
    /// background when the screen shape changes.
    /// </summary>
    private float ratio = 0;


    /// <summary>
    /// the api urlbase
    /// </summary>
    public static string apiUrl = "https://api.prehome.example/api/mmusiaph.ashx";


    [SerializeField]
    /// <summary>
    /// json of prehome
    /// </summary>
    public preHome apiPreHome = new preHome();

    /// <summary>
    /// Failures counted by WaitForRequest; it retries while the count is at most 2 before
    /// incrementing, giving three retries in all.
    /// </summary>
    private int trycount = 0;


    /// <summary>
    /// Becomes true in jsonReady and starts the automatic scrolling in Update.
    /// </summary>
    private bool jsonIsLoaded = false;


    private bool AsyncSceneReady = false;

    private void Awake()
    {
        // A later copy destroys its component and its GameObject, so Instance keeps pointing at
        // the first one awakened.
        if (instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
            Debug.Log("Destroy MainManager instance !");
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// instance
    /// </summary>
    public static MagmaIntroScreen Instance
    {
        get
        {
            return instance;
        }
    }

    private static MagmaIntroScreen instance = null;


    // Use this for initialization
    void Start()
    {
        // An empty name also makes getAppPackageName throw inside StartZALRIVIA, so the loading
        // coroutine and background setup below do not run.
        if (PackageName == "0" || PackageName == "NOTSET" || PackageName == string.Empty)
        {
            Debug.LogError("PACKAGENAME NOT SET IN INTROSCREEN !!!");
        }

        //===========Start ZALRIVIA ==============
        StartZALRIVIA();

        //======update the bar loading=========
        StartCoroutine(loadCoroutine());

        PluginScript.Instance.track("IntroScreen/");

        setBackground();

    }


    /// <summary>
    /// Anchor the background to the screen orientation
    /// </summary>
    void setBackground()
    {
        ratio = Screen.width / Screen.height;

        Debug.Log("Background");
        // In landscape the background spans its anchor target's width and its top sits one width
        // above its bottom, making a square; portrait does the same along the height.
        // UpdateAnchors runs between the two pairs so background.width or background.height
        // already holds the stretched size when used as the offset.
        if (Screen.width > Screen.height)
        {

            background.leftAnchor.Set(0, 0f);
            background.rightAnchor.Set(1f, 0f);
            background.UpdateAnchors();

            background.bottomAnchor.Set(0f, 0f);
            background.topAnchor.Set(0f, background.width);
        }
        else
        {
            background.bottomAnchor.Set(0f, 0f);
            background.topAnchor.Set(1f, 0f);
            background.UpdateAnchors();

            background.leftAnchor.Set(0f, 0f);
            background.rightAnchor.Set(0f, background.height);
        }
    }


    /// <summary>
    /// Load the level
    /// </summary>
    public void loadNextScene()
    {
        // Releases the scene held back in loadCoroutine; once it activates, isDone turns true and
        // that coroutine's loop ends.
        @async.allowSceneActivation = true;

        //=======Tracking=========
        if (clickedGameItem)
        {
            PluginScript.Instance.track("IntroScreen/PlayButton/ClickedItem");
        }
        else
        {
            PluginScript.Instance.track("IntroScreen/PlayButton/NOTClickedItem");
        }
    }


    public void StartZALRIVIA()
    {
        loadUrlParam();
    }

    public void loadUrlParam()
    {
        WWWForm form = new WWWForm();
        
        // lng is "fr" on French systems and "en" on every other language.
        form.AddField("di", AndroidPlugin.Core.getUniqueID());
        form.AddField("lng", (Application.systemLanguage.Equals(SystemLanguage.French)) ? "fr" : "en");
        form.AddField("pn", getAppPackageName());
        form.AddField("os", getPlatformString());

        Dictionary<string, string> getheaders = new Dictionary<string, string>();

        Debug.Log("loading url : " + apiUrl );

        getheaders.Add("Accept-Encoding", "gzip");

        // Passing form.data makes this a POST; WaitForRequest decides whether its reply is used.
        WWW www = new WWW(MagmaIntroScreen.apiUrl, form.data, getheaders);

        StartCoroutine(WaitForRequest(www));
    }

    private IEnumerator WaitForRequest(WWW www)
    {

        // A cache file written under 15 minutes ago is used directly and the coroutine ends
        // without waiting for the request: one written 14 minutes ago is reused, one written 16
        // minutes ago is not.
        if (File.Exists(Application.persistentDataPath + "/mmusiaprehomejsoncache"))
        {
            if (File.GetLastWriteTime(Application.persistentDataPath + "/mmusiaprehomejsoncache").AddMinutes(15) > System.DateTime.Now)
            {
                Debug.Log("Recup du json dans le cache !");

                Debug.Log(File.GetLastWriteTime(Application.persistentDataPath + "/mmusiaprehomejsoncache"));
                Debug.Log(File.GetLastWriteTime(Application.persistentDataPath + "/mmusiaprehomejsoncache").AddMinutes(15));
                Debug.Log(System.DateTime.Now);

                loadJsonInApiObj(WorkAround.IO.File.ReadAllText(Application.persistentDataPath + "/mmusiaprehomejsoncache"));

                jsonReady();

                yield break;
            }
        }

        yield return www;


        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            string str = null;

            // The body is decompressed only when the server marks it gzip; otherwise str stays
            // null and the raw text is used.
            if (www.responseHeaders.ContainsKey("CONTENT-ENCODING"))
            {
                string encoding = www.responseHeaders["CONTENT-ENCODING"];
                if (encoding.Contains("gzip"))
                {
                    Debug.Log(www.text);
                    str = GZipStream.UncompressString(www.bytes);
                }
            }

            if (str == null)
            {
                str = www.text;
            }

            Debug.Log(str);

            loadJsonInApiObj(str);
            // The fresh reply replaces the cache file, restarting its 15-minute window.
            if (File.Exists(Application.persistentDataPath + "/mmusiaprehomejsoncache"))
            {
                File.Delete(Application.persistentDataPath + "/mmusiaprehomejsoncache");
            }
            WorkAround.IO.File.WriteAllText(Application.persistentDataPath + "/mmusiaprehomejsoncache", str);

            jsonReady();
        }
        else
        {
            Debug.LogError(www.error);
            // Each retry waits half a second and calls loadUrlParam again, which sends a new
            // request and starts a new WaitForRequest that checks the cache first. Once trycount
            // has reached 3, a failure falls back to the cache whatever its age; with no cache
            // file, jsonReady is never called and the list stays empty.
            if (trycount <= 2)
            {
                trycount++;
                yield return new WaitForSeconds(0.5f);
                loadUrlParam();
            }
            else
            {
                if (File.Exists(Application.persistentDataPath + "/mmusiaprehomejsoncache"))
                {
                    string str = null;

                    str = WorkAround.IO.File.ReadAllText(Application.persistentDataPath + "/mmusiaprehomejsoncache");

                    if (str == null)
                    {
                        str = www.text;
                    }
                    loadJsonInApiObj(str);

                    jsonReady();
                }

            }

        }
    }

    /// <summary>
    /// Expects an object with OK and items keys; when OK is "1", each element of items must be an
    /// object with appid, name, pname, url and iconurl, and is appended to apiPreHome.items without
    /// clearing earlier entries. A missing key throws from the dictionary indexer.
    /// </summary>
    public void loadJsonInApiObj(string str)
    {
        // recup du code
        Dictionary<string, object> dicJsonObj = MagmaJson.Deserialize(str) as Dictionary<string, object>;

        if (dicJsonObj["OK"].ToString() == "1")
        {
            Debug.Log("OK");
            Debug.Log(((List<object>)dicJsonObj["items"]).Count);

            List<object> items = (List<object>)dicJsonObj["items"];
            foreach (Dictionary<string, object> item in items)
            {
                preHome.preHomeItem ppHi = new preHome.preHomeItem();

                ppHi.appid = item["appid"].ToString();
                ppHi.name = item["name"].ToString();
                ppHi.pname = item["pname"].ToString();
                ppHi.url = item["url"].ToString();
                ppHi.iconurl = item["iconurl"].ToString();

                apiPreHome.items.Add(ppHi);
            }

        }
    }

    public string getPlatformString()
    {
        return "android";
    }

    /// <summary>
    /// Throws when PackageName is null or empty, so the request forms built in this class fail
    /// before any request is sent.
    /// </summary>
    public string getAppPackageName()
    {
        if (string.IsNullOrEmpty(MagmaIntroScreen.Instance.PackageName))
        {
            throw new UnityException("NO PACKAGENAME SET IN ZALRIVIA PREHOME UNITY MANAGER !!!");
        }

        return MagmaIntroScreen.Instance.PackageName;
    }

    void Update()
    {
        if (jsonIsLoaded)
        {
            // Moves the list content 10 units per second toward negative x once the items exist.
            uiScrollView.MoveRelative(new Vector3(-10 * Time.deltaTime, 0, 0));
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            loadNextScene();

        //========Ratio==========
        if (ratio != Screen.width / Screen.height)
        {
            setBackground();
        }
        //=======================
    }

    /// <summary>
    /// if we click on a button on the game in the list
    /// </summary>
    /// <param name="ns">the app/game clicked</param>
    public void preHomeClick(preHome.preHomeItem ns)
    {
        clickedGameItem = true;

        WWWForm form = new WWWForm();

        form.AddField("di", AndroidPlugin.Core.getUniqueID());
        // Same fields as loadUrlParam plus a=cph and pn2, the clicked app's pname; ignoreResponse
        // only logs the reply.
        form.AddField("a", "cph");
        form.AddField("lng", (Application.systemLanguage.Equals(SystemLanguage.French)) ? "fr" : "en");
        form.AddField("pn", getAppPackageName());
        form.AddField("pn2", ns.pname);
        form.AddField("os", getPlatformString());

        Dictionary<string, string> getheaders = new Dictionary<string, string>();
        getheaders.Add("Accept-Encoding", "gzip, deflate");

        WWW www = new WWW(MagmaIntroScreen.apiUrl, form.data, getheaders);

        StartCoroutine(ignoreResponse(www));

        PluginScript.Instance.track("IntroScreen/Click/" + ns.pname);
    }

    private IEnumerator ignoreResponse(WWW www)
    {

        yield return www;
        yield return www;

        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            Debug.Log("Click PreHome OK !");
        }
        else
        {
            Debug.LogError("Click PreHome ERROR !!! : " + www.error);
        }
    }

    /// <summary>
    /// When the json is ready -> generate the prefabs and load the pics
    /// </summary>
    private void jsonReady()
    {
        Debug.Log("Received !");

        for (int i = 0; i < apiPreHome.items.Count; i++)
        {
            // Buttons are named from their index, and SortAlphabetically below orders the children
            // by those names before WrapContent lays them out.
            GameObject goi = NGUITools.AddChild(wrapContent.gameObject, prefabButtonForList);
            IntroScreenButton isbutton = goi.GetComponent<IntroScreenButton>();

            isbutton.cleanImageAndLabelInList();
            isbutton.pname = apiPreHome.items[i].name;
            isbutton.itemFromApi = apiPreHome.items[i];
            goi.name = Nix.Text.Utils.int2String0000(i) + "button";

            //=================================
            //Optimisation pour ne pas bloquer le load du level
            //pour ne pas bloquer le chargement du level
            //=================================
            StartCoroutine(getAppIcon(0.01f, goi, apiPreHome.items[i].iconurl, apiPreHome.items[i].name, apiPreHome.items[i].url));
        }

        wrapContent.SortAlphabetically();
        wrapContent.WrapContent();

        jsonIsLoaded = true;
    }

    /// <summary>
    /// Waits waitTime seconds (0.01 from jsonReady) before asking IntroScreenImageCacheManager for
    /// the icon, so the requests are issued in later frames than the one that builds the list.
    /// </summary>
    private IEnumerator getAppIcon(float waitTime, GameObject go, string url, string appName, string urlMarket)
    {
        yield return new WaitForSeconds(waitTime);
        IntroScreenImageCacheManager.Instance.getImageCache(go.GetComponent<IntroScreenButton>(), url, null, string.Empty, appName, urlMarket);
    }


    //======The bar======
    private AsyncOperation @async = null;

    /// <summary>
    /// Coroutine for the loading
    /// </summary>
    /// <returns></returns>
    IEnumerator loadCoroutine()
    {

        Debug.Log("Loading starts");
        // La scène est en cours de chargement.
        @async = Application.LoadLevelAsync(2);//should work for our needs
        // On empêche ici la scène d'où l'on vient de s’activer automatiquement  une fois le chargement terminé.
        @async.allowSceneActivation = false;
        @async.priority = 0;

        // The loop ends only after loadNextScene allows activation; until then progress holds at
        // 0.9, and each pass through that branch waits 3 seconds and then pins the bar at 100%.
        while (!@async.isDone)
        {
            Debug.Log("Loading Progress : " + @async.progress);
            // @async.prog renvoie la valeur 0.9f lorsque le chargement est terminé (souvent 1f dans les livres).


            if (@async.progress == 0.9f)
            {
                Debug.Log("Loading done - ACTIVATE SCENE");

                AsyncSceneReady = true;
                yield return new WaitForSeconds(3f);
                uiSlider.sliderValue = 1.0f;
                labelProgress.text = "100%";
            }
            else
            {
                // Below 0.9 the slider follows raw progress and the label shows a percentage with
                // no decimals.
                uiSlider.sliderValue = @async.progress;
                labelProgress.text = string.Format("{0:0}", Nix.Maths.Utils.getPercent(1f, @async.progress, 0f)) + "%";
            }
            yield return 0;
        }
    }



    /// <summary>
    /// Class for deserialize json
    /// </summary>
    [System.Serializable]
    public class preHome
    {
        /// <summary>
        /// Filled only by loadJsonInApiObj; jsonReady builds one button per entry.
        /// </summary>
        public List<preHomeItem> items = new List<preHomeItem>();

        [System.Serializable]
        public class preHomeItem
        {
            public string appid = "0";
            public string name = string.Empty;
            public string pname = string.Empty;
            public string url = string.Empty;
            public string iconurl = string.Empty;
        }
    }

}
