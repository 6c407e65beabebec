/*
 * Runs a guided tutorial in two phases that share the `paused` and `otherUIOpen` flags. In the
 * first phase, `step` goes from 0 to 6 as the player zooms in, drags right, left, down and up,
 * then zooms out; these gestures reach `zoomCamera` and `moveCamera`. Tile clicks are ignored
 * until `step` is 6. In the second phase, there is a 12-tile board where `pieces[i]` pairs with
 * `pieces[11-i]`, and an arrow and instruction text advance through `arrowIndex` 0 to 5.
 * `ProcessClick`, `BackTiles`, `DisplayHint` and `Reshuffle` each check `arrowIndex` before
 * acting, and `Update` ends the tutorial once all 12 tiles sit on the removed stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScriptTutorial : MonoBehaviour {
	
	/// <summary>
	/// Overlays shown one at a time: ZoomUI during step 0, SlideUI during steps 1 to 4, and
	/// DeZoomUI during step 5.
	/// </summary>
	public GameObject ZoomUI;
	public GameObject SlideUI;
	public GameObject DeZoomUI;
	/// <summary>
	/// Both are re-aimed at each step change in the gesture handlers, so the animated finger shows
	/// the drag direction expected next.
	/// </summary>
	public TweenPosition tw_Finger;
	public GameObject tw_arrow;
	/// <summary>
	/// Layout of the 12 tiles, indexed by tile; z acts as the layer and shifts both on-screen
	/// position and draw depth.
	/// </summary>
	public Vector3[] coord;
	/// <summary>
	/// Arrow targets indexed by arrowIndex, so each needs at least 6 entries. SettingArrow rewrites
	/// entries 2 to 5, and NewGame divides entries 0 and 1.
	/// </summary>
	public Vector3[] arrowCoordLandscape;
	public Vector3[] arrowCoordPortrait;
	/// <summary>
	/// Buttons 0 to 2 anchor the arrow for arrowIndex 3 to 5, so each array needs at least 3
	/// entries.
	/// </summary>
	public GameObject[] landscapeButton;
	public GameObject[] portraitButton;
	public GameObject gameTable;
	public GameObject tilePrefab;	
	public GameObject arrow;
	public UIAtlas atlas;
	public UILabel labelInstruc;
	public UILabel[] timeLabels;
	/// <summary>
	/// Index 0 is the landscape match label and index 1 the portrait one, as SettingArrow reads
	/// them.
	/// </summary>
	public UILabel[] matchsLabels;
	public GameObject finishedGUI;
	public GameObject pausedGUI;
	public Camera GUICamera;
	[Header("Tweens")]		
	public PopupAnim[] TW_PauseScreen;
	public PopupAnim[] TW_EndScreen;
	


	public float dragSpeed;
	public float zoomSpeed;
		
	/// <summary>
	/// Tile i is the pair partner of tile 11 - i in Shuffle, Reshuffle and GrayTiles.
	/// </summary>
	GameObject[] pieces;
	/// <summary>
	/// Stack of matched tiles: ProcessClick pushes two per match and BackTiles pops two, so the
	/// count stays even.
	/// </summary>
	System.Collections.ArrayList piecesRemoved;
	/// <summary>
	/// First tile of a pending pair, or null when nothing is selected.
	/// </summary>
	TileScript selected;
	float currentTime;
	int matchAvailables;
	/// <summary>
	/// Camera tutorial stage 0 to 6; only stage 6 lets ProcessClick act.
	/// </summary>
	int step;
	bool finished = false;
	/// <summary>
	/// Board tutorial stage, which chooses the arrow position and text in UpdateArrow.
	/// </summary>
	int arrowIndex = 3;

	bool paused = false;
	/// <summary>
	/// While false, the next Reshuffle undoes the fixed swaps made by Shuffle instead of
	/// randomizing.
	/// </summary>
	bool first_shuffle = false;
	/// <summary>
	/// At arrowIndex 4, clicks stay blocked until DisplayHint has found a pair.
	/// </summary>
	bool hint_clicked = false;

	bool _otherUIOpen = false;

	/// <summary>
	/// Setting this also switches the GameOrientationManager colliders off while an overlay is
	/// open, so board input stops with it.
	/// </summary>
	public bool otherUIOpen{
		get{return _otherUIOpen;}
		set{
			_otherUIOpen = value;
			GetComponent<GameOrientationManager>().SetColliders(!_otherUIOpen);
		}		
	}

	// Use this for initialization
	void Start () {
		// Only labels that are active at this point are uppercased here; SetUpCase handles the
		// ones inside hidden UIs.
		UILabel[] tab = GameObject.FindObjectsOfType<UILabel>();
		foreach (UILabel item in tab)
		{
			item.text = item.text.ToUpper();
		}		
		SetUpCase();
		NewGame();
	}

	/// <summary>
	/// Every hidden UI is switched on first because FindObjectsOfType returns only active objects.
	/// Their labels are then uppercased and everything is switched off again.
	/// </summary>
	public void SetUpCase(){
		//On designe les guis du jeu finis puis on les desactive 
		pausedGUI.SetActive (true);
		finishedGUI.SetActive (true);
		foreach (GameObject item in GetComponent<GameOrientationManager> ().LandscapesGameUIs) {
			item.SetActive (true);
		}
		foreach (GameObject item in GetComponent<GameOrientationManager> ().PortraitGameUIs) {
			item.SetActive (true);
		}
		UILabel[] tab = GameObject.FindObjectsOfType<UILabel>();
		foreach (UILabel item in tab)
		{
			item.text = item.text.ToUpper();
		}		
		foreach (GameObject item in GetComponent<GameOrientationManager> ().LandscapesGameUIs) {
			item.SetActive (false);
		}
		foreach (GameObject item in GetComponent<GameOrientationManager> ().PortraitGameUIs) {
			item.SetActive (false);
		}
		pausedGUI.SetActive (false);
		finishedGUI.SetActive (false);
	}

	/// <summary>
	/// Started by name after an orientation change; the 0.1 s wait lets the new layout settle
	/// before button positions are read.
	/// </summary>
	public void SetArrowPos(){
		//On attend 0.1s que l'orientation change pour mettre les coordonees a la bonne place via NGUIMath
		StartCoroutine("SettingArrow");
	}

	IEnumerator SettingArrow(){

		yield return new WaitForSeconds(0.1f);

		//On set les coordonnees sur les bons objets via nguimath
		for (int i = 3; i < 6; i++) {
			Vector3 cPos;
			cPos = landscapeButton[i - 3].transform.localPosition;
			cPos.y += 280;
			cPos.x += 120;
			arrowCoordLandscape[i] = cPos;

			cPos = portraitButton[i - 3].transform.localPosition;
			cPos.y += 75;
			cPos.x += 55;
			arrowCoordPortrait[i] = cPos;
			
		}
		//En faisant attention pour les labels
		Vector3 pos = matchsLabels[0].transform.localPosition;
		pos.y -= 70;
		pos.x += 55;
		arrowCoordLandscape[2] = pos;

		pos = matchsLabels[1].transform.localPosition;
		pos.y -= 60;
		pos.x += 55;
		arrowCoordPortrait[2] = pos;
		
		// Passing false re-places the arrow for the current arrowIndex without advancing it.
		UpdateArrow(false);
	}	
	
	//Create the board and shuffle it
	public void NewGame(){
		PluginScript.Instance.track ("Tutorial/Start");
		arrow.SetActive (true);
		if (Screen.width > Screen.height) {
			arrow.transform.localPosition = arrowCoordLandscape[0];
			arrow.GetComponent<TweenPosition>().from = arrowCoordLandscape[0];
			arrow.GetComponent<TweenPosition>().to = arrowCoordLandscape[0];
		}
		else{
			arrow.transform.localPosition = arrowCoordPortrait[0];
			arrow.GetComponent<TweenPosition>().from = arrowCoordPortrait[0];
			arrow.GetComponent<TweenPosition>().to = arrowCoordPortrait[0];
		}
		// With the arrow rotated 135 degrees, the tween bobs it 30 units left and 30 up from its
		// spot.
		arrow.GetComponent<TweenPosition> ().to.x -= 30;		
		arrow.GetComponent<TweenPosition> ().to.y += 30;

		arrow.transform.eulerAngles = new Vector3(0, 0, 135);
			
		arrowIndex = 0;
		piecesRemoved= new System.Collections.ArrayList();
		labelInstruc.gameObject.SetActive (true);
		labelInstruc.text = string.Empty;
		//resetting all variables
		currentTime = 0;
		finished = false;
		paused = false;
		if(pieces != null)
			foreach(GameObject p in pieces)
				Destroy(p);
		otherUIOpen = false;
		pausedGUI.SetActive(false);
		finishedGUI.SetActive(false);


		//creating the board
		pieces = new GameObject[12];
		// Tiles are created with ID -1; Shuffle assigns the real IDs next.
		for(int i=0;i<12;i++){
			pieces[i]=createTileFromCoord(coord[i],-1,i);
		}	
		//shuffling the tiles
		Shuffle();
		//graying the not free tiles...		
		GrayTiles();

		// The divisors match the upper zoom clamps in zoomCamera, 0.8 in landscape and 1.2 in
		// portrait. For example, a landscape entry (80, 40) becomes (100, 50).
		arrowCoordLandscape[0].x /= 0.8f;
		arrowCoordLandscape[0].y /= 0.8f;
		arrowCoordLandscape[1].x /= 0.8f;
		arrowCoordLandscape[1].y /= 0.8f;
		arrowCoordPortrait[0].x /= 1.2f;
		arrowCoordPortrait[0].y /= 1.2f;
		arrowCoordPortrait[1].x /= 1.2f;
		arrowCoordPortrait[1].y /= 1.2f;
		
		// The arrow stays hidden until zoomCamera finishes step 5.
		arrow.SetActive (false);
		step = 0;
		ZoomUI.SetActive (true);
		first_shuffle = false;
		hint_clicked = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The timer stops while paused, which UpdateArrow also sets at arrowIndex 2.
		if(!paused && !finished){
			currentTime+=Time.deltaTime;		
			foreach(UILabel i in timeLabels)
				i.text = string.Format(Common.FormatSeconds(currentTime,false),new object[]{});
		}
		// The tutorial ends once all 12 tiles are on the removed stack; the finished flag makes
		// this fire once.
		if(piecesRemoved.Count==pieces.Length && !finished){
			finished=true;
			StartCoroutine("DisplayEnd");			
		}
		// Escape returns to the home scene after the end, and otherwise toggles the pause screen.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if(finished){
				GlobalVariables.instance.currentLoadingScene = "Home";
				Application.LoadLevel("Loading");
			}else if(paused){
				Unpause();
			}else{
				DisplayPause();
			}
		}
		// Pressing R jumps straight to the end screen.
		if (Input.GetKeyDown(KeyCode.R)) {
			finished=true;
			StartCoroutine("DisplayEnd");	
		}
	}
	
	/// <summary>
	/// otherUIOpen is set before the wait so board input is blocked while the last pair's animation
	/// runs. The wait uses the same length as waitAfterUpdate.
	/// </summary>
	IEnumerator DisplayEnd(){
		otherUIOpen = true;
		yield return new WaitForSeconds(FXManager.instance.center_speed + FXManager.instance.spiral_speed);		
		AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.FinishTutorial, 1);
		finished=true;	
		int orientation = Screen.width > Screen.height ? 0 : 1;
		TW_EndScreen[orientation].PlayForward();
		labelInstruc.gameObject.SetActive (false);
		finishedGUI.SetActive(true);
	}

	/// <summary>
	/// Does nothing when another overlay is already open.
	/// </summary>
	public void DisplayPause(){
		if (otherUIOpen)
						return;
		paused=true;
		otherUIOpen = true;
		int orientation = Screen.width > Screen.height ? 0 : 1;
		TW_PauseScreen[orientation].PlayForward();
		pausedGUI.SetActive(true);
	}
	
	/// <summary>
	/// paused is cleared before the tween check. Otherwise DisableAfterTween is registered with
	/// pausedGUI as its argument and the popup plays in reverse, so the GUI hides and otherUIOpen
	/// clears only once the tween finishes.
	/// </summary>
	public void Unpause(){
		paused=false;
		int orientation = Screen.width > Screen.height ? 0 : 1;
		if (TW_PauseScreen[orientation].isActiveAndEnabled)
						return;		
		EventDelegate tweenFinished = new EventDelegate(this, "DisableAfterTween");
		tweenFinished.parameters[0] = new EventDelegate.Parameter(pausedGUI);
		TW_PauseScreen[orientation].AddOnFinished (tweenFinished);
		TW_PauseScreen[orientation].PlayReverse ();
	}

	/// <summary>
	/// A new delegate naming the same target and method is passed to RemoveOnFinished to drop the
	/// one Unpause registered.
	/// </summary>
	public void DisableAfterTween(GameObject go){
		otherUIOpen = false;
		EventDelegate tweenFinished = new EventDelegate(this, "DisableAfterTween");
		int orientation = Screen.width > Screen.height ? 0 : 1;
		TW_PauseScreen[orientation].RemoveOnFinished (tweenFinished);
		go.SetActive(false);
	}

	/// <summary>
	/// Each layer shifts the tile by 1.2 per unit of z, and depth is the negated integer z. For
	/// example, coord (10, 20, -2) is placed at (7.6, 22.4, -2) with background depth 2 and sprite
	/// depth 3, so more negative layers draw on top.
	/// </summary>
	GameObject createTileFromCoord(Vector3 c, int tileID,int Index){
		GameObject newPiece = (GameObject)Instantiate(tilePrefab);
		newPiece.transform.parent = gameTable.transform;
		newPiece.transform.localPosition = new Vector3 (c.x-(-c.z*1.2f),c.y+(-c.z*1.2f),c.z);
		newPiece.transform.localScale = new Vector3(1,1,1);
		newPiece.name = "tile "+Index;
		TileScript tile  = newPiece.GetComponent<TileScript>();
		Layout.Coord co = new Layout.Coord();
		co.x = c.x;
		co.y = c.y;
		co.z = c.z;
		tile.coord = co;
		tile.TileID = tileID;
		tile.index = Index;
		tile.background.depth=(int)c.z*-1;
		tile.sprite.depth=(int)c.z*-1+1;
		// The atlas is taken from the globally selected tile set.
		tile.tileAtlas = GlobalVariables.instance.tilesAtlas[GlobalVariables.instance.tileAtlasIndex.val];
		return newPiece;
	}

	/// <summary>
	/// Only the six mirror pairs (i, 11 - i) are checked. A pair is lit when both tiles are active,
	/// free and equal; otherwise both turn grey. ProcessClick treats a grey background as
	/// unclickable, so this coloring decides which tiles the player may pick.
	/// </summary>
	public void GrayTiles(){
		matchAvailables=0;
		for(int i = 0;i < pieces.Length/2;i++){
			// The white set here is always overwritten by one of the two branches below.
			if(pieces[i].activeSelf && isFree(i)){					
				pieces[i].GetComponent<TileScript> ().background.color = Color.white;
				if(pieces[11-i].activeSelf && isFree(11-i) && pieces[i].GetComponent<TileScript> ().equal (pieces[11-i].GetComponent<TileScript> ())){
					//white
					pieces[i].GetComponent<TileScript> ().background.color = Color.white;					
					pieces[11-i].GetComponent<TileScript> ().background.color = Color.white;
					pieces[i].GetComponent<TileScript> ().sprite.color = new Color(1, 1, 1, 240/255f);
					pieces[11-i].GetComponent<TileScript> ().sprite.color = new Color(1, 1, 1, 240/255f);
					matchAvailables++;
				}else{
					//normal
					pieces[i].GetComponent<TileScript> ().background.color = Color.grey;					
					pieces[11-i].GetComponent<TileScript> ().background.color = Color.grey;
					pieces[i].GetComponent<TileScript>().sprite.color = Color.grey;
					pieces[11-i].GetComponent<TileScript>().sprite.color = Color.grey;
				}					
			}else{
				//grise
				pieces[i].GetComponent<TileScript> ().background.color = Color.grey;					
				pieces[11-i].GetComponent<TileScript> ().background.color = Color.grey;
				pieces[i].GetComponent<TileScript>().sprite.color = Color.grey;
				pieces[11-i].GetComponent<TileScript>().sprite.color = Color.grey;
			}
		}
		foreach(UILabel label in matchsLabels){
			// Shows how many lit pairs exist.
			label.text = this.matchAvailables + "";
		}
	}

	/// <summary>
	/// A tile is free when no other active tile on its exact rendered y lies to its left, or none
	/// lies to its right. For example, a tile at x = 0 with active neighbours at -70 and 70 is
	/// blocked, and deactivating either neighbour frees it. Rendered y includes the layer shift, so
	/// tiles on other layers do not block it.
	/// </summary>
	bool isFree(int i){
		bool l=true, r=true;
		for(int j = 0; j < pieces.Length; j++){
			if (pieces [i].Equals (pieces [j]))
					continue;
			if (pieces [j].activeSelf) {
					if(pieces[j].transform.localPosition.y==pieces[i].transform.localPosition.y){
						if(pieces[j].transform.localPosition.x<pieces[i].transform.localPosition.x){
							l=false;
						}if(pieces[j].transform.localPosition.x>pieces[i].transform.localPosition.x){
							r=false;
						}
					}
			}
		}
		if(l || r)
			return true;
		return false;
	}
	
	/// <summary>
	/// Six distinct IDs from 0 to 40 go to tiles 0 to 5, and the partner 11 - i gets the same ID.
	/// When the ID falls in 30 to 33 or 34 to 37, the partner instead gets another unused ID from
	/// the same four. Each such pair uses two values of its group, so a group never has a single
	/// value left and the inner loop always finds one.
	/// </summary>
	public void Shuffle(){
		List<int> l = new List<int>();
		for(int i=0;i<6;i++){
			int n;
			do {
				n=UnityEngine.Random.Range(0,41);
			} while(l.Contains(n));
			
			l.Add(n);
			pieces[i].GetComponent<TileScript>().TileID=n;
			
			if(n>=30 && n<34){
				int k;
				do {
					k=UnityEngine.Random.Range(30,34);
				} while(l.Contains(k));
				pieces[11-i].GetComponent<TileScript>().TileID=k;
				l.Add(k);
			}else if(n>=34 && n<38){
				int k;
				do {
					k=UnityEngine.Random.Range(34,38);
				} while(l.Contains(k));
				pieces[11-i].GetComponent<TileScript>().TileID=k;
				l.Add(k);
			}else{
				pieces[11-i].GetComponent<TileScript>().TileID=n;
			}
		}
		// Swaps IDs between tiles 5 and 1 and between 2 and 8, so two mirror pairs no longer match
		// until Reshuffle's first call repeats the same swaps.
		int tempVal = pieces[5].GetComponent<TileScript>().TileID;
		pieces[5].GetComponent<TileScript>().TileID = pieces[1].GetComponent<TileScript>().TileID;
		pieces[1].GetComponent<TileScript>().TileID = tempVal;
		tempVal = pieces[2].GetComponent<TileScript>().TileID;
		pieces[2].GetComponent<TileScript>().TileID = pieces[8].GetComponent<TileScript>().TileID;
		pieces[8].GetComponent<TileScript>().TileID = tempVal;
	}
	
	/// <summary>
	/// Only acts from arrowIndex 5 onward, and hides the arrow on that step.
	/// </summary>
	public void Reshuffle(){
		if (arrowIndex < 5 || finished)
					return;
		if (arrowIndex == 5)
			arrow.SetActive(false);
		if (!first_shuffle) {
			labelInstruc.text = TextManager.translate ["res_tuto_6"].ToUpper ();
			int tempVal = pieces[5].GetComponent<TileScript>().TileID;
			pieces[5].GetComponent<TileScript>().TileID = pieces[1].GetComponent<TileScript>().TileID;
			pieces[1].GetComponent<TileScript>().TileID = tempVal;
			tempVal = pieces[2].GetComponent<TileScript>().TileID;
			pieces[2].GetComponent<TileScript>().TileID = pieces[8].GetComponent<TileScript>().TileID;
			pieces[8].GetComponent<TileScript>().TileID = tempVal;
			first_shuffle = true;
		}else{
			// Collects the distinct IDs of the active front tiles, stopping at the first repeated
			// ID. spectreID keeps the partner ID of the last front tile in 30 to 37.
			int spectreID = 0;
			List<int> tiles = new List<int>();
			for(int i=0; i<6; i++){
				if(pieces[i].activeSelf){
					TileScript currentTile = pieces[i].GetComponent<TileScript>();
					if(tiles.Contains(currentTile.TileID))
						break;
					tiles.Add(currentTile.TileID);
					if(currentTile.TileID >= 30 && currentTile.TileID < 38) //this is a spectre tile
						spectreID = pieces[11 - i].GetComponent<TileScript>().TileID;
				}
			}
			for(int i=0; i<6; i++){
				// A value is drawn for every slot, but only active slots take an ID and remove it
				// from the list. Partners get the same ID, or spectreID for IDs 30 to 37.
				int val = UnityEngine.Random.Range(0,tiles.Count);
				if(pieces[i].activeSelf){
					pieces[i].GetComponent<TileScript>().TileID = tiles[val];
					if(tiles[val] >= 30 && tiles[val] < 38)
						pieces[11 - i].GetComponent<TileScript>().TileID = spectreID;
					else
						pieces[11 - i].GetComponent<TileScript>().TileID = tiles[val];
					tiles.RemoveAt(val);
				}
			}
		}
		FXManager.instance.ShuffleEffect();
		GrayTiles();
	}
	
	/// <summary>
	/// Clicks are ignored while paused, while an overlay is open, before the camera steps finish,
	/// and at arrowIndex 4 until a hint was shown. A blocked or grey tile shakes. The first free
	/// tile is selected, clicking it again deselects it, and a second tile is compared with the
	/// first.
	/// </summary>
	public void ProcessClick(GameObject clickedTile){		
		if (paused || otherUIOpen || step < 6)
						return;
		if (arrowIndex == 4 && !hint_clicked)
						return;
		TileScript tile=clickedTile.transform.GetComponent<TileScript>();
		if(selected!=null && clickedTile==selected.gameObject && selected.moving)
			return;
		if(tile.moving)
			return;
		// Grey also covers free tiles whose mirror pair is not matchable, so only lit pairs can be
		// taken.
		if(!isFree(tile.index) || tile.background.color==Color.grey)
		{
			ProcessShaking(tile.index,tile.coord);
		}else if(selected==null){
			if(isFree(tile.index))
			{							
				selected=tile;
				tile.selectMe();
				SoundManager.Instance.playSound (GlobalEnums.enumSound.Select);
				// Selecting the first tile moves the arrow from step 0 to step 1.
				if(arrowIndex == 0)
					UpdateArrow(true);
			}
		}else if(selected==tile){
			selected.unselectMe();
			SoundManager.Instance.playSound (GlobalEnums.enumSound.Select);
			if(selected!=null)
				selected=null;
		}else{
			SoundManager.Instance.playSound (GlobalEnums.enumSound.Select);
			selected.unselectMe();
			tile.unselectMe();
			if(selected.equal(tile)){
				
				// Both matched tiles are pushed onto the stack for BackTiles. Their depths are
				// raised so the flying pair draws above the board, with the selected tile on top.
				piecesRemoved.Add(pieces[tile.index]);
				piecesRemoved.Add(pieces[selected.index]);
				tile.moving = true;
				tile.sprite.depth = 11;
				tile.background.depth = 10;
				tile.background.color = Color.white;
				selected.moving = true;
				selected.sprite.depth = 13;
				selected.background.depth = 12;
				selected.background.color = Color.white;
				// The tile with the greater x is passed to ValidPair first.
				if(pieces[tile.index].transform.localPosition.x > pieces[selected.index].transform.localPosition.x)
					FXManager.instance.ValidPair(pieces[tile.index],pieces[selected.index]);
				else
					FXManager.instance.ValidPair(pieces[selected.index],pieces[tile.index]);
				removeHints();
				GrayTiles();				
			}else{
				ProcessShaking(tile.index,tile.coord);
				SoundManager.Instance.playSound (GlobalEnums.enumSound.Select);
			}
			unselectAll();
			// After a click at arrowIndex 1 or 4, the arrow hides and waitAfterUpdate advances it
			// once the pair animation has run.
			if(arrowIndex== 1 || arrowIndex == 4){
				arrow.SetActive(false);
				StartCoroutine("waitAfterUpdate");
			}
		}
	}
	
	/// <summary>
	/// Plays the wrong sound and shakes the clicked tile plus its direct neighbours on the same
	/// layer and row. A neighbour is a tile whose layout x is 68 to 70 away; for example, with c.x
	/// = 200 the left neighbour has x in (130, 132] and the right one x in [268, 270). All pieces
	/// are scanned, whether active or not.
	/// </summary>
	public void ProcessShaking(int i,Layout.Coord c){
		SoundManager.Instance.playSound (GlobalEnums.enumSound.Wrong);
		int leftTile = -1;
		int rightTile = -1;
		List<GameObject> tilesToCompare = new List<GameObject>();
		foreach (GameObject item in pieces) {
			Layout.Coord c2 = item.GetComponent<TileScript>().coord;
			if(c2.z == c.z){
				tilesToCompare.Add(item);
			}
		}
		foreach (GameObject item in tilesToCompare) {
			Layout.Coord c2 = item.GetComponent<TileScript>().coord;
			if(c2.x <= (c.x - 68) && c2.x > c.x - 70 && c2.y == c.y){
				leftTile = item.GetComponent<TileScript>().index;
			}else if(c2.x >= (c.x + 68) && c2.x < c.x + 70 && c2.y == c.y){
				rightTile = item.GetComponent<TileScript>().index;
			}
		}
		FXManager.instance.ShakingTiles(pieces[i]);
		if(leftTile > -1)
			FXManager.instance.ShakingTiles(pieces[leftTile]);
		if(rightTile > -1)
			FXManager.instance.ShakingTiles(pieces[rightTile]);
	}
	
	public void unselectAll(){
		if(selected!=null)
		{
			selected.unselectMe();
			selected = null;
		}
	}

	/// <summary>
	/// The arrow is placed at the entry for the current orientation, and the tween end is offset 30
	/// units along the arrow's direction.
	/// </summary>
	public void UpdateArrow(bool incrementation){
		if (incrementation)
						arrowIndex++;
		bool landscape = false;
		if (Screen.width > Screen.height) {
			arrow.transform.localPosition = arrowCoordLandscape[arrowIndex];
			arrow.GetComponent<TweenPosition>().from = arrowCoordLandscape[arrowIndex];
			arrow.GetComponent<TweenPosition>().to = arrowCoordLandscape[arrowIndex];
			landscape = true;
		} else {
			arrow.transform.localPosition = arrowCoordPortrait[arrowIndex];
			arrow.GetComponent<TweenPosition>().from = arrowCoordPortrait[arrowIndex];
			arrow.GetComponent<TweenPosition>().to = arrowCoordPortrait[arrowIndex];
			landscape = false;
		}
		switch (arrowIndex) {
		case 0:			
			arrow.GetComponent<TweenPosition> ().to.x -= 30;		
			arrow.GetComponent<TweenPosition> ().to.y += 30;
			break;
		case 1:
			arrow.transform.eulerAngles = new Vector3(0, 0, 45);
			arrow.GetComponent<TweenPosition> ().to.x += 30;		
			arrow.GetComponent<TweenPosition> ().to.y += 30;
			break;
		case 2:
			// Step 2 pauses the timer, which also blocks clicks, while the match counter is shown;
			// waitAfterUpdate then moves on after 3 s because the arrow is visible.
			paused = true;
			arrow.transform.eulerAngles = new Vector3(0, 0, 135);
			arrow.GetComponent<TweenPosition> ().to.x -= 30;		
			arrow.GetComponent<TweenPosition> ().to.y += 30;
			labelInstruc.text = TextManager.translate["res_tuto_2"].ToUpper();
			StartCoroutine("waitAfterUpdate");
			break;
		case 3:
			if(landscape){
				arrow.transform.eulerAngles = new Vector3(0, 0, 45);
				arrow.GetComponent<TweenPosition> ().to.x += 30;		
				arrow.GetComponent<TweenPosition> ().to.y += 30;
			}else{
				arrow.transform.eulerAngles = new Vector3(0, 0, 215);
				arrow.GetComponent<TweenPosition> ().to.x -= 30;		
				arrow.GetComponent<TweenPosition> ().to.y -= 30;
			}
			labelInstruc.text = TextManager.translate["res_tuto_3"].ToUpper();
			break;
		case 4:
			// Step 4 resumes the timer and clicks.
			paused = false;
			if(landscape){
				arrow.transform.eulerAngles = new Vector3(0, 0, 45);
				arrow.GetComponent<TweenPosition> ().to.x += 30;		
				arrow.GetComponent<TweenPosition> ().to.y += 30;
			}else{
				arrow.transform.eulerAngles = new Vector3(0, 0, 215);
				arrow.GetComponent<TweenPosition> ().to.x -= 30;		
				arrow.GetComponent<TweenPosition> ().to.y -= 30;
			}
			labelInstruc.text = TextManager.translate["res_tuto_4"].ToUpper();
			break;
		case 5:
			if(landscape){
				arrow.transform.eulerAngles = new Vector3(0, 0, 45);
				arrow.GetComponent<TweenPosition> ().to.x += 30;		
				arrow.GetComponent<TweenPosition> ().to.y += 30;
			}else{
				arrow.transform.eulerAngles = new Vector3(0, 0, 215);
				arrow.GetComponent<TweenPosition> ().to.x -= 30;		
				arrow.GetComponent<TweenPosition> ().to.y -= 30;
			}
			labelInstruc.text = TextManager.translate["res_tuto_5"].ToUpper();
			break;
		}
	}
	
	/// <summary>
	/// Only acts from arrowIndex 3 onward, when at least one pair has been removed and no effect
	/// animation is playing. It reactivates the last two removed tiles, resets their position,
	/// depth and moving flag from their stored layout coord, and pops them. At step 3 it advances
	/// the arrow.
	/// </summary>
	public void BackTiles(){
		if (arrowIndex < 3 || finished)
						return;
		if(piecesRemoved.Count > 0 && !FXManager.instance.AnimPlaying){
			// Reading Count - 2 relies on the stack growing two tiles per match.
			GameObject tile1 = (GameObject)piecesRemoved[piecesRemoved.Count-1];
			GameObject tile2 = (GameObject)piecesRemoved[piecesRemoved.Count-2];
			//activation des tiles
			pieces[tile1.GetComponent<TileScript>().index].SetActive(true);
			pieces[tile2.GetComponent<TileScript>().index].SetActive(true);
			//repositionnement des tiles
			Layout.Coord c = tile1.GetComponent<TileScript>().coord;
			tile1.transform.localPosition=new Vector3(c.x-c.z*1.2f,c.y+c.z*1.2f,-c.z);
			pieces[tile1.GetComponent<TileScript>().index].GetComponent<TileScript>().sprite.depth=(int)c.z+1;
			pieces[tile1.GetComponent<TileScript>().index].GetComponent<TileScript>().background.depth=(int)c.z;
			c = tile2.GetComponent<TileScript>().coord;
			tile2.transform.localPosition=new Vector3(c.x-c.z*1.2f,c.y+c.z*1.2f,-c.z);
			pieces[tile2.GetComponent<TileScript>().index].GetComponent<TileScript>().sprite.depth=(int)c.z+1;
			pieces[tile2.GetComponent<TileScript>().index].GetComponent<TileScript>().background.depth=(int)c.z;
			FXManager.instance.BackEffect(tile1,tile2);
			tile1.GetComponent<TileScript>().moving = false;
			tile2.GetComponent<TileScript>().moving = false;
			//retirer les tiles du stack
			piecesRemoved.RemoveAt(piecesRemoved.Count-1);
			piecesRemoved.RemoveAt(piecesRemoved.Count-1);
			//gray les tiles
			GrayTiles();
			//retirer les hints
			removeHints();
			if(arrowIndex == 3)
				UpdateArrow(true);
		}
	}
	
	/// <summary>
	/// Only acts from arrowIndex 4 onward. It tints and animates the first two active free tiles
	/// with the same TileID (plain ID equality) and sets hint_clicked. When no such pair exists and
	/// arrowIndex is 4, it advances the arrow instead.
	/// </summary>
	public void DisplayHint(){
		if (arrowIndex < 4 || finished)
						return;
		this.removeHints();
		for(int i=0; i<pieces.Length; i++){
			if(pieces[i].activeSelf){
				if(isFree(i)){
					for(int j=0; j<pieces.Length; j++){
						if(pieces[j].activeSelf){
							if(!pieces[i].Equals(pieces[j])){								
								if(isFree(j)){
									if(pieces[i].GetComponent<TileScript>().TileID == pieces[j].GetComponent<TileScript>().TileID){
										pieces[i].GetComponent<TileScript>().background.color = new Color(200/255f, 1,1);
										pieces[j].GetComponent<TileScript>().background.color = new Color(200/255f, 1,1);
										FXManager.instance.HintEffect(pieces[i]);
										FXManager.instance.HintEffect(pieces[j]);
										hint_clicked = true;
										return;
									}
								}
							}
						}
					}
				}
			}
		}
		if (arrowIndex == 4)
						UpdateArrow (true);
	}
	
	/// <summary>
	/// GrayTiles resets the colors, which also clears the hint tint.
	/// </summary>
	public void removeHints(){
		GrayTiles();
		FXManager.instance.RemoveHints();
	}

	/// <summary>
	/// After a match the arrow is hidden, so this waits for the pair animation and shows the arrow
	/// again. Otherwise it waits 3 s, and in both cases it then advances.
	/// </summary>
	IEnumerator waitAfterUpdate(){
		if(!arrow.activeSelf){
			yield return new WaitForSeconds(FXManager.instance.center_speed + FXManager.instance.spiral_speed);
			arrow.SetActive(true);
		}else{
			yield return new WaitForSeconds(3);
		}
		UpdateArrow (true);
	}

	public void GoToMainMenu(){		
		GlobalVariables.instance.currentLoadingScene = "Home";
		Application.LoadLevel("Loading");
	}

	public void OnTap (TapGesture tap) {
		FXManager.instance.TouchEffect (tap.Position);
	}	

	/// <summary>
	/// Step 0 accepts only zoom-in and step 5 only zoom-out. The new size is the current size minus
	/// Delta times zoomSpeed, clamped to 0.4 to 0.8 in landscape or 0.8 to 1.2 in portrait. For
	/// example, size 0.8 with Delta 2 and zoomSpeed 0.1 gives 0.6. Step 0 ends at the lower bound
	/// and step 5 at the upper bound.
	/// </summary>
	public void zoomCamera (PinchGesture gesture) {
		if (otherUIOpen || (step != 0 && step != 5))
						return;
		
		if (step == 0 && gesture.Delta < 0)
						return;
		if (step == 5 && gesture.Delta > 0)
						return;
		bool landscape = Screen.height < Screen.width;
		float ortho = Camera.main.orthographicSize - gesture.Delta * zoomSpeed;
		if (landscape) {
			Camera.main.orthographicSize = Mathf.Clamp (ortho, 0.4f, 0.8f);		
		} else {
			Camera.main.orthographicSize = Mathf.Clamp (ortho, 0.8f, 1.2f);		
		}
		// The third entry of Camera.allCameras mirrors the main camera's zoom.
		Camera.allCameras [2].orthographicSize = Camera.main.orthographicSize;
		if (step == 0) {
			if (Camera.main.orthographicSize <= (landscape ? 0.4f : 0.8f)) {
				step++;
				ZoomUI.SetActive(false);
				SlideUI.SetActive(true);
				tw_Finger.from = new Vector3(50, -84);
				tw_Finger.to = new Vector3 (-105, -84, 0);
				tw_Finger.transform.localPosition = new Vector3(50, -84, 0);
				tw_arrow.transform.eulerAngles = new Vector3(0, 0, 180);
				tw_arrow.transform.localPosition  = new Vector3(31, 0);
			}
		} else if (step == 5) {
			if (Camera.main.orthographicSize >= (landscape ? 0.8f : 1.2f)) {
				step++;
				DeZoomUI.SetActive(false);
				arrow.SetActive(true);	
				labelInstruc.text = TextManager.translate["res_tuto_1"].ToUpper();
			}
		}
	}

	/// <summary>
	/// Steps 1 to 4 each accept drags in one direction and ignore the rest. The camera moves right
	/// past x = 90, back left to x = 0, down past y = -90, and back up to y = 0. With dragSpeed 2,
	/// a drag of DeltaMove.x = -10 moves the camera 20 units along its local right axis.
	/// </summary>
	public void moveCamera (DragGesture gesture) {
		if (otherUIOpen || step == 0 || step == 5)
						return;
		switch (step) {
		case 1:
			if (gesture.DeltaMove.x > 0)
								break;
			Camera.main.transform.Translate(Vector3.left * dragSpeed * gesture.DeltaMove.x);
			if (Camera.main.transform.localPosition.x > 90) {
				step++;
				tw_Finger.ResetToBeginning();
				tw_Finger.to = new Vector3(250, -84, 0);
				tw_arrow.transform.eulerAngles  = Vector3.zero;
				tw_arrow.transform.localPosition  = new Vector3(-31, 0);
				tw_arrow.GetComponent<TweenWidth>().ResetToBeginning();
			}
			break;
		case 2:
			if (gesture.DeltaMove.x < 0)
				break;
			Camera.main.transform.Translate(Vector3.left * dragSpeed * gesture.DeltaMove.x);
			if (Camera.main.transform.localPosition.x < 0) {
				// Snapping back to 0 removes any overshoot before the vertical steps.
				Camera.main.transform.localPosition = new Vector3(0, 0, Camera.main.transform.localPosition.z);
				step++;

				tw_Finger.ResetToBeginning();
				tw_Finger.from = new Vector3(96, -51);
				tw_Finger.to = new Vector3(96, 123, 0);
				tw_arrow.transform.eulerAngles = new Vector3(0, 0, 90);
				tw_arrow.transform.localPosition  = new Vector3(0, -31);
				tw_arrow.GetComponent<TweenWidth>().ResetToBeginning();
			}
			break;
		case 3:
			if (gesture.DeltaMove.y < 0)
				break;
			Camera.main.transform.Translate(Vector3.down * dragSpeed * gesture.DeltaMove.y);
			if (Camera.main.transform.localPosition.y < -90) {
				step++;
				tw_Finger.ResetToBeginning();
				tw_Finger.to = new Vector3(35, -140, 0);

				tw_Finger.ResetToBeginning();
				tw_Finger.from = new Vector3(96, -32);
				tw_Finger.to = new Vector3(96, -206, 0);
				tw_arrow.transform.eulerAngles = new Vector3(0, 0, 270);
				tw_arrow.transform.localPosition  = new Vector3(0, 31);
				tw_arrow.GetComponent<TweenWidth>().ResetToBeginning();
			}
			break;
		case 4:
			if (gesture.DeltaMove.y > 0)
				break;
			Camera.main.transform.Translate(Vector3.down * dragSpeed * gesture.DeltaMove.y);
			if (Camera.main.transform.localPosition.y > 0) {
				Camera.main.transform.localPosition = new Vector3(0, 0, Camera.main.transform.localPosition.z);
				step++;
				// Leaving step 4 hands over to the zoom-out stage in zoomCamera.
				SlideUI.SetActive(false);
				DeZoomUI.SetActive(true);
			}
			break;
		}
		// The third camera follows the main camera's x and y while keeping its own z.
		Camera.allCameras [2].transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.allCameras [2].transform.position.z);
	}
}
