/*
 * Runs the home menu scene: it sets up the screens on start, handles screen-to-screen navigation
 * with fade tweens, and keeps the table list's sort mode and difficulty in step with the saved
 * preferences in GlobalVariables.instance. Start prepares every screen once and then shows either
 * HomeUI or SelectTableUI. After that, the button handlers and BackButton go through
 * AnimBetweenScreens. Each transition is a chain of NGUI tween callbacks: the old screen fades
 * out, PlaySecondTween fades the new one in, DisableAfterTween hides the old one, and EnableBack
 * clears the canBack and playingAnim locks. Screen.width > Screen.height picks index 0 of the
 * paired arrays, and any other shape picks index 1. SetUIs and its coroutine re-anchor the layout
 * whenever HomeUI, SelectTableUI or SettingsUI comes in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainHome : MonoBehaviour
{
    /// <summary>
    /// A separate enum from GlobalEnums.enumSorting. The sort methods, SetSortButton and
    /// waitEndFrameSetUI all switch on GlobalEnums.enumSorting instead.
    /// </summary>
    protected enum GridSorting
    {
        Alphabetical,
        RandomSort,
        MostPlayed,
        BestScore,
        Stars
    }

    protected GridSorting sorting = GridSorting.BestScore;

    [Header("UI's")]
    public GameObject HomeUI;
    public GameObject SelectTableUI;
    public GameObject SettingsUI;
    public GameObject GameCenterUI;
    public GameObject GoogleGameCenterUI;
    public GameObject QuitUI;

    /// <summary>
    /// SetUIs turns these on or off from the screen shape: landscape ones when width &gt; height,
    /// portrait ones when width &lt; height. On a square screen both sets end up inactive.
    /// </summary>
    public GameObject[] LandscapeUIs;
    public GameObject[] PortraitUIs;

    [Header("Home")]
    public GameObject[] googleButton;
    public GameObject[] gameCenterButton;
    public GameObject appOfDay;
    public UISprite appofdayFrame;
    public GameObject newsletterButton;
    public GameObject[] removeAdsButtons;

    [Header("Table selection")]
    public GameObject tableSelectionPrefab;
    public UIAtlas tableAtlas;
    /// <summary>
    /// Each sort button array holds one anchor per orientation. SetSortButton picks index 0 when
    /// the screen is wider than tall and index 1 otherwise. SetBuy and SetRefund move both entries.
    /// </summary>
    public SortingButtonAnchor[] alphabeticalButton;
    public SortingButtonAnchor[] mostPlayedButton;
    public SortingButtonAnchor[] randomButton;
    public SortingButtonAnchor[] bestTimeButton;
    public SortingButtonAnchor[] starsButton;
    public SortingButtonAnchor[] lastPlayedButton;
    public GameObject[] backButtons;
    public UISprite[] backgroundScrollView;
    public UIAnchor[] Anchors;

    /// <summary>
    /// Indexed by the same orientation rule. The chosen entry's TableTween replays the table
    /// animation after a sort or difficulty change.
    /// </summary>
    public ScrollViewEx[] scrollviews;

    /// <summary>
    /// Mirrors GlobalVariables.instance.sortingPref.val. Each Sort method writes both, and
    /// SetSortButton reads this copy to decide which button is drawn large.
    /// </summary>
    private GlobalEnums.enumSorting currentSort;

    [Header("Game Center")]
    public GameObject[] connectButtons;
    public GameObject[] leaderboardButtons;
    public GameObject[] achievementsButtons;

    [Header("DifficultyButton")]
    public GameObject EasyButtonL;
    public GameObject MediumButtonL;
    public GameObject HardButtonL;
    public GameObject EasyButtonP;
    public GameObject MediumButtonP;
    public GameObject HardButtonP;

    [Header("Settings")]
    private GameObject PreviousUI;
    private GameObject CurrentUI;
    public GameObject[] settingsLabels;
    public GameObject[] restoreButtons;
    public GameObject[] facebookButtons;

    /// <summary>
    /// The PopupAnim arrays are indexed by orientation. For the TweenAlpha arrays only element 0 is
    /// used, whatever the orientation.
    /// </summary>
    [Header("Tweens")]
    public PopupAnim[] TW_GoogleGameCenter;
    public PopupAnim[] TW_GameCenter;
    public PopupAnim[] TW_QuitScreen;
    public TweenAlpha[] TW_SelectTable;
    public TweenAlpha[] TW_Settings;
    public TweenAlpha[] TW_Home;

    [Header("Amazon props")]
    public GameObject[] MoreGamesBtn;
    public GameObject[] OtherGamesBtn;
    public GameObject[] QuitBtnL;
    public GameObject[] QuitBtnP;
    public UISprite LeftBtn, RightBtn;


    public GameObject pub_banner;
    public GameObject boughtToast;

    private bool tableSetLandscape;
    private bool tableSetPortrait;

    /// <summary>
    /// Cleared by AnimBetweenScreens and set again by EnableBack, so BackButton (and with it the
    /// Escape key) does nothing while a transition is running.
    /// </summary>
    private bool canBack = true;

    private bool fromPause;

    /// <summary>
    /// Same lifetime as canBack. PlayButton checks it, so a second tap during a fade does not start
    /// another transition.
    /// </summary>
    public bool playingAnim;

    /// <summary>
    /// Set by ZALRIVIAListOpen and cleared by ZALRIVIAListClose. While true, Update ignores Escape.
    /// </summary>
    public bool zalriviaIsOpen;


    void Start()
    {
        // The rating popup shows once lastShowAskLaunch reaches 9. The counter only moves while
        // askSet is false, and askSet is set to true right after this block. As a result, later
        // Start calls on the same GlobalVariables instance do not advance it. Example: a Start
        // that finds 8 raises it to 9. The next Start with askSet false finds 9, resets it to 0
        // and shows the popup.
        if (GlobalVariables.instance.showAskForRate.val)
        {
            if (GlobalVariables.instance.lastShowAskLaunch.val >= 9)
            {
                GlobalVariables.instance.lastShowAskLaunch.val = 0;
                GameObject askPopup = Instantiate(GlobalVariables.instance.askPrefab) as GameObject;
                // The popup is parented under HomeUI with a zero local position and unit scale, so
                // it sits centred in that UI whatever the prefab's own transform was.
                askPopup.transform.parent = HomeUI.transform;
                askPopup.transform.localPosition = Vector3.zero;
                askPopup.transform.localScale = new Vector3(1, 1, 1);
            }
            else if (!GlobalVariables.instance.askSet)
                GlobalVariables.instance.lastShowAskLaunch.val++;
        }
        GlobalVariables.instance.askSet = true;
        PluginScript.Instance.track("Home/");
        // SetUpCase must run before any screen is shown. It upper-cases the labels while
        // everything is active and then leaves every screen inactive, and the rest of Start relies
        // on that.
        SetUpCase();
        SoundManager.Instance.playMusic(GlobalEnums.enumMusic.HomeBGM);

        // If RemoveAdd is false, the banner object is hidden and hidePub(0) is called. If it is
        // true, SetBuy shifts the layout for the bought state.
        if (!GlobalVariables.instance.RemoveAdd.val)
        {
            PluginScript.Instance.hidePub(0);
            pub_banner.SetActive(false);
        }
        else
            SetBuy();
        // On the IsAmazon path, SetAmazon removes the sign-in and more-games buttons. Otherwise
        // the googleButton pair is shown, the gameCenterButton pair is hidden, and the sprite is
        // chosen from isSignedIn.
        if (AndroidPlugin.Core.IsAmazon())
        {
            SetAmazon();
        }
        else
        {

            gameCenterButton[0].SetActive(false);
            googleButton[0].SetActive(true);
            gameCenterButton[1].SetActive(false);
            googleButton[1].SetActive(true);

            // signIn is called only on the very first launch, and firstLaunch is cleared so later
            // launches skip it.
            if (GlobalVariables.instance.firstLaunch.val)
            {
                AndroidPlugin.GameServices.signIn();
                GlobalVariables.instance.firstLaunch.val = false;
            }

            if (PluginScript.Instance.isSignedIn())
            {
                googleButton[0].GetComponent<UISprite>().spriteName = "icn_game_center_android_on";
                googleButton[1].GetComponent<UISprite>().spriteName = "icn_game_center_android_on";
            }
            else
            {
                googleButton[0].GetComponent<UISprite>().spriteName = "icn_game_center_android_off";
                googleButton[1].GetComponent<UISprite>().spriteName = "icn_game_center_android_off";
            }
        }
        // nb_table is taken from the atlas size before TableList.Init runs. SetTableOfTheDay is
        // also called before Init, so the list is built after today's weekTables slot has been
        // picked.
        GlobalVariables.instance.nb_table = tableAtlas.spriteList.Count;
        SetTableOfTheDay();
        GameObject.Find("ListTable").GetComponent<TableList>().Init();
        // SettingsUI and all of its direct children are switched on so InitHome works on an active
        // hierarchy. Afterwards they are switched off again, leaving SettingsUI hidden as
        // SetUpCase left it.
        SettingsUI.SetActive(true);
        for (int i = 0; i < SettingsUI.transform.childCount; i++)
        {
            SettingsUI.transform.GetChild(i).gameObject.SetActive(true);
        }
        GetComponent<SettingsScript>().InitHome();
        for (int i = 0; i < SettingsUI.transform.childCount; i++)
        {
            SettingsUI.transform.GetChild(i).gameObject.SetActive(false);
        }
        SettingsUI.SetActive(false);

        // gotoselect opens the table selection straight away with Home as its back target, without
        // a transition. The flag is cleared so the next Start goes back to Home.
        if (GlobalVariables.instance.gotoselect)
        {
            SelectTableUI.SetActive(true);
            CurrentUI = SelectTableUI;
            PreviousUI = HomeUI;
            GlobalVariables.instance.gotoselect = false;

            // init is true so the difficulty buttons are redrawn even when the saved value already
            // matches. play is false so the table tween does not start yet.
            switch (GlobalVariables.instance.currentDifficulty.val)
            {
                case GlobalVariables.enumDifficulty.Easy:
                    SetToEasy(true, false);
                    break;
                case GlobalVariables.enumDifficulty.Medium:
                    SetToMedium(true, false);
                    break;
                case GlobalVariables.enumDifficulty.Hard:
                    SetToHard(true, false);
                    break;
            }

            if (!GlobalVariables.instance.RemoveAdd.val)
            {
                PluginScript.Instance.showPub(0);
            }

        }
        else
        {
            HomeUI.SetActive(true);
            CurrentUI = HomeUI;
        }
        // Called last, once one of HomeUI or SelectTableUI has been activated.
        GetComponent<GameOrientationManager>().setOrientationNowMenu();
    }

    /// <summary>
    /// Adjusts the menu for the IsAmazon path. It hides the sign-in, game-center and more-games
    /// buttons and the appOfDay object. Both removeAdsButtons are destroyed rather than hidden, so
    /// later SetActive calls on them have no object to act on.
    /// </summary>
    private void SetAmazon()
    {
        googleButton[0].transform.parent.gameObject.SetActive(false);
        googleButton[1].SetActive(false);
        gameCenterButton[0].SetActive(false);
        gameCenterButton[1].SetActive(false);
        MoreGamesBtn[0].SetActive(false);
        MoreGamesBtn[1].SetActive(false);
        appOfDay.SetActive(false);
        Destroy(removeAdsButtons[1]);
        Destroy(removeAdsButtons[0]);

        // QuitUI and its first two children are activated only while the quit buttons are moved,
        // then deactivated again. The loop bounds of 2 rely on QuitUI having at least two children
        // and on QuitBtnL and QuitBtnP holding at least two entries.
        QuitUI.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            QuitUI.transform.GetChild(i).gameObject.SetActive(true);
        }
        OtherGamesBtn[0].SetActive(false);
        OtherGamesBtn[1].SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            // Top and bottom anchors are lowered by the same amount, so each button moves down and
            // keeps its height. The QuitBtnL buttons move 42 units and the QuitBtnP buttons move
            // 66.
            QuitBtnL[i].GetComponent<UISprite>().topAnchor.absolute -= 42;
            QuitBtnL[i].GetComponent<UISprite>().bottomAnchor.absolute -= 42;
            QuitBtnP[i].GetComponent<UISprite>().topAnchor.absolute -= 66;
            QuitBtnP[i].GetComponent<UISprite>().bottomAnchor.absolute -= 66;
        }
        for (int i = 0; i < 2; i++)
        {
            QuitUI.transform.GetChild(i).gameObject.SetActive(false);
        }
        QuitUI.SetActive(false);
        HomeUI.SetActive(true);
        // HomeLandscapeUI is activated just long enough to set the side buttons' anchors. Bottom
        // -10 and top 130 give each button a height of 140. Then HomeLandscapeUI and HomeUI are
        // hidden again.
        HomeUI.transform.FindChild("HomeLandscapeUI").gameObject.SetActive(true);
        LeftBtn.bottomAnchor.absolute = -10;
        LeftBtn.topAnchor.absolute = 130;
        RightBtn.bottomAnchor.absolute = -10;
        RightBtn.topAnchor.absolute = 130;
        HomeUI.transform.FindChild("HomeLandscapeUI").gameObject.SetActive(false);
        HomeUI.SetActive(false);
    }

    void ZALRIVIAListOpen()
    {
        // Besides setting the flag, opening this list calls hidePub(0). Closing it only clears the
        // flag.
        PluginScript.Instance.hidePub(0);
        zalriviaIsOpen = true;
    }

    void ZALRIVIAListClose()
    {
        zalriviaIsOpen = false;
    }

    void Update()
    {
        // The Escape key is routed through BackButton, which is itself blocked while canBack is
        // false.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (zalriviaIsOpen)
                return;
            BackButton();
        }
    }

    public void DisplayToaster()
    {
        // The toast is parented to the main camera with unit scale at local y 1000. The prefab's
        // own animation, if any, takes over from there.
        GameObject toast = Instantiate(boughtToast) as GameObject;
        toast.transform.parent = Camera.main.transform;
        toast.transform.localPosition = new Vector3(0, 1000, 0);
        toast.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Layout for the bought state: both removeAdsButtons are hidden and the surrounding widgets
    /// are moved up to take their space. Every value here has a matching value in SetRefund. For
    /// example, the first sort button row goes from top -34 and bottom -140 there to -54 and -160
    /// here, a shift of 20 units that keeps the height at 106.
    /// </summary>
    public void SetBuy()
    {
        removeAdsButtons[1].SetActive(false);
        removeAdsButtons[0].SetActive(false);
        settingsLabels[0].GetComponent<UILabel>().topAnchor.absolute = -20;
        settingsLabels[0].GetComponent<UILabel>().bottomAnchor.absolute = -135;
        settingsLabels[1].GetComponent<UILabel>().topAnchor.absolute = -22;
        settingsLabels[1].GetComponent<UILabel>().bottomAnchor.absolute = -96;
        backgroundScrollView[0].topAnchor.absolute = -108;

        EasyButtonP.GetComponent<UISprite>().topAnchor.absolute = -69;
        EasyButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -195;
        MediumButtonP.GetComponent<UISprite>().topAnchor.absolute = -69;
        MediumButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -195;
        HardButtonP.GetComponent<UISprite>().topAnchor.absolute = -69;
        HardButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -195;
        backButtons[1].GetComponent<UISprite>().topAnchor.absolute = -25;
        backButtons[1].GetComponent<UISprite>().bottomAnchor.absolute = -223;
        backgroundScrollView[1].topAnchor.absolute = -220;


        // SetTopBot is applied to all six sort buttons of one entry with the same pair, so each
        // row stays level. Entry 1 gets a taller pair (height 135) than entry 0 (height 106).
        alphabeticalButton[0].SetTopBot(-54, -160);
        mostPlayedButton[0].SetTopBot(-54, -160);
        randomButton[0].SetTopBot(-54, -160);
        bestTimeButton[0].SetTopBot(-54, -160);
        starsButton[0].SetTopBot(-54, -160);
        lastPlayedButton[0].SetTopBot(-54, -160);

        alphabeticalButton[1].SetTopBot(-75, -210);
        mostPlayedButton[1].SetTopBot(-75, -210);
        randomButton[1].SetTopBot(-75, -210);
        bestTimeButton[1].SetTopBot(-75, -210);
        starsButton[1].SetTopBot(-75, -210);
        lastPlayedButton[1].SetTopBot(-75, -210);
    }

    /// <summary>
    /// Undoes SetBuy: both removeAdsButtons are shown again and every anchor goes back to the
    /// values used when RemoveAdd is false.
    /// </summary>
    public void SetRefund()
    {
        removeAdsButtons[1].SetActive(true);
        removeAdsButtons[0].SetActive(true);
        settingsLabels[0].GetComponent<UILabel>().topAnchor.absolute = -88;
        settingsLabels[0].GetComponent<UILabel>().bottomAnchor.absolute = -131;
        settingsLabels[1].GetComponent<UILabel>().topAnchor.absolute = -154;
        settingsLabels[1].GetComponent<UILabel>().bottomAnchor.absolute = -96;
        backgroundScrollView[0].topAnchor.absolute = -235;

        EasyButtonP.GetComponent<UISprite>().topAnchor.absolute = -368;
        EasyButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -244;
        MediumButtonP.GetComponent<UISprite>().topAnchor.absolute = -368;
        MediumButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -244;
        HardButtonP.GetComponent<UISprite>().topAnchor.absolute = -368;
        HardButtonP.GetComponent<UISprite>().bottomAnchor.absolute = -244;
        backButtons[1].GetComponent<UISprite>().topAnchor.absolute = -199;
        backButtons[1].GetComponent<UISprite>().bottomAnchor.absolute = -397;
        backgroundScrollView[1].topAnchor.absolute = -365;

        alphabeticalButton[0].SetTopBot(-34, -140);
        mostPlayedButton[0].SetTopBot(-34, -140);
        randomButton[0].SetTopBot(-34, -140);
        bestTimeButton[0].SetTopBot(-34, -140);
        starsButton[0].SetTopBot(-34, -140);
        lastPlayedButton[0].SetTopBot(-34, -140);

        alphabeticalButton[1].SetTopBot(-55, -190);
        mostPlayedButton[1].SetTopBot(-55, -190);
        randomButton[1].SetTopBot(-55, -190);
        bestTimeButton[1].SetTopBot(-55, -190);
        starsButton[1].SetTopBot(-55, -190);
        lastPlayedButton[1].SetTopBot(-55, -190);
    }

    /// <summary>
    /// Unity's FindObjectsOfType returns only active objects. So every screen and every orientation
    /// root is switched on first, all UILabel texts are upper-cased, and then everything is
    /// switched off again. A label created or re-texted later, for example by
    /// UpdateGoogleGameCenter, is not covered and calls ToUpper itself.
    /// </summary>
    public void SetUpCase()
    {
        HomeUI.SetActive(true);
        SelectTableUI.SetActive(true);
        SettingsUI.SetActive(true);
        GameCenterUI.SetActive(true);
        GoogleGameCenterUI.SetActive(true);
        QuitUI.SetActive(true);

        foreach (GameObject go in LandscapeUIs)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in PortraitUIs)
        {
            go.SetActive(true);
        }

        UILabel[] labels = FindObjectsOfType<UILabel>();

        foreach (UILabel l in labels)
        {
            l.text = l.text.ToUpper();
        }

        foreach (GameObject go in LandscapeUIs)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in PortraitUIs)
        {
            go.SetActive(false);
        }

        HomeUI.SetActive(false);
        SelectTableUI.SetActive(false);
        SettingsUI.SetActive(false);
        GameCenterUI.SetActive(false);
        GoogleGameCenterUI.SetActive(false);
        QuitUI.SetActive(false);
    }

    /// <summary>
    /// Shows the orientation roots that match the current screen shape. The deferred coroutine then
    /// redoes the anchors that need the new layout to exist first.
    /// </summary>
    public void SetUIs()
    {
        foreach (GameObject go in LandscapeUIs)
        {
            go.SetActive(Screen.width > Screen.height);
        }

        foreach (GameObject go in PortraitUIs)
        {
            go.SetActive(Screen.width < Screen.height);
        }
        StartCoroutine(waitEndFrameSetUI());
    }

    private IEnumerator waitEndFrameSetUI()
    {
        // On the IsAmazon path appOfDay was hidden by SetAmazon, so its repositioning is skipped.
        bool set = true;
        if (AndroidPlugin.Core.IsAmazon())
            set = false;
        if (HomeUI.activeSelf && set)
        {
            // Waits one frame so the orientation roots switched by SetUIs are in place before
            // appOfDay is re-anchored to Camera.allCameras[1]. That index needs at least two
            // enabled cameras.
            yield return new WaitForEndOfFrame();
            // Both orientations give appOfDay a 122 by 122 size. In landscape it is anchored left
            // at 45 to 167 and vertically around the middle (0.5 with offsets 35 to 157). In
            // portrait it goes to the lower left at 38 to 233 and 40 to 235. The child texture, if
            // any, gets a slightly wider inset in portrait (21 on each side against 11 to 15).
            if (Screen.width > Screen.height)
            {
                appOfDay.GetComponent<UISprite>().SetAnchor(Camera.allCameras[1].gameObject);
                appOfDay.GetComponent<UISprite>().leftAnchor.Set(0, 45);
                appOfDay.GetComponent<UISprite>().rightAnchor.Set(0, 167);
                appOfDay.GetComponent<UISprite>().topAnchor.Set(0.5f, 157);
                appOfDay.GetComponent<UISprite>().bottomAnchor.Set(0.5f, 35);
                appOfDay.GetComponent<UISprite>().SetDimensions(122, 122);
                if (appOfDay.GetComponentInChildren<UITexture>())
                {
                    appOfDay.GetComponentInChildren<UITexture>().leftAnchor.Set(0, 11);
                    appOfDay.GetComponentInChildren<UITexture>().rightAnchor.Set(1, -15);
                    appOfDay.GetComponentInChildren<UITexture>().topAnchor.Set(1, -13);
                    appOfDay.GetComponentInChildren<UITexture>().bottomAnchor.Set(0, 13);
                }
            }
            else
            {
                appOfDay.GetComponent<UISprite>().SetAnchor(Camera.allCameras[1].gameObject);
                appOfDay.GetComponent<UISprite>().SetDimensions(122, 122);
                appOfDay.GetComponent<UISprite>().leftAnchor.Set(0, 38);
                appOfDay.GetComponent<UISprite>().rightAnchor.Set(0, 233);
                appOfDay.GetComponent<UISprite>().topAnchor.Set(0, 235);
                appOfDay.GetComponent<UISprite>().bottomAnchor.Set(0, 40);
                if (appOfDay.GetComponentInChildren<UITexture>())
                {
                    appOfDay.GetComponentInChildren<UITexture>().leftAnchor.Set(0, 21);
                    appOfDay.GetComponentInChildren<UITexture>().rightAnchor.Set(1, -21);
                    appOfDay.GetComponentInChildren<UITexture>().topAnchor.Set(1, -21);
                    appOfDay.GetComponentInChildren<UITexture>().bottomAnchor.Set(0, 21);
                }
            }
        }
        // Uses whatever currentSort already holds. The saved preference is copied into it only
        // further down, inside the SelectTableUI branch.
        SetSortButton(1);
        if (SelectTableUI.activeSelf)
        {
            // The short wait comes before the chosen scroll view is set up and the saved sort is
            // applied again. init true forces the button state to refresh even though the
            // preference did not change, and play false skips the table tween.
            yield return new WaitForSeconds(0.05f);
            int index = (Screen.width > Screen.height) ? 0 : 1;
            scrollviews[index].SetUp();
            currentSort = GlobalVariables.instance.sortingPref.val;
            switch (currentSort)
            {
                case GlobalEnums.enumSorting.Alphabetical:
                    SortAlphabetical(true, false);
                    break;
                case GlobalEnums.enumSorting.MostPlayed:
                    SortMostPlayed(true, false);
                    break;
                case GlobalEnums.enumSorting.Randoms:
                    SortRandom(false);
                    break;
                case GlobalEnums.enumSorting.BestTime:
                    SortBestScore(true, false);
                    break;
                case GlobalEnums.enumSorting.Stars:
                    SortStars(true, false);
                    break;
                case GlobalEnums.enumSorting.LastPlayed:
                    SortLastPlayed(true, false);
                    break;
            }
        }
        // The UIAnchor components are enabled for about half a second and then disabled again.
        // They reposition themselves while the new layout settles and stay fixed afterwards.
        yield return new WaitForEndOfFrame();
        foreach (UIAnchor anchor in Anchors)
        {
            anchor.enabled = true;
        }

        yield return new WaitForSeconds(0.5f);
        foreach (UIAnchor anchor in Anchors)
        {
            anchor.enabled = false;
        }

    }

    /// <summary>
    /// From Home, Back opens the quit screen. From any other screen, it returns to PreviousUI.
    /// Going back to Home with RemoveAdd false also calls hidePub(0) and hides the banner object.
    /// </summary>
    public void BackButton()
    {
        if (!canBack)
            return;
        if (CurrentUI.Equals(HomeUI))
        {
            PluginScript.Instance.track("Home/Quit");
            QuitUI.SetActive(true);
            CurrentUI = QuitUI;
            PreviousUI = HomeUI;
            AnimBetweenScreens(HomeUI, QuitUI);
        }
        else
        {
            // PreviousUI is activated before the transition. AnimBetweenScreens then deactivates
            // it again at once, and PlaySecondTween turns it back on when the fade-out ends.
            PreviousUI.SetActive(true);
            AnimBetweenScreens(CurrentUI, PreviousUI);
            CurrentUI = PreviousUI;
            if (CurrentUI == HomeUI && !GlobalVariables.instance.RemoveAdd.val)
            {
                PluginScript.Instance.hidePub(0);
                pub_banner.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called from the quit screen. It resets both navigation fields to Home and fades back.
    /// </summary>
    public void CancelExit()
    {
        PreviousUI = HomeUI;
        CurrentUI = HomeUI;
        HomeUI.SetActive(true);
        AnimBetweenScreens(QuitUI, HomeUI);
        if (!GlobalVariables.instance.RemoveAdd.val)
        {
            PluginScript.Instance.hidePub(0);
        }
    }

    /// <summary>
    /// The quit screen's tween for the current orientation plays backwards from fully shown.
    /// QuitGame is registered as its finish callback, so the app quits only after the fade-out
    /// ends.
    /// </summary>
    public void ConfirmExit()
    {
        int index = (Screen.width > Screen.height) ? 0 : 1;
        EventDelegate ev = new EventDelegate(this, "QuitGame");
        TW_QuitScreen[index].AddOnFinished(ev);
        TW_QuitScreen[index].tweenFactor = 1;
        TW_QuitScreen[index].PlayReverse();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// On the first run (firstTuto true), Play sends the player to the "Tutorial" scene through the
    /// "Loading" scene and clears the flag. Every later run opens the table selection instead.
    /// </summary>
    public void PlayButton()
    {
        if (playingAnim)
            return;
        if (GlobalVariables.instance.firstTuto.val)
        {
            GlobalVariables.instance.firstTuto.val = false;
            GlobalVariables.instance.currentLoadingScene = "Tutorial";
            SoundManager.Instance.changeMusic(GlobalEnums.enumMusic.GameAmbiant, 0.4f);
            Application.LoadLevel("Loading");
        }
        else
        {

            PreviousUI = HomeUI;
            CurrentUI = SelectTableUI;
            SelectTableUI.SetActive(true);
            AnimBetweenScreens(HomeUI, SelectTableUI);
            // init is true so the difficulty buttons match the saved value, and play is false. The
            // table tween is left to the SelectTableUI transition.
            switch (GlobalVariables.instance.currentDifficulty.val)
            {
                case GlobalVariables.enumDifficulty.Easy:
                    SetToEasy(true, false);
                    break;
                case GlobalVariables.enumDifficulty.Medium:
                    SetToMedium(true, false);
                    break;
                case GlobalVariables.enumDifficulty.Hard:
                    SetToHard(true, false);
                    break;
            }

            SetUIs();
        }
    }

    public void MoreGamesButton()
    {
        PluginScript.Instance.showMoreGames();
    }

    public void AppOfDayButton()
    {
    }

    /// <summary>
    /// The pair of facebookButtons is shown only while FacebookPlugin reports a connection. The
    /// check runs each time Settings is opened, so it follows a connection made elsewhere.
    /// </summary>
    public void SettingsButton()
    {
        PreviousUI = HomeUI;
        CurrentUI = SettingsUI;
        SettingsUI.SetActive(true);

        if (!FacebookPlugin.Instance.isConnected)
        {
            facebookButtons[0].SetActive(false);
            facebookButtons[1].SetActive(false);
        }
        else
        {
            facebookButtons[0].SetActive(true);
            facebookButtons[1].SetActive(true);
        }

        AnimBetweenScreens(HomeUI, SettingsUI);
        GetComponent<SettingsScript>().UpdateBackground();
    }

    public void DisplayGameCenter()
    {
        PreviousUI = HomeUI;
        CurrentUI = GameCenterUI;
        GameCenterUI.SetActive(true);
        AnimBetweenScreens(HomeUI, GameCenterUI);
    }

    /// <summary>
    /// Waits half a second before refreshing the sign-in panel, giving the plugin time to report
    /// the new signed-in state.
    /// </summary>
    public IEnumerator WaitForUnlog()
    {
        yield return (new WaitForSeconds(0.5f));
        UpdateGoogleGameCenter(true);
    }

    public void DisplayGoogleGameCenter()
    {
        PreviousUI = HomeUI;
        CurrentUI = GoogleGameCenterUI;
        UpdateGoogleGameCenter(true);

        GoogleGameCenterUI.SetActive(true);
        AnimBetweenScreens(HomeUI, GoogleGameCenterUI);
    }

    /// <summary>
    /// GoogleGameCenterUI is activated for the refresh and then restored to its previous state. The
    /// sign-in state sets the connect label text and the look of the leaderboard and achievements
    /// buttons. Signed in, they are white, clickable, and have a coloured label. Signed out, their
    /// collider is disabled and sprite and label share one greyed colour.
    /// </summary>
    public void UpdateGoogleGameCenter(bool keep)
    {
        bool active = GoogleGameCenterUI.activeSelf;
        GoogleGameCenterUI.SetActive(true);
        if (PluginScript.Instance.isSignedIn())
        {
            googleButton[0].GetComponent<UISprite>().spriteName = "icn_game_center_android_on";
            googleButton[1].GetComponent<UISprite>().spriteName = "icn_game_center_android_on";

            for (int i = 0; i < connectButtons.Length; i++)
            {
                connectButtons[i].GetComponent<UILabel>().text = TextManager.translate["res_google_disconnect"].ToUpper();
                leaderboardButtons[i].GetComponent<UISprite>().color = Color.white;
                leaderboardButtons[i].GetComponent<BoxCollider>().enabled = true;
                leaderboardButtons[i].transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.98039216f, 0.8117647f, 0.23137255f);
                achievementsButtons[i].GetComponent<UISprite>().color = Color.white;
                achievementsButtons[i].GetComponent<BoxCollider>().enabled = true;
                achievementsButtons[i].transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.98039216f, 0.8117647f, 0.23137255f);
            }
        }
        else
        {
            googleButton[0].GetComponent<UISprite>().spriteName = "icn_game_center_android_off";
            googleButton[1].GetComponent<UISprite>().spriteName = "icn_game_center_android_off";

            for (int i = 0; i < connectButtons.Length; i++)
            {
                connectButtons[i].GetComponent<UILabel>().text = TextManager.translate["res_google_connect"].ToUpper();
                leaderboardButtons[i].GetComponent<UISprite>().color = new Color(0.54901963f, 0.54901963f, 0.54901963f);
                leaderboardButtons[i].GetComponent<BoxCollider>().enabled = false;
                leaderboardButtons[i].transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.54901963f, 0.54901963f, 0.54901963f);
                achievementsButtons[i].GetComponent<UISprite>().color = new Color(0.54901963f, 0.54901963f, 0.54901963f);
                achievementsButtons[i].GetComponent<BoxCollider>().enabled = false;
                achievementsButtons[i].transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.54901963f, 0.54901963f, 0.54901963f);
            }
        }
        // After the first launch, any pending autoConnect flag is cleared here.
        if (!GlobalVariables.instance.firstLaunch.val && GlobalVariables.instance.autoConnect.val)
            GlobalVariables.instance.autoConnect.val = false;

        // If the panel was already open, checkButton polls the sign-in state. While the user stays
        // signed out, each check calls this method again, and that call starts the next check,
        // giving a retry every 0.1 seconds until sign-in succeeds or the panel closes.
        if (!active)
            GoogleGameCenterUI.SetActive(false);
        else
            StartCoroutine(checkButton(keep));
    }

    /// <summary>
    /// Runs only while the panel is open. A signed-out result refreshes the panel and resets the
    /// leaderboard and achievements buttons to unit scale. A signed-in result ends the polling
    /// loop.
    /// </summary>
    private IEnumerator checkButton(bool keep)
    {
        yield return new WaitForSeconds(0.1f);
        if (!PluginScript.Instance.isSignedIn())
        {
            UpdateGoogleGameCenter(keep);
            for (int i = 0; i < connectButtons.Length; i++)
            {
                leaderboardButtons[i].transform.localScale = Vector3.one;
                achievementsButtons[i].transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// The selected sort button is played large. Buttons listed before it in the fixed order
    /// (alphabetical, most played, random, best time, stars, last played) play left, and those
    /// after it play right. For example, Stars makes the first four play left and last played play
    /// right. factor is passed unchanged to every anchor: waitEndFrameSetUI passes 1 and the Sort
    /// methods pass 0.
    /// </summary>
    public void SetSortButton(float factor)
    {
        int index = (Screen.width > Screen.height) ? 0 : 1;
        switch (currentSort)
        {
            case GlobalEnums.enumSorting.Alphabetical:
                alphabeticalButton[index].PlayLarge(factor);
                mostPlayedButton[index].PlayRight(factor);
                randomButton[index].PlayRight(factor);
                bestTimeButton[index].PlayRight(factor);
                starsButton[index].PlayRight(factor);
                lastPlayedButton[index].PlayRight(factor);
                break;
            case GlobalEnums.enumSorting.MostPlayed:
                alphabeticalButton[index].PlayLeft(factor);
                mostPlayedButton[index].PlayLarge(factor);
                randomButton[index].PlayRight(factor);
                bestTimeButton[index].PlayRight(factor);
                starsButton[index].PlayRight(factor);
                lastPlayedButton[index].PlayRight(factor);
                break;
            case GlobalEnums.enumSorting.Randoms:
                alphabeticalButton[index].PlayLeft(factor);
                mostPlayedButton[index].PlayLeft(factor);
                randomButton[index].PlayLarge(factor);
                bestTimeButton[index].PlayRight(factor);
                starsButton[index].PlayRight(factor);
                lastPlayedButton[index].PlayRight(factor);
                break;
            case GlobalEnums.enumSorting.BestTime:
                alphabeticalButton[index].PlayLeft(factor);
                mostPlayedButton[index].PlayLeft(factor);
                randomButton[index].PlayLeft(factor);
                bestTimeButton[index].PlayLarge(factor);
                starsButton[index].PlayRight(factor);
                lastPlayedButton[index].PlayRight(factor);
                break;
            case GlobalEnums.enumSorting.Stars:
                alphabeticalButton[index].PlayLeft(factor);
                mostPlayedButton[index].PlayLeft(factor);
                randomButton[index].PlayLeft(factor);
                bestTimeButton[index].PlayLeft(factor);
                starsButton[index].PlayLarge(factor);
                lastPlayedButton[index].PlayRight(factor);
                break;
            case GlobalEnums.enumSorting.LastPlayed:
                alphabeticalButton[index].PlayLeft(factor);
                mostPlayedButton[index].PlayLeft(factor);
                randomButton[index].PlayLeft(factor);
                bestTimeButton[index].PlayLeft(factor);
                starsButton[index].PlayLeft(factor);
                lastPlayedButton[index].PlayLarge(factor);
                break;
        }
    }

    /// <summary>
    /// Without init, choosing the sort that is already saved does nothing. Otherwise the sort is
    /// stored in currentSort and the saved preference, the buttons are updated, and the table tween
    /// of the current orientation replays when play is true.
    /// </summary>
    public void SortAlphabetical(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.sortingPref.val == GlobalEnums.enumSorting.Alphabetical && !init)
            return;
        currentSort = GlobalEnums.enumSorting.Alphabetical;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.Alphabetical;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    /// <summary>
    /// Unlike the other sort methods, this one has no same-value check, so every call stores
    /// Randoms again and replays the tween when play is true.
    /// </summary>
    public void SortRandom(bool play = true)
    {
        currentSort = GlobalEnums.enumSorting.Randoms;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.Randoms;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    public void SortMostPlayed(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.sortingPref.val == GlobalEnums.enumSorting.MostPlayed && !init)
            return;
        currentSort = GlobalEnums.enumSorting.MostPlayed;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.MostPlayed;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    public void SortBestScore(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.sortingPref.val == GlobalEnums.enumSorting.BestTime && !init)
            return;
        currentSort = GlobalEnums.enumSorting.BestTime;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.BestTime;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    public void SortLastPlayed(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.sortingPref.val == GlobalEnums.enumSorting.LastPlayed && !init)
            return;
        currentSort = GlobalEnums.enumSorting.LastPlayed;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.LastPlayed;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    public void SortStars(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.sortingPref.val == GlobalEnums.enumSorting.Stars && !init)
            return;
        currentSort = GlobalEnums.enumSorting.Stars;
        GlobalVariables.instance.sortingPref.val = GlobalEnums.enumSorting.Stars;
        SetSortButton(0);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    /// <summary>
    /// Same guard as the sort methods, keyed on currentDifficulty. Easy gets its "on" sprite and
    /// plays its TweenAnchor forward, while Medium and Hard get "off" sprites and play in reverse,
    /// for both the landscape (L) and portrait (P) sets. The value is saved before the table tween
    /// starts.
    /// </summary>
    public void SetToEasy(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.currentDifficulty.val == GlobalVariables.enumDifficulty.Easy && !init)
            return;
        EasyButtonL.GetComponent<UISprite>().spriteName = "btn_easy_on";
        MediumButtonL.GetComponent<UISprite>().spriteName = "btn_medium_off";
        HardButtonL.GetComponent<UISprite>().spriteName = "btn_hard_off";
        EasyButtonL.GetComponent<TweenAnchor>().PlayForward();
        MediumButtonL.GetComponent<TweenAnchor>().PlayReverse();
        HardButtonL.GetComponent<TweenAnchor>().PlayReverse();
        EasyButtonP.GetComponent<UISprite>().spriteName = "btn_easy_on";
        MediumButtonP.GetComponent<UISprite>().spriteName = "btn_medium_off";
        HardButtonP.GetComponent<UISprite>().spriteName = "btn_hard_off";
        EasyButtonP.GetComponent<TweenAnchor>().PlayForward();
        MediumButtonP.GetComponent<TweenAnchor>().PlayReverse();
        HardButtonP.GetComponent<TweenAnchor>().PlayReverse();
        GlobalVariables.instance.currentDifficulty.val = GlobalVariables.enumDifficulty.Easy;
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    /// <summary>
    /// Same pattern as SetToEasy, with Medium as the selected button.
    /// </summary>
    public void SetToMedium(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.currentDifficulty.val == GlobalVariables.enumDifficulty.Medium && !init)
            return;
        EasyButtonL.GetComponent<UISprite>().spriteName = "btn_easy_off";
        MediumButtonL.GetComponent<UISprite>().spriteName = "btn_medium_on";
        HardButtonL.GetComponent<UISprite>().spriteName = "btn_hard_off";
        EasyButtonL.GetComponent<TweenAnchor>().PlayReverse();
        MediumButtonL.GetComponent<TweenAnchor>().PlayForward();
        HardButtonL.GetComponent<TweenAnchor>().PlayReverse();
        EasyButtonP.GetComponent<UISprite>().spriteName = "btn_easy_off";
        MediumButtonP.GetComponent<UISprite>().spriteName = "btn_medium_on";
        HardButtonP.GetComponent<UISprite>().spriteName = "btn_hard_off";
        EasyButtonP.GetComponent<TweenAnchor>().PlayReverse();
        MediumButtonP.GetComponent<TweenAnchor>().PlayForward();
        HardButtonP.GetComponent<TweenAnchor>().PlayReverse();
        GlobalVariables.instance.currentDifficulty.val = GlobalVariables.enumDifficulty.Medium;
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    /// <summary>
    /// Same pattern as SetToEasy, with Hard as the selected button.
    /// </summary>
    public void SetToHard(bool init = false, bool play = true)
    {
        if (GlobalVariables.instance.currentDifficulty.val == GlobalVariables.enumDifficulty.Hard && !init)
            return;
        EasyButtonL.GetComponent<UISprite>().spriteName = "btn_easy_off";
        MediumButtonL.GetComponent<UISprite>().spriteName = "btn_medium_off";
        HardButtonL.GetComponent<UISprite>().spriteName = "btn_hard_on";
        EasyButtonL.GetComponent<TweenAnchor>().PlayReverse();
        MediumButtonL.GetComponent<TweenAnchor>().PlayReverse();
        HardButtonL.GetComponent<TweenAnchor>().PlayForward();
        EasyButtonP.GetComponent<UISprite>().spriteName = "btn_easy_off";
        MediumButtonP.GetComponent<UISprite>().spriteName = "btn_medium_off";
        HardButtonP.GetComponent<UISprite>().spriteName = "btn_hard_on";
        EasyButtonP.GetComponent<TweenAnchor>().PlayReverse();
        MediumButtonP.GetComponent<TweenAnchor>().PlayReverse();
        HardButtonP.GetComponent<TweenAnchor>().PlayForward();
        GlobalVariables.instance.currentDifficulty.val = GlobalVariables.enumDifficulty.Hard;
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (play)
            scrollviews[index].GetComponent<TableTween>().StartTween();
    }

    /// <summary>
    /// Picks a new table once per calendar day. The year test catches the new year: a last date of
    /// December 31 (day 365) and a current date of January 1 (day 1) fail the DayOfYear test but
    /// pass the year test. currentDay cycles 0 to 6, with 6 wrapping to 0. The chosen name
    /// overwrites that day's slot in weekTables.
    /// </summary>
    public void SetTableOfTheDay()
    {
        DateTime lastD = GlobalVariables.instance.lastSettingTableDay.val;
        DateTime now = DateTime.Now;
        if (lastD.DayOfYear < now.DayOfYear || lastD.Year < now.Year)
        {
            GlobalVariables.instance.currentDay.val = (GlobalVariables.instance.currentDay.val == 6) ? 0 : GlobalVariables.instance.currentDay.val + 1;
            GlobalVariables.instance.lastSettingTableDay.val = DateTime.Now;
            int rdm = 0;
            string name = "";
            // Random.Range with integer bounds excludes the upper bound, so rdm is a valid index
            // into spriteList. The ".mhx" and ".mha" suffixes are stripped before comparison. A
            // name already stored in any of the seven weekTables slots is rejected and drawn
            // again, including the slot about to be replaced.
            do
            {
                rdm = UnityEngine.Random.Range(0, tableAtlas.spriteList.Count);
                name = tableAtlas.spriteList[rdm].name.Replace(".mhx", string.Empty).Replace(".mha", string.Empty);
            }
            while (isInWeekTable(name));
            GlobalVariables.instance.weekTables[GlobalVariables.instance.currentDay.val] = name;
        }
    }

    /// <summary>
    /// Compares exactly seven weekTables entries by string equality, so weekTables must hold at
    /// least seven items.
    /// </summary>
    public bool isInWeekTable(string s)
    {
        for (int i = 0; i < 7; i++)
        {
            if (GlobalVariables.instance.weekTables[i] == s)
                return (true);
        }
        return (false);
    }

    /// <summary>
    /// Starts the first half of a transition. The target is hidden and canBack is cleared, then the
    /// source screen's tween plays from fully shown (factor 1) in reverse. Its finish callbacks run
    /// in the order they were added: PlaySecondTween(to) first, then DisableAfterTween(from). So
    /// the target starts fading in before the source is deactivated. If the source's tween is
    /// already running, the method returns without starting another one.
    /// </summary>
    void AnimBetweenScreens(GameObject from, GameObject to)
    {
        playingAnim = true;
        to.SetActive(false);
        canBack = false;

        EventDelegate destroyed = new EventDelegate(this, "DisableAfterTween");
        destroyed.parameters[0] = new EventDelegate.Parameter(from);
        EventDelegate playSecond = new EventDelegate(this, "PlaySecondTween");
        playSecond.parameters[0] = new EventDelegate.Parameter(to);

        int index = (Screen.width > Screen.height) ? 0 : 1;

        if (from.Equals(HomeUI))
        {
            if (TW_Home[0].isActiveAndEnabled)
                return;
            // Except on the IsAmazon path, where appOfDay is hidden, the appOfDay parent fades out
            // alongside Home.
            if (!AndroidPlugin.Core.IsAmazon())
            {
                appOfDay.transform.parent.GetComponent<TweenAlpha>().tweenFactor = 1;
                appOfDay.transform.parent.GetComponent<TweenAlpha>().PlayReverse();
            }
            TW_Home[0].tweenFactor = 1;
            TW_Home[0].AddOnFinished(playSecond);
            TW_Home[0].AddOnFinished(destroyed);
            TW_Home[0].PlayReverse();
        }
        if (from.Equals(SelectTableUI))
        {
            if (TW_SelectTable[0].isActiveAndEnabled)
                return;
            // The table list plays its forward tween while the selection screen fades out.
            // PlaySecondTween plays the matching backward tween when the screen returns.
            scrollviews[index].GetComponent<TableTween>().StartOnlyForward();
            TW_SelectTable[0].tweenFactor = 1;
            TW_SelectTable[0].AddOnFinished(playSecond);
            TW_SelectTable[0].AddOnFinished(destroyed);
            TW_SelectTable[0].PlayReverse();
        }
        if (from.Equals(GameCenterUI))
        {
            if (TW_GameCenter[index].isActiveAndEnabled)
                return;
            TW_GameCenter[index].tweenFactor = 1;
            TW_GameCenter[index].AddOnFinished(playSecond);
            TW_GameCenter[index].AddOnFinished(destroyed);
            TW_GameCenter[index].PlayReverse();
        }
        if (from.Equals(GoogleGameCenterUI))
        {
            if (TW_GoogleGameCenter[index].isActiveAndEnabled)
                return;
            TW_GoogleGameCenter[index].tweenFactor = 1;
            TW_GoogleGameCenter[index].AddOnFinished(playSecond);
            TW_GoogleGameCenter[index].AddOnFinished(destroyed);
            TW_GoogleGameCenter[index].PlayReverse();
        }
        if (from.Equals(QuitUI))
        {
            if (TW_QuitScreen[index].isActiveAndEnabled)
                return;
            TW_QuitScreen[index].tweenFactor = 1;
            TW_QuitScreen[index].AddOnFinished(playSecond);
            TW_QuitScreen[index].AddOnFinished(destroyed);
            TW_QuitScreen[index].PlayReverse();
        }
        if (from.Equals(SettingsUI))
        {
            if (TW_Settings[0].isActiveAndEnabled)
                return;
            TW_Settings[0].tweenFactor = 1;
            TW_Settings[0].AddOnFinished(playSecond);
            TW_Settings[0].AddOnFinished(destroyed);
            TW_Settings[0].PlayReverse();
        }
    }

    /// <summary>
    /// Second half of a transition. The target is activated and its tween plays forward from factor
    /// 0, with EnableBack(to) as the finish callback. Home, SelectTableUI and Settings also call
    /// SetUIs so their layout matches the current orientation. For SelectTableUI this happens
    /// before its tween starts, and for Home after.
    /// </summary>
    public void PlaySecondTween(GameObject to)
    {
        to.SetActive(true);
        EventDelegate endset = new EventDelegate(this, "EnableBack");
        endset.parameters[0] = new EventDelegate.Parameter(to);
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (to.Equals(HomeUI))
        {
            if (!AndroidPlugin.Core.IsAmazon())
            {
                appOfDay.transform.parent.GetComponent<TweenAlpha>().ResetToBeginning();
                appOfDay.transform.parent.GetComponent<TweenAlpha>().PlayForward();
            }
            TW_Home[0].AddOnFinished(endset);
            TW_Home[0].tweenFactor = 0;
            TW_Home[0].PlayForward();
            SetUIs();
        }
        if (to.Equals(SelectTableUI))
        {
            scrollviews[index].GetComponent<TableTween>().StartOnlyBackward();
            SetUIs();
            TW_SelectTable[0].AddOnFinished(endset);
            TW_SelectTable[0].tweenFactor = 0;
            TW_SelectTable[0].PlayForward();
        }
        if (to.Equals(GameCenterUI))
        {
            TW_GameCenter[index].AddOnFinished(endset);
            TW_GameCenter[index].tweenFactor = 0;
            TW_GameCenter[index].PlayForward();
        }
        if (to.Equals(GoogleGameCenterUI))
        {
            TW_GoogleGameCenter[index].AddOnFinished(endset);
            TW_GoogleGameCenter[index].tweenFactor = 0;
            TW_GoogleGameCenter[index].PlayForward();
        }
        if (to.Equals(QuitUI))
        {
            TW_QuitScreen[index].AddOnFinished(endset);
            TW_QuitScreen[index].tweenFactor = 0;
            TW_QuitScreen[index].PlayForward();
        }
        if (to.Equals(SettingsUI))
        {
            SetUIs();
            TW_Settings[0].AddOnFinished(endset);
            TW_Settings[0].tweenFactor = 0;
            TW_Settings[0].PlayForward();
        }
    }

    /// <summary>
    /// Ends a transition by clearing both locks. The fresh delegate has the same target and method
    /// name as the one added in PlaySecondTween, so RemoveOnFinished can take that handler off.
    /// Without this, the next use of the same tween would call EnableBack again.
    /// </summary>
    public void EnableBack(GameObject go)
    {
        playingAnim = false;
        canBack = true;
        EventDelegate endset = new EventDelegate(this, "EnableBack");
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (go.Equals(GameCenterUI))
        {
            TW_GameCenter[index].RemoveOnFinished(endset);
        }
        if (go.Equals(GoogleGameCenterUI))
        {
            TW_GoogleGameCenter[index].RemoveOnFinished(endset);
        }
        if (go.Equals(QuitUI))
        {
            TW_QuitScreen[index].RemoveOnFinished(endset);
        }
        if (go.Equals(SelectTableUI))
        {
            TW_SelectTable[0].RemoveOnFinished(endset);
        }
        if (go.Equals(HomeUI))
        {
            TW_Home[0].RemoveOnFinished(endset);
        }
        if (go.Equals(SettingsUI))
        {
            TW_Settings[0].RemoveOnFinished(endset);
        }
    }

    /// <summary>
    /// Runs when the source screen's fade-out ends. Both handlers added by AnimBetweenScreens are
    /// removed from that screen's tween so a later transition does not fire them again. The source
    /// is then deactivated. Leaving a screen whose name is "HomeUI" calls showPub(0) when RemoveAdd
    /// is false; this is a name check, not a reference comparison.
    /// </summary>
    public void DisableAfterTween(GameObject go)
    {
        EventDelegate destroyed = new EventDelegate(this, "DisableAfterTween");
        EventDelegate playSecond = new EventDelegate(this, "PlaySecondTween");
        int index = (Screen.width > Screen.height) ? 0 : 1;
        if (go.Equals(GameCenterUI))
        {
            TW_GameCenter[index].RemoveOnFinished(playSecond);
            TW_GameCenter[index].RemoveOnFinished(destroyed);
        }
        if (go.Equals(GoogleGameCenterUI))
        {
            TW_GoogleGameCenter[index].RemoveOnFinished(playSecond);
            TW_GoogleGameCenter[index].RemoveOnFinished(destroyed);
        }
        if (go.Equals(QuitUI))
        {
            TW_QuitScreen[index].RemoveOnFinished(playSecond);
            TW_QuitScreen[index].RemoveOnFinished(destroyed);
        }
        if (go.Equals(SelectTableUI))
        {
            TW_SelectTable[0].RemoveOnFinished(playSecond);
            TW_SelectTable[0].RemoveOnFinished(destroyed);
        }
        if (go.Equals(HomeUI))
        {
            TW_Home[0].RemoveOnFinished(playSecond);
            TW_Home[0].RemoveOnFinished(destroyed);
        }
        if (go.Equals(SettingsUI))
        {
            TW_Settings[0].RemoveOnFinished(playSecond);
            TW_Settings[0].RemoveOnFinished(destroyed);
        }
        if (go.name == "HomeUI" && !GlobalVariables.instance.RemoveAdd.val)
        {
            PluginScript.Instance.showPub(0);
        }
        go.SetActive(false);
    }

    /// <summary>
    /// pauseStatus is not checked, so fromPause becomes true on both pause and resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        fromPause = true;
    }
}
