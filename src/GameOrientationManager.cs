/*
 * Switches the game's UI between landscape and portrait layouts and slides the base GUI panels on
 * and off screen. Update polls the integer width/height ratio, and when it changes the
 * setOrientation coroutine re-anchors the background and then runs the layout method for the Game
 * scene, the Tutorial scene or any other scene. In the Game scene, SetUIs or ReSetUIs first shift
 * the panels by 110 units to match the banner state. WaitForSet then records each Background
 * sprite's anchor offsets into its TweenAnchor, so that HideGUI and ShowGUI can tween between a
 * hidden and a shown position. The shared b_showGUI flag decides whether the full base panels or
 * the small button groups are visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameOrientationManager : MonoBehaviour {

	public GameObject GUIBaseLandscape, GUIBasePortrait, GUIButtonPortrait, GUIButtonLandscape, GUIFeedbackPortrait, GUIFeedbackLandscape;

	/// <summary>
	/// In Game and Tutorial these are toggled by orientation alone: landscape ones are active only
	/// when width exceeds height, and portrait ones only when height exceeds width, so on a square
	/// screen both sets are off.
	/// </summary>
	public GameObject[] LandscapesGameUIs;
	public GameObject[] PortraitGameUIs;

	public UIGrid gridTable;					// grid table for the items in the Book/Shop
	public UITexture background;
    public GameObject adBanner;                 // Banner for admob is activated according to the orientation

	/// <summary>
	/// Assigned from an integer division, so it holds only whole numbers: 1920x1080 gives 1 and
	/// 1080x1920 gives 0. Update reacts only when this quotient changes, as on a rotation.
	/// </summary>
	float ratioScreen;							// width/Height screen ratio

	/// <summary>
	/// False until ShowGUI runs, and HideGUI clears it again. While it is false, the Game scene
	/// shows the button group instead of the base panel.
	/// </summary>
	bool b_showGUI;

	// Use this for initialization
	void Start () {
		ratioScreen = Screen.width/Screen.height;
		setBackground ();
		// In Game, SetUIs runs before the layout. Its WaitForSet coroutine finishes at the end of
		// this frame, after setOrientationNowInGame has already run.
		if (Application.loadedLevelName == "Game") {// dependending on the loaded scene, make sure the right UI is set
			SetUIs();
			setOrientationNowInGame();
		} else if (Application.loadedLevelName == "Tutorial") {
			setOrientationNowTuto();
		}
	}

	void Update () {
		if (ratioScreen != (Screen.width/Screen.height) ) {
			ratioScreen = Screen.width/Screen.height;
			StartCoroutine("setOrientation");
		}
	}

	IEnumerator setOrientation () {
		setBackground ();
		// The scene-specific layout runs 0.05 seconds after the background has been re-anchored.
		yield return new WaitForSeconds(0.05f);
		if (Application.loadedLevelName == "Game") {
			setOrientationNowInGame();
		} else if (Application.loadedLevelName == "Tutorial") {
			setOrientationNowTuto();
		} else {
			setOrientationNowMenu();
		}
	}

	void setOrientationNowInGame () {
		ratioScreen = Screen.width/Screen.height;
		foreach (GameObject go in LandscapesGameUIs) {
			go.SetActive(Screen.width>Screen.height);
		}
		foreach (GameObject go in PortraitGameUIs) {
			go.SetActive(Screen.width<Screen.height);
		}

		// Each popup is driven to its end state: with a zero duration, PlayForward finishes at
		// once instead of animating.
		PopupAnim[] popups = FindObjectsOfType<PopupAnim> () as PopupAnim[];
		foreach (PopupAnim pAnim in popups) {
			pAnim.duration = 0;
			pAnim.PlayForward ();
		}

		if ( Screen.width > Screen.height) {// Landscape mode
			// While the GUI is shown, each Background sprite with a TweenAnchor is placed at its
			// shown position, the to values recorded by WaitForSet: top and bottom in landscape,
			// left and right in portrait.
			if (b_showGUI){
				GUIBaseLandscape.SetActive(true);
				GUIBasePortrait.SetActive(false);
				for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++) {
					UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
					foreach (UISprite s in sprites) {
						if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
							s.topAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().to[0];
							s.bottomAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().to[1];
						}
					}
				}
			} else {
				GUIButtonLandscape.SetActive(true);
				GUIButtonPortrait.SetActive(false);
			}
			GUIFeedbackLandscape.SetActive(true);
			GUIFeedbackPortrait.SetActive(false);
            // The banner's bottom offset is -120 in landscape. In portrait it is -70 on tablets
            // and -50 otherwise.
            adBanner.GetComponent<UISprite>().bottomAnchor.absolute = -120;
        } else {// portrait mode
			if (b_showGUI){
				GUIBaseLandscape.SetActive(false);
				GUIBasePortrait.SetActive(true);
				for(int i =0; i < GUIBasePortrait.transform.childCount; i++){
					UISprite[] sprites = GUIBasePortrait.transform.GetChild(i).GetComponentsInChildren<UISprite>();
					foreach(UISprite s in sprites){
						if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
							s.leftAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().to[0];
							s.rightAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().to[1];
						}
					}
				}
			} else {
				GUIButtonLandscape.SetActive(false);
				GUIButtonPortrait.SetActive(true);
			}
			GUIFeedbackLandscape.SetActive(false);
			GUIFeedbackPortrait.SetActive(true);
            // Scale banner of admob accordingly to the size of the phone
            if (Utils.isBigTablet || Utils.isTablet) {
                this.adBanner.GetComponent<UISprite>().bottomAnchor.absolute = -70;
            } else {
                this.adBanner.GetComponent<UISprite>().bottomAnchor.absolute = -50;
            }
		}
		// Colliders are enabled only when MainScript reports no other UI open. SetColliders also
		// decides which button group stays active.
		SetColliders (!GetComponent<MainScript> ().otherUIOpen);
	}

	void setOrientationNowTuto () {
		ratioScreen = Screen.width/Screen.height;
		foreach (GameObject go in LandscapesGameUIs) {
			go.SetActive(Screen.width>Screen.height);
		}
		foreach (GameObject go in PortraitGameUIs) {
			go.SetActive(Screen.width<Screen.height);
		}
		
		// Unlike the Game layout, the tutorial always shows the base panel, whatever b_showGUI
		// holds.
		if ( Screen.width > Screen.height) {
			GUIBaseLandscape.SetActive(true);
			GUIBasePortrait.SetActive(false);
			GUIFeedbackLandscape.SetActive(true);
			GUIFeedbackPortrait.SetActive(false);
		} else {
			GUIBaseLandscape.SetActive(false);
			GUIBasePortrait.SetActive(true);
			GUIFeedbackLandscape.SetActive(false);
			GUIFeedbackPortrait.SetActive(true);
		}
		// The arrow is repositioned only after the panels have switched, so it uses the newly
		// active layout.
		GetComponent<ScriptTutorial>().SetArrowPos();
	}

	public void setOrientationNowMenu () {
		ratioScreen = Screen.width/Screen.height;
		// Menu scenes hand the whole layout to the MainHome component on the object named Home.
		GameObject.Find("Home").GetComponent<MainHome>().SetUIs();
	}

	public void setBackground () {// place the background so that it can fill the screen
		// The texture is copied from the current global background except in scenes whose name
		// contains Home or SplashScreen.
		if ( !(Application.loadedLevelName.Contains("Home") || Application.loadedLevelName.Contains("SplashScreen")) ) {
			background.mainTexture = GlobalVariables.instance.currentBackground.GetComponent<UITexture>().mainTexture;
		}
		// In landscape, the horizontal anchors stretch to the parent's edges. The first
		// UpdateAnchors makes width hold that new size, and the top is then anchored to the bottom
		// plus that width, so the texture becomes a square with side equal to the width. Portrait
		// mirrors this with height.
		if ( Screen.width > Screen.height) {
			background.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
			background.leftAnchor.Set(0,0);
			background.rightAnchor.Set(1,0);
			background.UpdateAnchors();
			
			background.bottomAnchor.Set(0,0);
			background.topAnchor.Set(0, background.width);
			background.UpdateAnchors();
			// Anchoring is switched back to OnStart, so the result stays fixed until the next
			// call.
			background.updateAnchors = UIRect.AnchorUpdate.OnStart;
		} else {
			background.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
			background.bottomAnchor.Set(0,0);
			background.topAnchor.Set(1,0);
			background.UpdateAnchors();
			
			background.leftAnchor.Set(0,0);
			background.rightAnchor.Set(0,background.height);
			background.UpdateAnchors();
			background.updateAnchors = UIRect.AnchorUpdate.OnStart;
		}
	}
	
	/// <summary>
	/// Called with true once the purchase has happened. It adds 110 to the anchors of the feedback
	/// labels, the landscape button sprite and every landscape Background sprite, undoing SetUIs'
	/// shift, and then re-records the tween positions. Each group is activated only for the edit,
	/// because GetComponentsInChildren skips inactive objects. The portrait button and portrait
	/// base are left unshifted. When the argument is false, it falls back to SetUIs.
	/// </summary>
	public void ReSetUIs(bool justBought){ // set up the instant play ui, it havn't got any banner, so the right position
		if (justBought) {
			GUIFeedbackLandscape.SetActive(true);
			GUIFeedbackPortrait.SetActive(true);
			UILabel[] labels = GUIFeedbackPortrait.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.topAnchor.absolute+=110;
				l.bottomAnchor.absolute+=110;
			}
			labels = GUIFeedbackLandscape.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.topAnchor.absolute+=110;
				l.bottomAnchor.absolute+=110;
			}
			GUIFeedbackLandscape.SetActive(false);
			GUIFeedbackPortrait.SetActive(false);
			
			GUIButtonLandscape.SetActive(true);
			GUIButtonLandscape.GetComponentInChildren<UISprite>().topAnchor.absolute+=110;
			GUIButtonLandscape.GetComponentInChildren<UISprite>().bottomAnchor.absolute+=110;
			GUIButtonLandscape.SetActive(false);
			
			GUIBaseLandscape.SetActive(true);
			for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++) {
				UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach (UISprite s in sprites) {
					if (s.name.Contains("Background")) {
						s.topAnchor.absolute+=110;
						s.bottomAnchor.absolute+=110;
					}
				}
			}
			GUIBaseLandscape.SetActive(false);
			StartCoroutine (WaitForSet ());
		} else {
			SetUIs ();
		}
	}

	public void SetUIs(){// also for the case they previously bought the instantPlay and now removed it
		// The -110 shift applies only while ads are not removed. Each call shifts again, so two
		// calls move the anchors by -220.
		if (!GlobalVariables.instance.RemoveAdd.val) {
            // if the ad banner is not activated, remove the size change of the feedback gui
            if (Utils.isBigTablet || Utils.isTablet) {
                // On tablets the banner is hidden even while ads are active.
                adBanner.SetActive(false);
            }
			GUIFeedbackLandscape.SetActive(true);
			GUIFeedbackPortrait.SetActive(true);
			UILabel[] labels = GUIFeedbackPortrait.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.topAnchor.absolute-=110;
				l.bottomAnchor.absolute-=110;
			}
			labels = GUIFeedbackLandscape.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels){
				l.topAnchor.absolute-=110;
				l.bottomAnchor.absolute-=110;
			}
			GUIFeedbackLandscape.SetActive(false);
			GUIFeedbackPortrait.SetActive(false);
			
			GUIButtonLandscape.SetActive(true);
			GUIButtonLandscape.GetComponentInChildren<UISprite>().topAnchor.absolute-=110;
			GUIButtonLandscape.GetComponentInChildren<UISprite>().bottomAnchor.absolute-=110;
			GUIButtonLandscape.SetActive(false);
			
			GUIBaseLandscape.SetActive(true);
			for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++) {
				UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach (UISprite s in sprites) {
					if (s.name.Contains("Background")) {
						s.topAnchor.absolute-=110;
						s.bottomAnchor.absolute-=110;
					}
				}
			}
			GUIBaseLandscape.SetActive(false);
		} else {
			// With ads removed, the banner is hidden and no shift is applied.
			this.adBanner.SetActive (false);
		}
		
		StartCoroutine (WaitForSet ());
	}
	
	IEnumerator WaitForSet(){// takes the default position of the UIs and saves them for the hide/show routine
		// Runs at the end of the frame, after the calling method and the rest of this frame's
		// Start and Update work.
		yield return new WaitForEndOfFrame();
		
		GUIBaseLandscape.SetActive(true);
		GUIBasePortrait.SetActive(true);
		
		// The hidden position comes from the Background sprite of child 0. This one array is
		// assigned as from to every landscape tween, so all of them share both the value and the
		// instance.
		int[] fromPos; fromPos = new int[2];
		for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++) {
			UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
			foreach (UISprite s in sprites) {
				if(s.name.Contains("Background")){
					if(i==0){
						fromPos[0] = s.topAnchor.absolute; 
						fromPos[1] = s.bottomAnchor.absolute; 
					}
					if(s.gameObject.GetComponent<TweenAnchor>()){
						s.gameObject.GetComponent<TweenAnchor>().vertical = true;
						s.gameObject.GetComponent<TweenAnchor>().duration = 0.5f;
						s.gameObject.GetComponent<TweenAnchor>().from = fromPos;
						// The to values are the sprite's current offsets, i.e. its shown position.
						s.gameObject.GetComponent<TweenAnchor>().to[0] = s.topAnchor.absolute;
						s.gameObject.GetComponent<TweenAnchor>().to[1] = s.bottomAnchor.absolute;
						// setDif is called only after both from and to are filled in.
						s.gameObject.GetComponent<TweenAnchor>().setDif();
						s.gameObject.transform.localPosition = new Vector3(fromPos[0], fromPos[1]);
					}
				}
			}
		}
		GUIBaseLandscape.SetActive(false);
		
		// The portrait panels follow the same scheme, but with left and right offsets and a
		// horizontal tween.
		int[] fromPosPortrait; fromPosPortrait = new int[2];
		for (int i = 0; i < GUIBasePortrait.transform.childCount; i++) {
			UISprite[] sprites = GUIBasePortrait.transform.GetChild(i).GetComponentsInChildren<UISprite>();
			foreach (UISprite s in sprites) {
				if(s.name.Contains("Background")){
					if(i==0){
						fromPosPortrait[0] = s.leftAnchor.absolute; 
						fromPosPortrait[1] = s.rightAnchor.absolute; 
					}
					if(s.gameObject.GetComponent<TweenAnchor>()){
						s.gameObject.GetComponent<TweenAnchor>().vertical = false;
						s.gameObject.GetComponent<TweenAnchor>().duration = 0.5f;
						s.gameObject.GetComponent<TweenAnchor>().from = fromPosPortrait;
						s.gameObject.GetComponent<TweenAnchor>().to[0] = s.leftAnchor.absolute;
						s.gameObject.GetComponent<TweenAnchor>().to[1] = s.rightAnchor.absolute;
						s.gameObject.GetComponent<TweenAnchor>().setDif();
						s.gameObject.transform.localPosition = new Vector3(fromPosPortrait[0], fromPosPortrait[1]);
					}
				}
			}
		}
		// Both bases are left inactive, whatever the orientation.
		GUIBasePortrait.SetActive(false);
	}
	
	public void SetColliders(bool enable){// enables/disables the colliders of the ui (for instance, when another component is shown that shouldn't be clickable if the gui would)
		if (Application.loadedLevelName.Equals("Game")) {
			// Both groups are activated first because GetComponentInChildren skips inactive
			// children.
			GUIButtonLandscape.SetActive(true);
			GUIButtonLandscape.GetComponentInChildren<BoxCollider>().enabled = enable;
			GUIButtonPortrait.SetActive(true);
			GUIButtonPortrait.GetComponentInChildren<BoxCollider>().enabled = enable;
		}
		if (GUIButtonLandscape != null) {
			// The button group that does not match the orientation is hidden, and both are hidden
			// while the GUI is shown. On a square screen with the GUI hidden, both groups stay
			// active.
			if (Screen.height > Screen.width || b_showGUI) {
				GUIButtonLandscape.SetActive (false);
			}
			if (Screen.height < Screen.width || b_showGUI) {
				GUIButtonPortrait.SetActive (false);
			}
		}
		GUIBaseLandscape.SetActive(true);
		
		for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++){
			// A child whose first label reads "0" keeps its collider state unchanged.
			if(GUIBaseLandscape.transform.GetChild(i).GetComponentInChildren<UILabel>()){
				if(GUIBaseLandscape.transform.GetChild(i).GetComponentInChildren<UILabel>().text == "0")
					continue;
			}
			UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
			foreach(UISprite s in sprites){
				if(s.name.Contains("Background")){
					s.gameObject.GetComponent<BoxCollider>().enabled = enable;
				}
			}
		}
		// The base stays active only if it matches the orientation and the GUI is shown or the
		// scene is not Game.
		if (Screen.height > Screen.width || (!b_showGUI && Application.loadedLevelName.Equals("Game"))) {
			GUIBaseLandscape.SetActive(false);
		}
		
		GUIBasePortrait.SetActive(true);
		for (int i = 0; i < GUIBasePortrait.transform.childCount; i++){
			if(GUIBasePortrait.transform.GetChild(i).GetComponentInChildren<UILabel>()){
				if(GUIBasePortrait.transform.GetChild(i).GetComponentInChildren<UILabel>().text == "0")
					continue;
			}
			UISprite[] sprites = GUIBasePortrait.transform.GetChild(i).GetComponentsInChildren<UISprite>();
			foreach(UISprite s in sprites){
				if(s.name.Contains("Background")){
					s.gameObject.GetComponent<BoxCollider>().enabled = enable;
				}
			}
		}
		if (Screen.height < Screen.width || (!b_showGUI && Application.loadedLevelName.Equals("Game"))) {
			GUIBasePortrait.SetActive(false);
		}
	}

	public void HideGUI(){// move all the ui gameobjects outside the screen and save the position to get back
		// MainScript's switching flag is set here and is not reset in this class.
		GetComponent<MainScript>().switching = true;
		float d = 0;
		if (GUIBaseLandscape.activeSelf) {
			for (int i = 0; i < GUIBaseLandscape.transform.childCount; i++) {
				UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach (UISprite s in sprites) {
					if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
						// An enabled tween counts as one still playing. The early return leaves
						// b_showGUI and the coroutine untouched.
						if( s.gameObject.GetComponent<TweenAnchor>().isActiveAndEnabled)
							return;
						s.gameObject.GetComponent<BoxCollider>().enabled = false;
						// Starting at factor 1, PlayReverse moves the panel from its shown (to)
						// position back to its hidden (from) position. The collider is disabled so
						// the panel can't be clicked while it leaves.
						s.gameObject.GetComponent<TweenAnchor>().tweenFactor = 1;
						s.gameObject.GetComponent<TweenAnchor>().PlayReverse();
						// d ends up as the duration of the last tween visited, 0.5 after
						// WaitForSet. If no base is active, it stays 0.
						d= s.gameObject.GetComponent<TweenAnchor>().duration;
					}
				}
			}
		}
		if (GUIBasePortrait.activeSelf) {
			for (int i = 0; i < GUIBasePortrait.transform.childCount; i++) {
				UISprite[] sprites = GUIBasePortrait.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach (UISprite s in sprites) {
					if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
						if( s.gameObject.GetComponent<TweenAnchor>().isActiveAndEnabled)
							return;
						s.gameObject.GetComponent<BoxCollider>().enabled = false;
						s.gameObject.GetComponent<TweenAnchor>().tweenFactor = 1;
						s.gameObject.GetComponent<TweenAnchor>().PlayReverse();
						d= s.gameObject.GetComponent<TweenAnchor>().duration;
					}
				}
			}
		}
		StartCoroutine (WaitEndOfTween (d));
		b_showGUI = false;
	}

	/// <summary>
	/// Invoked by ShowGUI's onFinished delegate, with g being the sprite's object. Removing the
	/// delegate keeps it from piling up over repeated ShowGUI calls.
	/// </summary>
	public void EnableCollider(GameObject g){
		g.GetComponent<BoxCollider>().enabled = true;
		g.GetComponent<TweenAnchor>().RemoveOnFinished(new EventDelegate(this, "EnableCollider"));
	}

	IEnumerator WaitEndOfTween( float t ){// wait for the tween to end so the newly off-screen gui don't overlap the activated ui
		// After t seconds, each base that is still active is hidden and its button group is shown
		// in its place.
		yield return new WaitForSeconds (t);
		if(GUIBaseLandscape.activeSelf){
			GUIBaseLandscape.SetActive(false);
			GUIButtonLandscape.SetActive (true);
		}
		if(GUIBasePortrait.activeSelf){
			GUIBasePortrait.SetActive(false);
			GUIButtonPortrait.SetActive (true);
		}
	}

	public void ShowGUI(){//pulls back all the ui elements to the positions it was when switching off the GUI
		GetComponent<MainScript>().switching = true;
		// Only the orientation whose button group is active is brought back.
		if (GUIButtonLandscape.activeSelf) {
			GUIButtonLandscape.SetActive(false);
			GUIBaseLandscape.SetActive(true);
			for(int i =0; i < GUIBaseLandscape.transform.childCount; i++){
				UISprite[] sprites = GUIBaseLandscape.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach(UISprite s in sprites){
					if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
						if( s.gameObject.GetComponent<TweenAnchor>().isActiveAndEnabled)
							return;
						// The sprite is snapped to the hidden offsets if it isn't already there,
						// so the tween starts off screen.
						if( s.topAnchor.absolute != s.gameObject.GetComponent<TweenAnchor>().from[0] ){
							s.topAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().from[0];
							s.bottomAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().from[1];
						}
						EventDelegate ed = new EventDelegate(this, "EnableCollider");
						ed.parameters[0] = new EventDelegate.Parameter(s.gameObject);
						s.gameObject.GetComponent<TweenAnchor>().AddOnFinished(ed);
						// From factor 0, PlayForward moves the panel from hidden to shown.
						// EnableCollider turns the collider back on when the tween finishes.
						s.gameObject.GetComponent<TweenAnchor>().tweenFactor = 0f;
						s.gameObject.GetComponent<TweenAnchor>().PlayForward();
					}
				}
			}
		} 
		if (GUIButtonPortrait.activeSelf) {
			GUIBasePortrait.SetActive(true);
			GUIButtonPortrait.SetActive (false);

			for (int i = 0; i < GUIBasePortrait.transform.childCount; i++) {
				UISprite[] sprites = GUIBasePortrait.transform.GetChild(i).GetComponentsInChildren<UISprite>();
				foreach (UISprite s in sprites) {
					if(s.name.Contains("Background") && s.gameObject.GetComponent<TweenAnchor>()){
						if( s.gameObject.GetComponent<TweenAnchor>().isActiveAndEnabled)
							return;
						if( s.leftAnchor.absolute != s.gameObject.GetComponent<TweenAnchor>().from[0] ){
							s.leftAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().from[0];
							s.rightAnchor.absolute = s.gameObject.GetComponent<TweenAnchor>().from[1];
						}
						EventDelegate ed = new EventDelegate(this, "EnableCollider");
						ed.parameters[0] = new EventDelegate.Parameter(s.gameObject);
						s.gameObject.GetComponent<TweenAnchor>().AddOnFinished(ed);
						s.gameObject.GetComponent<TweenAnchor>().tweenFactor = 0f;
						s.gameObject.GetComponent<TweenAnchor>().PlayForward();
					}
				}
			}
		}
		b_showGUI = true;
	}
}
