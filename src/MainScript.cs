/*
 * Runs one round of a tile-matching board game. It loads a table layout, creates a tile object for
 * each coordinate, assigns tile types through a deck-based deal with a random fallback, and then
 * removes pairs of matching free tiles the player taps. Update advances the clock each frame and
 * decides between win, loss and the no-more-matches popup. Back, hint and shuffle are limited to
 * three uses per round, and NewGame and Retry both reset them through SetUp. Popups open and close
 * through tween helpers that set otherUIOpen, which also switches colliders and makes most input
 * handlers return early; the camera's zoom and pan limits come from the extreme tiles recorded
 * while tiles are created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using AndroidPlugin;

/// <summary>
/// Main script.
/// </summary>
public class MainScript : MonoBehaviour
{
	/// <summary>
	/// Smallest orthographic size the camera may reach, so it is the closest zoom; positionCamera
	/// and zoomCamera both use it as the lower clamp.
	/// </summary>
	public float maxZoom = 0.3f;
	/// <summary>
	/// Multiplies the drag gesture's pixel delta in moveCamera to get the world distance the camera
	/// moves.
	/// </summary>
	public float dragSpeed = 0.01f;
	/// <summary>
	/// Scales the pinch delta in zoomCamera; a positive delta lowers the orthographic size, which
	/// zooms in.
	/// </summary>
	public float zoomSpeed = 0.05f;
	
	/// <summary>
	/// These three limits are compared with finishedTime in GameWin to award the time star for the
	/// current difficulty; NewGame adds a board-size margin to each.
	/// </summary>
	public float maxTimeEasy = 120f;		//Temps maximum pour l'étoile en facile
	public float maxTimeMedium = 180f;		//Temps maximum pour l'étoile en moyen
	public float maxTimeHard = 210f;		//Temps maximum pour l'étoile en difficile
	/// <summary>
	/// Holds the margin added by the previous NewGame, so the next call adds only the difference: a
	/// 72-tile board sets Easy to 120+120=240, then a 144-tile board adds 180-120=60, giving 300
	/// rather than stacking both margins.
	/// </summary>
	float timeMargin;						//marge déjà ajoutée aux temps maximum pour la taille du plateau
	
	[Header("Pieces")]
	public GameObject gameTable;			//Représente le plateau de jeu où sont disposé les tuiles
	/// <summary>
	/// Static and indexed so that pieces[i] is the tile whose TileScript.index is i; ProcessClick,
	/// BackTiles and ProcessShaking rely on that match to go from a script back to its object.
	/// </summary>
	public static GameObject[] pieces;		//Représente les tuiles du jeu
	public GameObject tilePrefab; 			//tuile prefab
	public GameObject removedContainer;		//Conteneur des tuiles supprimé lors du jeu
	
	
	/// <summary>
	/// Plain TileScript objects created with new, holding each tile's state just after the deal;
	/// Retry copies entry i back onto pieces[i], so both arrays must keep the same order.
	/// </summary>
	TileScript[]			snapshot;			//Tableau des positions et composition de départ des tuiles
	
	/// <summary>
	/// Back, hint and shuffle each use a counter starting at 3, in-game buttons and labels for both
	/// orientations, and a confirm popup; NewGame and SetUp reset the counters and labels together.
	/// </summary>
	[Header("Backs")]
	private int AvailableBacks = 3;			//Nombre de back restant
	public GameObject[]		backButton;		//Bouton back en jeu
	public UILabel[]		backLabel;		//Label des back restant en jeu
	public UILabel[]		LabelBackLefts;	//Label des back restant de l'écran de demande de back
	public GameObject		NGUIAskBack;	//Menu demande back
	
	[Header("Hints")]
	public GameObject		NGUIAskHint;		//Menu Demande d'hint
	public UILabel[]		LabelHintLefts;		//Label des hints restant de l'écran de demande d'hint
	public GameObject[]		hintButton;			//Bouton hint en jeu
	/// <summary>
	/// Spent one per confirmed hint in validAskHintThread; at zero the hint buttons are disabled.
	/// </summary>
	private int				AvailableHints = 3;	//Nombre d'hint restant
	public UILabel[]		hintLabel;			//Label des hint restant en jeu
	
	[Header("Shuffles")]
	public GameObject		NGUIAskShuffle;				//Menu demande shuffle
	public GameObject		NGUIAskNoMoreMatches;		//Menu dit qu'il n'y a plus de coup jouable restant
	public UILabel[]		LabelShuffleLeft;			//Labels des shuffle restant de l'écran de demande de shuffle
	public GameObject[]		shuffleButton;				//Bouton shuffle en jeu
	/// <summary>
	/// Spent only on the first attempt of reshuffleNow; its automatic retries are free.
	/// </summary>
	private int				AvailableShuffles = 3;		//Nombre de shuffles restant
	public UILabel[]		shuffleLabel;				//Labels des shuffles restant en jeu
	
	[Header("Pause")]
	public GameObject		NGUIPause;				//Menu pause
	
	[Header("Win")]
	public GameObject		NGUIWin;				//écran de win
	public UILabel[]		winTimeLabels;			//Temps de réalisation pour gagner le jeu
	public UILabel[]		recordTimeLabels;		//Record du temps actuelle pour les jeux gagné de cette table
	public UIToggle[]		starsLandscape;			//Toggles des étoiles pour savoir lesquelles sont donné
	public UIToggle[]		starsPortrait;			//Toggles des étoiles pour savoir lesquelles sont donné
	public TweenScale[]		tw_starLandscape;		//Etoiles en landscape qui apparaissent
	public TweenScale[]		tw_starPortrait;		//Etoiles en portrait qui apparaissent
	
	[Header("Lost")]
	public GameObject		NGUILost;				//écran de lost
	
	[Header("Score")]
	public UILabel[]	timeLabels;			//Labels du temps de jeu
	public UILabel[]	matcheLabels;		//Labels du nombre de coups jouables restant
	
	[Header("Settings")]
	public GameObject		NGUISettings;	//Menu des préférences

	public float			minZoomPortrait;	//Zoom minimum en portrait
	public float			minZoomLandscape;	//Zoom minimum en landscape
	float					leftCamWorld;		//délimitation gauche du plateau
	float					rightCamWorld;		//délimitation droite du plateau
	float					downCamWorld;		//délimitation bas du plateau
	float					upCamWorld;			//délimitation haut du plateau
	
	private int				pieces_set;				//Tuiles "en place"
	GameObject				leftTile;				//Tuile la plus à gauche
	GameObject				rightTile;				//Tuile la plus à droite
	GameObject				upTile;					//Tuile la plus en haut
	GameObject				downTile;				//Tuile la plus en bas
	Layout					layout;					//Layout du plateau
	/// <summary>
	/// Backing field for otherUIOpen; write through the property so that colliders stay in step
	/// with it.
	/// </summary>
	private bool 			_otherUIOpen = false;   //Indicateur d'autre ui ouverte
	/// <summary>
	/// True while any popup is up; ProcessClick, zooming, panning, tapping and the ask methods all
	/// return early while it is set.
	/// </summary>
	public  bool 			otherUIOpen				//Indique si une autre fenêtre n'est ouverte
	{
		get { return _otherUIOpen; }
		// Every assignment, even one that repeats the current value, also calls
		// GameOrientationManager.SetColliders, disabling colliders while a popup is open and
		// enabling them when it closes.
		set {
					_otherUIOpen = value;
					GetComponent<GameOrientationManager>().SetColliders(!_otherUIOpen);
			}
	}
	/// <summary>
	/// Recomputed by hasMatch as the count of free tiles whose type was already seen among free
	/// tiles, so three free tiles of one type count as 2.
	/// </summary>
	int						matchAvailable;			//Nombre de paires jouables restantes
	float					currentTime;			//Temps de jeu actuel
	/// <summary>
	/// Frozen clock value: the time labels show it while paused or finished, and GameWin uses it
	/// for stars, records and the last score.
	/// </summary>
	float					finishedTime;			//temps de jeu lors de la fin de partie
	/// <summary>
	/// The one tile currently highlighted by the player, or null; ProcessClick compares the next
	/// tapped tile against it.
	/// </summary>
	TileScript				selected;				//Tuile actuellement sélectionné
	/// <summary>
	/// Removal history: each matched pair appends two tile objects, and BackTiles pops the last
	/// two; NewGame and Retry replace it with an empty list.
	/// </summary>
	static System.Collections.ArrayList 	piecesRemoved;	//Tuiles supprimé
	private bool			paused;					//Indíque le mode de pause
	private bool			finished;				//Indique si la partie est fini
	private bool			win;					//Indique si la partie est gagné
	/// <summary>
	/// This flag and useShuffle each cost the player one star in GameWin when set during the round.
	/// </summary>
	private bool			useHint;				//Hint utilisé
	private bool			useShuffle;				//shuffle utilisé
	private bool			addMarginAdded;			//Indique si les ads margin sont ajouter
	/// <summary>
	/// Set when the player turns down the no-more-matches popup in favour of a back; while set,
	/// Update does not reopen that popup, and BackTiles clears it.
	/// </summary>
	private bool			wantToContinue;			//Indique si le joueur veut continuer avec l'option no more match
	
	/// <summary>
	/// Set by SwitchGray so the tap that pressed the gray toggle produces no touch effect in OnTap,
	/// which then clears it.
	/// </summary>
	public bool switching = false;
	
	GameObject repere1;
	GameObject repere2;
	
	float minZ;
	
	/// <summary>
	/// Running extremes fed by createTileFromCoord; NewGame resets the x and y values to infinities
	/// so the first tile always replaces them.
	/// </summary>
	float minX = float.PositiveInfinity;
	float minY = float.PositiveInfinity;
	float maxX = float.NegativeInfinity;
	float maxY = float.NegativeInfinity;
	float maxZ = float.NegativeInfinity;
	
	/// <summary>
	/// Board bounds used for camera fitting and panning: ymin is stored negated, so the bottom edge
	/// of the board is -ymin, and ymax is already halved and scaled by NewGame.
	/// </summary>
	float xmin;
	float xmax;
	float ymin;
	float ymax;
	
	bool _DisplayGray = true;
	/// <summary>
	/// Setting this recolours the board at once through GrayTiles, which also recounts available
	/// matches.
	/// </summary>
	public bool DisplayGray
	{
		set {
			_DisplayGray = value;
			GrayTiles();
		}
		get { return _DisplayGray; }
	}
	
	/// <summary>
	/// While true, Escape is ignored in Update; ZALRIVIAListOpen and ZALRIVIAListClose set it
	/// together with hiding or showing the ad banner.
	/// </summary>
	public bool zalriviaIsOpen = false;
	
	#region unity base
	/// <summary>
	/// Sends a tracking page built from table, sorting, position and difficulty, uppercases active
	/// labels, marks both zoom limits unknown, prepares inactive panels with SetUpCase and then
	/// deals the first round.
	/// </summary>
	void Start ()
	{ 
		string pageTitle = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/" + GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Start";
		PluginScript.Instance.track(pageTitle);

	    // FindObjectsOfType returns only active objects, so this pass covers visible labels;
	    // SetUpCase handles the labels inside inactive panels.
	    UILabel[] labels = FindObjectsOfType<UILabel>();
		foreach (var l in labels)
			l.text = l.text.ToUpper();
		
		//Set up les valeurs min du zoom par défaut
		minZoomPortrait = -1;
		// Both limits at -1 mean not yet measured, which forces positionCamera onto its full
		// fitting path the first time it runs.
		minZoomLandscape = -1;
		
		SetUpCase();
		
		NewGame();
		
		// Starts the ad only when ads are not removed; WaitForPub repeats the check after its
		// delay.
		if(!GlobalVariables.instance.RemoveAdd.val)
			StartCoroutine( WaitForPub() );
		
		
		// Store-specific layout: the pause panel and its first two children are activated so their
		// anchors can be edited, then deactivated again, leaving the pause menu hidden.
		if(AndroidPlugin.Core.IsAmazon())
		{
			NGUIPause.SetActive(true);
			
			//pour pouvoir cliquer sur les boutons
			for(int i = 0; i < 2; ++i)
				NGUIPause.transform.GetChild(i).gameObject.SetActive(true);
			
			
			// Hides both other-games buttons; the four pause buttons below are moved down by 40
			// anchor units in one set and 25 in the other to close the gap.
			OtherGamesBtn[0].SetActive(false);
			OtherGamesBtn[1].SetActive(false);
			
			for(int i = 0; i < 4; ++i)
			{
				PauseBtnL[i].topAnchor.absolute -= 40;
				PauseBtnL[i].bottomAnchor.absolute -= 40;
				
				PauseBtnP[i].topAnchor.absolute -= 25;
				PauseBtnP[i].bottomAnchor.absolute -= 25;
			}
			
			for(int i = 0; i < 2; ++i)
				NGUIPause.transform.GetChild(i).gameObject.SetActive(false);
			
			
			NGUIPause.SetActive(false);
		}
	}
	
	public void SetBuy()
	{
		
	}
	
	#region Pubs
	/// <summary>
	/// Waits two seconds and tests the ad flag again, so a change made during the wait is still
	/// honoured.
	/// </summary>
	IEnumerator WaitForPub()
	{
		yield return new WaitForSeconds(2);
		if(!GlobalVariables.instance.RemoveAdd.val)
			PluginScript.Instance.showPub(0);
	}
	#endregion
	
	/// <summary>
	/// Set up labels and fonts
	/// </summary>
	public void SetUpCase()
	{
		// Activates every popup and both orientation UI sets so that FindObjectsOfType reaches
		// their labels, uppercases them, and then deactivates everything; all listed panels end
		// inactive whatever their state before the call.
		NGUIAskBack.SetActive(true);
		NGUIAskHint.SetActive(true);
		NGUIAskNoMoreMatches.SetActive(true);
		NGUIAskShuffle.SetActive(true);
		NGUILost.SetActive(true);
		NGUIPause.SetActive(true);
		NGUISettings.SetActive(true);
		NGUIWin.SetActive(true);
		
		foreach(var ui in GetComponent<GameOrientationManager>().LandscapesGameUIs)
			ui.SetActive(true);
		
		foreach(var ui in GetComponent<GameOrientationManager>().PortraitGameUIs)
			ui.SetActive(true);
		
		//Mettre toutes les labels et font en majuscule
		UILabel[] labels = FindObjectsOfType<UILabel>();
		foreach (var l in labels)
			l.text = l.text.ToUpper();
		
		foreach(var ui in GetComponent<GameOrientationManager>().LandscapesGameUIs)
			ui.SetActive(false);
		
		foreach(var ui in GetComponent<GameOrientationManager>().PortraitGameUIs)
			ui.SetActive(false);
		
		NGUIAskBack.SetActive(false);
		NGUIAskHint.SetActive(false);
		NGUIAskNoMoreMatches.SetActive(false);
		NGUIAskShuffle.SetActive(false);
		NGUILost.SetActive(false);
		NGUIPause.SetActive(false);
		NGUISettings.SetActive(false);
		NGUIWin.SetActive(false);
	}
	
	/// <summary>
	/// Builds a fresh round: resets the camera and counters, destroys old tiles, loads the layout,
	/// creates tiles, measures board bounds, sets time limits, deals types, snapshots the deal,
	/// places tiles, initialises settings and fits the camera.
	/// </summary>
	public void NewGame()
	{
		//Si une ui est en train de s'anim alors pas de new game
		if(TW_Pause[0].isActiveAndEnabled || TW_Pause[1].isActiveAndEnabled) return;
		
		//Remettre le zoom et repositionement < / >
		Camera.main.transform.localPosition = Vector3.zero;
		Camera.main.orthographicSize = 1f;
		
		// The removal history is static, so it must be replaced here or backs could restore tiles
		// from a previous round.
		piecesRemoved = new System.Collections.ArrayList();

		// Destroys the old tile objects before pieces is reassigned; afterwards the array holds
		// only nulls until it is replaced.
		clearGame();
		currentTime = 0;
		AvailableBacks = 3;
		AvailableHints = 3;
		AvailableShuffles = 3;
		
		pieces_set = 0;
		
		// The loop length comes from backLabel alone, so hintLabel and shuffleLabel need at least
		// as many entries.
		for(int i = 0; i < backLabel.Length; ++i)
		{
			backLabel[i].text = AvailableBacks.ToString();
			hintLabel[i].text = AvailableHints.ToString();
			shuffleLabel[i].text = AvailableShuffles.ToString();
		}
		
		paused = false;
		finished = false;
		useHint = false;
		useShuffle = false;
		addMarginAdded = false;
		otherUIOpen = false;
		switching = false;
		wantToContinue = false;
		
		foreach(var t in starsLandscape)
			t.value = false;
		
		foreach(var t in starsPortrait)
			t.value = false;
		
		// Resetting the running extremes lets createTileFromCoord pick the extreme tiles for this
		// layout only.
		minX = float.PositiveInfinity;
		minY = float.PositiveInfinity;
		maxX = float.NegativeInfinity;
		maxY = float.NegativeInfinity;
		
		//Chargement du Layout du tableau actuel
		layout = new Layout("AllTables/" + GlobalVariables.instance.TableName);
		// The layout must be loaded and centred before its coords are read, since tile positions
		// come straight from them.
		layout.load();
		layout.Centering();
		
		//Instantiation des tuiles
		pieces = new GameObject[layout.coords.Length];
		// Each tile starts with TileID -1, meaning untyped, until shuffle gives it a type.
		for (int i = 0; i < layout.coords.Length; i++){
			pieces [i] = createTileFromCoord (layout.coords [i], -1, i);
		}
		
		// Bounds extend one full collider size past the extreme tiles; ymin is negated, and ymax
		// is halved then multiplied by 1.5 when ads are shown. For example, an upTile at y 2 with
		// height 0.4 gives ymax 1.2, or 1.8 with ads.
		xmin = leftTile.transform.position.x - leftTile.GetComponent<Collider>().bounds.size.x;
		ymin = -(downTile.transform.position.y - downTile.GetComponent<Collider>().bounds.size.y);
		xmax = rightTile.transform.position.x + rightTile.GetComponent<Collider>().bounds.size.x;
		ymax = (upTile.transform.position.y + upTile.GetComponent<Collider>().bounds.size.y)/2;
		ymax *= ((GlobalVariables.instance.RemoveAdd.val)?1:1.5f);
		
		float margin = 0;
		// Extra seconds for the star time, by number of tiles; any other board size gets no
		// margin.
		switch(layout.coords.Length)
		{
			case 36:
				margin = 60;
				break;
			case 72:
				margin = 120;
				break;
			case 144:
				margin = 180;
				break;
			case 288:
				margin = 210;
				break;
		}
		
		// Adds only the change in margin relative to the last round; see timeMargin.
		maxTimeEasy += margin - timeMargin;
		maxTimeMedium += margin - timeMargin;
		maxTimeHard += margin - timeMargin;
		timeMargin = margin;
		
		//Lancement du shuffle
		shuffle ();
		
		// shuffle must run after every tile exists, since it scans the whole array; GrayTiles then
		// colours free and blocked tiles and recounts matches.
		GrayTiles();
		
		
		//Snapshot de la composition et de l'emplacement des tuiles
		snapshot = new TileScript[pieces.Length];
		// Taken after the deal and before SetUp moves tiles, so Retry can restore exactly this
		// arrangement of types.
		for(int i = 0; i < pieces.Length;++i )
		{
			snapshot[i] = new TileScript();
			snapshot[i].sprite = pieces[i].GetComponent<TileScript>().sprite; 
			snapshot[i].tileAtlas = pieces[i].GetComponent<TileScript>().tileAtlas; 
			snapshot[i].CopyItem(pieces[i].GetComponent<TileScript>());
		}
		
		//Effet de table, position, UI, ...
		SetUp();
		
		//Initialisation des préférences
		NGUISettings.SetActive(true);
		// The settings panel and all its children are forced active so InitGame works on active
		// objects; each child's previous activeSelf is then restored and the panel hidden. After
		// that, positionCamera(false) measures fresh zoom limits for this board.
		bool[] wasActive = new bool[NGUISettings.transform.childCount];
		for(int i = 0; i < NGUISettings.transform.childCount; ++i)
		{
			wasActive[i] = NGUISettings.transform.GetChild(i).gameObject.activeSelf;
			NGUISettings.transform.GetChild(i).gameObject.SetActive(true);
		}
		
		GetComponent<SettingsScript>().InitGame();
		
		for(int i = 0; i < NGUISettings.transform.childCount; ++i)
			NGUISettings.transform.GetChild(i).gameObject.SetActive(wasActive[i]);
		NGUISettings.SetActive(false);
		
		
		//Repositionnement de la caméra pour voir tous les tuiles en fonction de l'écran
		positionCamera(false);
	}
	
	/// <summary>
	/// Destroys every remaining tile object and nulls its slot; the array itself is kept until
	/// NewGame replaces it. Does nothing when pieces is null.
	/// </summary>
	public void clearGame()
	{
		if(pieces != null)
		{
			for(int i = 0; i < pieces.Length; ++i)
			{
				if(pieces[i] != null)
				{
					Destroy(pieces [i]);
					pieces[i] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Replays the same deal: returns early while a pause tween is playing, reactivates removed
	/// tiles, copies each snapshot entry back by index, restores draw depths, then resets counters
	/// and placement through SetUp.
	/// </summary>
	public void Retry()
	{
		//Si une ui est en train de s'anim alors pas de new game
		if(TW_Pause[0].isActiveAndEnabled || TW_Pause[1].isActiveAndEnabled) return;
		
		// A fresh removal history, because all removed tiles are back on the board.
		piecesRemoved = new System.Collections.ArrayList();
		
		// Runs over every slot, so the snapshot must have the same length and order as pieces.
		for(int i = 0; i < pieces.Length; ++i)
		{
			if(pieces[i]!= null)
			{
				if(!pieces[i].activeSelf)
					pieces[i].SetActive(true);
				
				TileScript ts = pieces[i].GetComponent<TileScript>();
				ts.CopyItem(snapshot[i]);
				// Depth goes back to background z and sprite z+1, as in createTileFromCoord,
				// undoing the maxZ+10 to maxZ+13 depths that ProcessClick gives to matched tiles.
				ts.background.depth = (int)ts.coord.z;
				ts.sprite.depth = (int)ts.coord.z + 1;
			}
		}
		
		SetUp();
		
		
		GrayTiles();
	}
	
	/// <summary>
	/// Common reset for NewGame and Retry: clears hint effects, counters, flags and stars, places
	/// every tile, and closes any popup that is still open.
	/// </summary>
	private void SetUp()
	{
		//Retire tous les icones d'effets d'hint
		FXManager.instance.RemoveHints();
		
		// Clock and usage counters restart, so a retry is scored as a new round.
		currentTime = 0;
		AvailableBacks = 3;
		AvailableHints = 3;
		AvailableShuffles = 3;
		
		pieces_set = 0;
		
		for(int i = 0; i < backLabel.Length; ++i)
		{
			backLabel[i].text = AvailableBacks.ToString();
			hintLabel[i].text = AvailableHints.ToString();
			shuffleLabel[i].text = AvailableShuffles.ToString();
		}
		
		paused = false;
		finished = false;
		useHint = false;
		useShuffle = false;
		addMarginAdded = false;
		otherUIOpen = false;
		switching = false;
		wantToContinue = false;

		foreach(var t in starsLandscape)
			t.value = false;
		
		foreach(var t in starsPortrait)
			t.value = false;

		// With effects on, every tile is raised to local y 1150 and FXManager's spawn effect
		// receives the tiles and maxZ; otherwise tiles go straight to their layout positions.
		if(GlobalVariables.instance.UseEffects.val)
		{
			foreach(var p in pieces)
				p.transform.localPosition = new Vector3(p.transform.localPosition.x,1150,p.transform.localPosition.z);
			
			FXManager.instance.TableSpawnEffect(pieces, maxZ);
		}
			
		else
		{
			foreach(var p in pieces)
			{
				float x = p.GetComponent<TileScript>().coord.x;
				float y = p.GetComponent<TileScript>().coord.y;
				float z = p.GetComponent<TileScript>().coord.z;
				// Each layer moves 1.2 units up and to the left and one unit toward the camera:
				// coord (10, 20, 2) becomes (7.6, -17.6, -2).
				p.transform.localPosition = new Vector3(x - z*1.2f, -y + z*1.2f, -z);
			}
		}

		//1/3 : Si l'ui des hint est ouverte la fermer
		if(NGUIAskHint.activeSelf)
			NGUIAskHint.SetActive(false);
		
		//2/3 : Si l'ui des shuffle est ouverte la fermer
		if(NGUIAskShuffle.activeSelf)
			NGUIAskShuffle.SetActive(false);
		
		//3/3 : Si l'ui de pause est ouverte la fermer
		if(NGUIPause.activeSelf)
			NGUIPause.SetActive(false);
		
		//4/3 : Si l'ui de win est ouverte la fermer
		if(NGUIWin.activeSelf)
			NGUIWin.SetActive(false);
		
		//5/3 : Si l'ui de lost est ouverte la fermer
		if(NGUILost.activeSelf)
			NGUILost.SetActive(false);
		
		//6/3 : Si l'ui de No more match est ouverte la fermer
		if(NGUIAskNoMoreMatches)
			NGUIAskNoMoreMatches.SetActive(false);
	}

	/// <summary>
	/// Hides the ad banner and sets the flag that makes Update ignore Escape; ZALRIVIAListClose
	/// reverses both.
	/// </summary>
	private void ZALRIVIAListOpen()
	{

		PluginScript.Instance.hidePub(0);
		zalriviaIsOpen = true;
	}
	private void ZALRIVIAListClose()
	{

		PluginScript.Instance.showPub(0);
		zalriviaIsOpen = false;
	}

	/// <summary>
	/// Each frame: handles Escape, advances or freezes the clock, then checks for a win, for a
	/// loss, and for the no-more-matches popup, in that order.
	/// </summary>
	void Update ()
	{
		#region Gestion des boutons système
		// Escape handling: ignored while the list is open; while the round runs it toggles pause
		// or closes the open popup; after a win it goes home; after a loss it deals a new round.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(zalriviaIsOpen) {
				return;
			}

			//If the game not finished and no other ui opened, pause the game
			if(!finished && (NGUIPause.activeSelf || !otherUIOpen))
				Pausing();
			//Else if the game's not finished and an ui is open
			else if(!finished && otherUIOpen)
			{
				//1-If the ui open is the ask hint ui, close it and cancel the demand
				if(NGUIAskHint.activeSelf)
					cancelAskHint();
				
				//2-If the ui open is the ask shuffle ui
				if(NGUIAskShuffle.activeSelf)
					cancelReShuffle();
				
				//3-If the ui open is the ask nomorematches
				if(NGUIAskNoMoreMatches.activeSelf)
					GameLost();
				
				//4-If the ui open is the settings ui, close it and re-open the pause ui (like the ask hint)
				if(NGUISettings.activeSelf)
					CloseSettings();
			}
			
			//If the game is finished and win, then go to the main menu scene
			else if(finished && win)
			{
				// The loading scene reads currentLoadingScene to pick its destination, so it is
				// set before the load.
				GlobalVariables.instance.currentLoadingScene = "Home";
				Application.LoadLevel("Loading");
			}
			//If the game is finishes but isn't win, replay the last layout
			else if(finished && !win)
				NewGame();
		}

		#endregion
		
		//update Time
		if(finished || paused)
		{
			// While paused or finished the labels show frozen finishedTime and currentTime does
			// not advance, so the clock resumes from where it stopped.
			foreach(var t in timeLabels)
				t.text = string.Format(Common.FormatSeconds(finishedTime, false));
		}
		else
		{
			// Time.deltaTime accumulates only during play; this is the value frozen into
			// finishedTime at pause or game end.
			currentTime += Time.deltaTime;
			foreach(var t in timeLabels)
				t.text = string.Format(Common.FormatSeconds(currentTime, false));
		}
		
		// Zero active tiles is a win; finishedTime is set first because GameWin reads it for stars
		// and records.
		if (piecesLeftCount() == 0 && !finished)
		{
			finishedTime = currentTime;
			GameWin();
		}

		// With two tiles left and no match, the round is lost even if shuffles remain, since
		// shuffling only swaps types between those same two tiles and cannot make a pair.
		if (piecesLeftCount() == 2 && matchAvailable == 0 && !finished)
		{
			if(!hasMatch())
			{
				finishedTime = currentTime;
				GameLost();
			}
		}

		// No match and no shuffle left ends the round; hasMatch recounts before deciding, and it
		// also refreshes the match labels every frame while this test runs.
		if (matchAvailable == 0 && AvailableShuffles <= 0 && piecesLeftCount () > 0 && !finished) 
		{
			if(!hasMatch())
			{
				finishedTime = currentTime;
				GameLost();
			}
		}
		else if (matchAvailable == 0 && AvailableShuffles > 0 && piecesLeftCount () > 0 && !finished && !wantToContinue && !hasMatch() && !NGUIAskNoMoreMatches.activeSelf)
		{
			// Shuffles remain, so the player is offered one, unless they already turned it down
			// (wantToContinue) or the popup is already showing.
			OpenAnimPopUp(TW_AskReshuffleNoMoreMatch, NGUIAskNoMoreMatches);
			for(int i = 0; i < LabelShuffleLeft.Length; ++i)
				LabelShuffleLeft[i].text = string.Format(TextManager.translate["res_shuffle_left"], AvailableShuffles);
		}
	}

	/// <summary>
	/// Prepares a new deal: every tile is marked available (e), untyped (TileID -1) and given the
	/// current atlas; null slots are skipped.
	/// </summary>
	private void clearPieces ()
	{
		
		int pclength = pieces.Length;
		for (int i = 0; i < pclength; i++) {
			if(pieces[i] != null)
			{
				pieces[i].GetComponent<TileScript>().e = true;
				pieces[i].GetComponent<TileScript>().TileID = -1;
				pieces[i].GetComponent<TileScript>().tileAtlas = GlobalVariables.instance.tilesAtlas[GlobalVariables.instance.tileAtlasIndex.val];
			}
		}
	}

	/// <summary>
	/// Creates one tile under gameTable at the layered position for its coordinate, sets draw
	/// depths from z, and updates the running extremes and the four extreme tiles that NewGame uses
	/// for board bounds.
	/// </summary>
	private GameObject createTileFromCoord (Layout.Coord c, int tileID, int Index)
	{
		GameObject go = (GameObject)Instantiate(tilePrefab);
		go.transform.parent = gameTable.transform;
		go.transform.localPosition = new Vector3 (c.x - c.z*1.2f, - c.y + c.z*1.2f, - c.z);
		// Setting transform.parent keeps the world scale, so the local scale is reset to 1
		// afterwards.
		go.transform.localScale = new Vector3(1,1,1);

		go.name = "tile " + Index;
		TileScript goTS = go.GetComponent<TileScript>();
		goTS.coord = c;
		goTS.TileID = tileID;
		goTS.index = Index;
		goTS.background.depth = (int)c.z;
		goTS.sprite.depth = (int)c.z + 1;
		goTS.tileAtlas = GlobalVariables.instance.tilesAtlas[GlobalVariables.instance.tileAtlasIndex.val];
		
		// Each extent uses the full collider size on each side of the centre, not half of it,
		// which gives the camera margin a tile's width beyond the board.
		float xmin = go.transform.position.x - go.GetComponent<Collider>().bounds.size.x;
		float ymin = go.transform.position.y - go.GetComponent<Collider>().bounds.size.y;
		float zmin = go.transform.position.z - go.GetComponent<Collider>().bounds.size.z;
		float xmax = go.transform.position.x + go.GetComponent<Collider>().bounds.size.x;
		float ymax = go.transform.position.y + go.GetComponent<Collider>().bounds.size.y;
		// zmax is the layer number itself, not a world position; maxZ later sets the depths of
		// moving tiles and is passed to the spawn effect.
		float zmax = c.z;

		// Strict comparisons keep the first tile found when two tie for an extreme.
		if(minX > xmin)
		{
			minX = xmin;
			leftTile = go;
		}
		
		if(maxX < xmax)
		{
			maxX = xmax;
			rightTile = go;
		}
		
		if(minY > ymin)
		{
			minY = ymin;
			downTile = go;
		}
		
		if(maxY < ymax)
		{
			maxY = ymax;
			upTile = go;
		}
		
		if(minZ > zmin)
			minZ = zmin;
		
		if(maxZ < zmax)
			maxZ = zmax;
		
		return go;
	}

	/// <summary>
	/// Applies the currently selected atlas to every tile; every slot must hold a tile, as after
	/// NewGame.
	/// </summary>
	public void SetAtlas()
	{
		foreach(var t in pieces)
		{
			TileScript ts = t.GetComponent<TileScript>();
			ts.tileAtlas = GlobalVariables.instance.tilesAtlas[GlobalVariables.instance.tileAtlasIndex.val];
		}
	}

	/// <summary>
	/// Deals types by difficulty: smartShuffle is retried while it reports leftover tiles, and
	/// after 11 failed tries randomShuffle is used instead. Easy passes 4 pairs per type to the
	/// deck, Medium and Hard 2; Hard then swaps types between two tile pairs, and showAll finally
	/// marks every tile available again.
	/// </summary>
	private void shuffle ()
	{
		switch (GlobalVariables.instance.currentDifficulty.val) {
		case GlobalVariables.enumDifficulty.Easy:
		{
			int count = 0;
			// count reaches 11 only after the 11th failure, which is when the random deal takes
			// over.
			while(smartShuffle(4))
			{
				++count;
				if(count > 10)
				{
					randomShuffle(0);
					break;
				}
			}
			break;
		}
		case GlobalVariables.enumDifficulty.Medium:
		{
			int count = 0;
			while(smartShuffle(2))
			{
				++count;
				if(count > 10)
				{
					randomShuffle(0);
					break;
				}
			}
			break;
		}
		case GlobalVariables.enumDifficulty.Hard:
		{
			int count = 0;
			while(smartShuffle(2))
			{
				++count;
				if(count > 10)
				{
					randomShuffle(0);
					break;
				}
			}
			// Runs after the deal, whichever method produced it.
			messupHardShuffle();
			break;
		}
		}
		showAll();
	}

	/// <summary>
	/// Swaps TileID between two pairs of distinct random tiles; the index list loses each pick, so
	/// the four tiles are all different.
	/// </summary>
	private void messupHardShuffle()
	{
		Stack<int> stack = new Stack<int> ();
		for (int i = 0; i < pieces.Length; ++i) 
			stack.Add(i);

		for (int i = 0; i < (2); ++i) 
		{
			int index1 = stack.rand();
			int index2 = stack.rand();
			
			int temp = pieces[index1].GetComponent<TileScript>().TileID;
			pieces[index1].GetComponent<TileScript>().TileID = pieces[index2].GetComponent<TileScript>().TileID;
			pieces[index2].GetComponent<TileScript>().TileID = temp;
		}
	}
	
	
	private void showAll ()
	{
		int pclength = pieces.Length;
		for (int i = 0; i < pclength; i++) {
			pieces[i].GetComponent<TileScript>().e = true;
		}
	}

	/// <summary>
	/// Gives type t to the first untyped tile found from a random start, wrapping around: with 4
	/// tiles and start 2 it checks 2, 3, 0, 1. Does nothing once every tile already has a type.
	/// </summary>
	private void setRandomPieceType(int t)
	{
		int pclength = pieces.Length;
		int start = UnityEngine.Random.Range(0, pclength);
		for(int i = 0; i < pclength; ++i)
		{
			int index = (start + i) % pclength;
			TileScript tile = pieces[index].GetComponent<TileScript>();
			
			if(tile.TileID == -1)
			{
				tile.TileID = t;
				return;
			}
		}
	}
	
	/// <summary>
	/// Fallback deal that ignores layout solvability: it places types by counts derived from board
	/// size, then repeats (up to 10 more times) while no match is available at the start.
	/// </summary>
	private void randomShuffle(int trycount)
	{
		clearPieces ();

		// ratio compares board size with 144 tiles. For 144 tiles, limit 42 and ratio 1: each type
		// outside 30–37 gets 4 tiles and each of 30–37 gets 1, so 34×4+8 = 144.
		float ratio = (pieces.Length/144.0f);
		int limit = Mathf.CeilToInt(42 * ratio);
		int type = 0;
		// For 72 tiles, each type gets one tile and each type outside 30–37 a second;
		// setRandomPieceType drops placements once all tiles are typed.
		if(ratio == 0.5f)
		{
			for (int i=0; i<42; i++)
			{
				setRandomPieceType(i);
				if(i > 37 || i < 30)
					setRandomPieceType(i);
			}
		}
		else
		{
			// For boards below half size, each pass fills two consecutive types with two tiles
			// each; for 36 tiles, limit is ceil(10.5) = 11 and extra placements are dropped once
			// the board is full.
			for(int i = 0; i < limit; ++i )
			{
				setRandomPieceType(type);
				if(type > 37 || type < 30)
				{
					setRandomPieceType(type);
					if(ratio > 0.5f)
					{
						setRandomPieceType(type);
						setRandomPieceType(type);
					}
					else if (type + 1 > 37 || type + 1 < 30)
					{
						setRandomPieceType(type + 1);
						setRandomPieceType(type + 1);
						type++;
					}
				}
			
				type = (type >= 41? 0 : type+1);
			}
		}

		// Recursion depth is bounded by trycount; after the 10th retry the deal is kept even with
		// no match.
		if(trycount < 10 && !hasMatch())
			randomShuffle(trycount + 1);
	}
	
	/// <summary>
	/// One deck-based deal: tiles are reset, a deck of type pairs is built, and pairs are placed on
	/// tiles that isFreeSmartShuffle accepts until removePair stops. Returns true when any tile is
	/// still available, meaning the deal failed.
	/// </summary>
	private bool smartShuffle (int c)
	{
		clearPieces ();
		Stack<Pair> deck = buildDeck (c);
		// Each successful call takes two tiles out of the available set, so the loop ends when
		// they run out or no two remain.
		while(removePair(deck)){}
		return !(getRemainingBlocCount() == 0);
	}
	
	private bool removePair (Stack<Pair> d)
	{
		// An odd count of available tiles cannot be paired, so dealing stops at once.
		if( (getRemainingBlocCount() %2==1))
			return false;
		
		Stack<TileScript> freeBloc = getFreeBlocList();
		int freeBloc_count = freeBloc.Count;
		if(freeBloc_count < 2)
			return false;
		
		// The two tiles and the pair are removed at random from their lists; clearing e takes
		// those tiles out of later getFreeBlocList scans.
		TileScript tile1 = freeBloc.rand();
		TileScript tile2 = freeBloc.rand();
		Pair p= d.rand ();
		
		tile1.e = false;
		tile2.e = false;
		
		tile1.TileID= p.a;
		tile2.TileID= p.b;
		return true;
	}
	
	/// <summary>
	/// Builds the pairs to deal: c identical pairs for each of the 34 types outside 30–37, plus two
	/// pairs from 30–33 and two from 34–37 drawn without replacement, so each of those eight types
	/// appears once. With c = 2 this is 68+4 = 72 pairs, exactly 144 tiles.
	/// </summary>
	private Stack<Pair> buildDeck (int c)
	{
		Stack<Pair> deck= new Stack<Pair> ();
		Stack<int> f1= new Stack<int> ();
		Stack<int> f2= new Stack<int> ();

		// Boards above 144 tiles double the copies and add a second set of 30–37 pairs, giving 288
		// tiles when c is 2.
		if (pieces.Length > 144)
			c *= 2;
		
		// Types 30–37 are left out here because they are only paired with other members of their
		// group.
		for (int i=0; i<42; i++) {
			for (int j=0; j<c; j++) {
				if(i<30||i>=38)
					deck.Add(new Pair(i));
			}
		}
		
		// f1 is empty after its two draws, so the branch below refills it before drawing again.
		f1.Add(30);
		f1.Add(31);
		f1.Add(32);
		f1.Add(33);
		
		for (int i=0; i<2; i++) {
			deck.Add (new Pair (f1.rand (), f1.rand ()));
		}
		
		f2.Add(34);
		f2.Add(35);
		f2.Add(36);
		f2.Add(37);
		
		for (int i = 0; i < 2; i++) {
			deck.Add (new Pair (f2.rand (), f2.rand ()));
		}
		
		if (pieces.Length > 144)
		{
			f1.Add(30);
			f1.Add(31);
			f1.Add(32);
			f1.Add(33);
			
			for (int i = 0; i < 2; i++) {
				deck.Add (new Pair (f1.rand (), f1.rand ()));
			}
			
			f2.Add(34);
			f2.Add(35);
			f2.Add(36);
			f2.Add(37);
			
			for (int i = 0; i < 2; i++) {
				deck.Add (new Pair (f2.rand (), f2.rand ()));
			}
		}
		
		return deck;
	}

	/// <summary>
	/// Counts tiles still marked available during a deal, not tiles active on the board.
	/// </summary>
	private int getRemainingBlocCount()
	{
		int pclength = pieces.Length;
		int leftPieces = 0;
		for (int i= 0; i < pclength; i++) {
			TileScript tile = pieces[i].GetComponent<TileScript>();
			if (tile.e)				
				leftPieces++;
		}
		return leftPieces;
	}

	/// <summary>
	/// Collects tiles that are still available and that isFreeSmartShuffle accepts; removePair
	/// draws its two tiles from this list.
	/// </summary>
	private Stack<TileScript> getFreeBlocList ()
	{
		
		Stack<TileScript> ret = new Stack<TileScript> ();

		int pclength = pieces.Length;
		for (int i = 0; i < pclength; i++) {
			TileScript tile = pieces[i].GetComponent<TileScript>();
			if (tile.e && tile.isFreeSmartShuffle ()) {
				ret.Add (tile);
			}			
		}
		
		return ret;
	}
	#endregion
	
	#region Touch manager

	TileScript last = null;
	
	/// <summary>
	/// Handles a tap on a tile: ignored while a popup is open or the tile is animating; otherwise
	/// it selects, deselects, shakes a blocked tile, or compares two free tiles and removes them
	/// when they are equal.
	/// </summary>
	public void ProcessClick (GameObject clickedTile)
	{
		if(otherUIOpen) return;
		
		TileScript tileClicked =  clickedTile.transform.GetComponent<TileScript>();

		// A tile already on its way out after a match cannot be selected again.
		if (selected != null && clickedTile == selected.gameObject && selected.moving)
			return;
	
		if (tileClicked.moving)
			return;
		
		// With nothing selected, a free tile becomes selected, while a tile that is on top but
		// blocked sideways shakes with its neighbours.
		if (selected == null) {
			if (tileClicked.isFree ()) {
				selected = tileClicked;
				tileClicked.selectMe ();
				SoundManager.Instance.playSound(GlobalEnums.enumSound.Select);
			} 		
			else if(tileClicked.isOnTop())
				ProcessShaking(tileClicked.index, tileClicked.coord, false);
		}
		else if (selected == tileClicked)
		{
			selected.unselectMe ();
			selected = null;
			SoundManager.Instance.playSound(GlobalEnums.enumSound.Select);
		}
		else if (!tileClicked.isFree ()) {
			
			// Tapping a blocked tile while another is selected shakes it and drops the selection.
			ProcessShaking(tileClicked.index, tileClicked.coord, false);
			
			unselectAll();
		} else {
			// Both tiles are free; both highlights are cleared before comparing, whatever the
			// outcome.
			selected.unselectMe ();
			tileClicked.unselectMe ();
			 
			
			if (selected.equal(tileClicked)) {
				// History records the tapped tile first and the selected tile second; BackTiles
				// restores the last two entries together, so order inside a pair does not matter.
				piecesRemoved.Add(pieces[tileClicked.index]);
				piecesRemoved.Add(pieces[selected.index]);
				
				tileClicked.moving = true;
				// Matched tiles get depths above every layer (maxZ+10 to maxZ+13) so they draw
				// over the board while leaving, the selected one highest.
				tileClicked.sprite.depth = (int)maxZ + 11;
				tileClicked.background.depth = (int)maxZ + 10;
				tileClicked.background.color = Color.white;
				
				
				selected.moving = true;
				selected.sprite.depth = (int)maxZ + 13;
				selected.background.depth = (int)maxZ + 12;
				selected.background.color = Color.white;
				
				// ValidPair receives the tile with the larger local x first.
				if(GlobalVariables.instance.UseEffects.val)
				{
					if(pieces[tileClicked.index].transform.localPosition.x > pieces[selected.index].transform.localPosition.x)
						FXManager.instance.ValidPair(pieces[tileClicked.index], pieces[selected.index]);
					else
						FXManager.instance.ValidPair(pieces[selected.index], pieces[tileClicked.index]);
				}
				else
				{
					// Without effects the pair leaves at once by deactivation, which is what
					// piecesLeftCount and hasMatch count.
					pieces[tileClicked.index].SetActive(false);
					pieces[selected.index].SetActive(false);
					
					removeHints();
				}

				// Recolours and recounts matches after the pair leaves; back buttons are enabled
				// again if backs remain.
				GrayTiles();
				removeHints();

				if(AvailableBacks > 0)
				{
					for(int i = 0; i < backButton.Length; ++i)
						backButton[i].GetComponent<InGameGUIButton>().enabled = true;
				}
			}
			else if(GlobalVariables.instance.UseEffects.val)
			{
				// A mismatch shakes both tiles alone, without their neighbours, and only when
				// effects are on.
				ProcessShaking(tileClicked.index, tileClicked.coord, true);
				ProcessShaking(selected.index, selected.coord, true);
			}
			unselectAll();
		}
	}
	
	/// <summary>
	/// Plays the wrong-move sound and shakes tile i; unless solo, it also shakes a same-row
	/// neighbour in the same layer on either side when that neighbour is on top.
	/// </summary>
	public void ProcessShaking(int i, Layout.Coord c, bool solo = false)
	{
		SoundManager.Instance.playSound(GlobalEnums.enumSound.Wrong);

		int left = -1;
		int right = -1;
		
		// Only tiles in the same layer as the shaken tile can be neighbours.
		List<GameObject> pz = new List<GameObject>();
		foreach(var p in pieces)
		{
			Layout.Coord pc = p.GetComponent<TileScript>().coord;
			if(pc.z == c.z)
				pz.Add(p);
		}
		
		// A neighbour sits 68 to 70 units away on the same y: for c.x 200, left covers (130, 132]
		// and right [268, 270).
		foreach(var P in pz)
		{
			Layout.Coord pc = P.GetComponent<TileScript>().coord;
			if(pc.x <= c.x - 68 && pc.x > c.x - 70 && pc.y == c.y)
				left = P.GetComponent<TileScript>().index;
			else if(pc.x >= c.x + 68 && pc.x < c.x + 70 && pc.y == c.y)
				right = P.GetComponent<TileScript>().index;
		}
		FXManager.instance.ShakingTiles(pieces[i]);
		
		// An index of -1 means no neighbour was found on that side.
		if(left > -1 && !solo && pieces[left].GetComponent<TileScript>().isOnTop())
			FXManager.instance.ShakingTiles(pieces[left]);
		
		if(right > -1 && !solo && pieces[right].GetComponent<TileScript>().isOnTop())
			FXManager.instance.ShakingTiles(pieces[right]);
	}
	
	public void unselectAll ()
	{
		if (selected != null) {
			selected.unselectMe ();
			selected = null;
		}
	}
	#endregion

	#region Gray Gestion
	/// <summary>
	/// Ignored while a popup is open; switching suppresses the touch effect of the same tap in
	/// OnTap.
	/// </summary>
	public void SwitchGray ()
	{
		if(otherUIOpen) return;
		switching = true;
		DisplayGray = !DisplayGray;
	}
	
	/// <summary>
	/// In gray mode, free active tiles are drawn white and blocked ones dimmed to gray; otherwise
	/// every active tile is white. Both modes keep the same sprite alpha, and both end by
	/// recounting matches.
	/// </summary>
	public void GrayTiles ()
	{
		if (DisplayGray)
		{
			for(int i = 0; i < pieces.Length; ++i)
			{
				if(pieces[i].activeSelf)
				{
					if(pieces[i].GetComponent<TileScript>().isFree())
					{
						pieces[i].GetComponent<TileScript>().background.color = Color.white;
						pieces[i].GetComponent<TileScript>().sprite.color = new Color(1,1,1,0.88235295f);
					}
					else
					{
						// Blocked tiles take the same gray on background and sprite, keeping the
						// sprite's alpha.
						pieces[i].GetComponent<TileScript>().background.color = new Color(0.7058824f,0.7058824f,0.7058824f);
						pieces[i].GetComponent<TileScript>().sprite.color = new Color(0.7058824f,0.7058824f,0.7058824f,0.88235295f);
					}
				}
			}
		}
		else
		{
			for(int i = 0; i < pieces.Length; ++i)
			{
				if(pieces[i].activeSelf)
				{
					pieces[i].GetComponent<TileScript>().background.color = Color.white;
					pieces[i].GetComponent<TileScript>().sprite.color = new Color(1,1,1,0.88235295f);
				}
			}
		}
		
		//Met à jour le nombre de coups jouables
		hasMatch();
	}

	/// <summary>
	/// Leaves colliders enabled only on free tiles, so blocked tiles receive no taps; null slots
	/// are skipped.
	/// </summary>
	public void EnableTouchTiles()
	{
		for(int i = 0; i < pieces.Length; ++i)
		{
			if(pieces[i] != null)
			{
				if(!pieces[i].GetComponent<TileScript>().isFree())
					pieces[i].GetComponent<Collider>().enabled = false;
				else
					pieces[i].GetComponent<Collider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Counts available matches among active free tiles and writes the count to the match labels;
	/// returns true when at least one exists.
	/// </summary>
	public bool hasMatch()
	{
		matchAvailable = 0;
		System.Collections.ArrayList lst = new System.Collections.ArrayList();
		for (int i = 0; i < pieces.Length; ++i)
		{
			if(pieces[i].activeSelf)
			{
				TileScript tile = pieces[i].GetComponent<TileScript>();
				if (tile.isFree())
				{
					// Types 30–33 all map to 1000 and 34–37 to 1001, so any two of a group match
					// each other.
					int tid = tile.TileID;
					if(tid >= 30 && tid < 34)
						tid = 1000;
					else if (tid >= 34 && tid < 38)
						tid = 1001;
					// Each repeat of a key adds one: free types [5, 5, 5, 31, 33] give 2 for the
					// 5s and 1 for 31 with 33, so 3.
					if (lst.Contains(tid))
						matchAvailable++;
					else
						lst.Add(tid);
				}
			}
		}

		foreach(var t in matcheLabels)
			t.text = matchAvailable.ToString();
		
		if (matchAvailable > 0)
			return true;
		return false; 	
	}

	/// <summary>
	/// Counts active tiles; a removed tile is inactive, so zero means the board is cleared.
	/// </summary>
	public int piecesLeftCount()
	{
		int left = 0;
		for (int i = 0; i < pieces.Length; ++i)
			if(pieces[i].activeSelf)
				left++;
		return left;
	}
	#endregion
		
	#region Back gestion
	/// <summary>
	/// Refused while paused, while another popup is open, or with no backs left; otherUIOpen is set
	/// at once so further taps are blocked during the delay.
	/// </summary>
	public void askBack()
	{
		if(paused || otherUIOpen || AvailableBacks <= 0) return;
		
		otherUIOpen = true;
		StartCoroutine ("askBackThread");
	}
	/// <summary>
	/// After 0.1 s, opens the back popup and writes the remaining count through the translated
	/// format, uppercased.
	/// </summary>
	IEnumerator askBackThread()
	{ 
		yield return new WaitForSeconds(0.1f);
		OpenAnimPopUp(TW_AskBack, NGUIAskBack);

		foreach(var LabelBack in LabelBackLefts)
		{
			LabelBack.text = string.Format(TextManager.translate["res_backs_left"],AvailableBacks); 
			LabelBack.text = LabelBack.text.ToUpper();
		}
	}
	/// <summary>
	/// Ignored while the back popup is still animating.
	/// </summary>
	public void cancelAskBack()
	{
		//Si une des ui du popup est en train de s'anim alors pas de back
		if(TW_AskBack[0].isActiveAndEnabled || TW_AskBack[1].isActiveAndEnabled) return;
		
		StartCoroutine ("cancelAskBackThread");
	}
	/// <summary>
	/// After choosing a back from the no-more-matches popup, cancelling returns to that popup;
	/// otherwise the back popup just closes.
	/// </summary>
	IEnumerator cancelAskBackThread()
	{ 
		yield return new WaitForSeconds(0.0f);
		
		//Si on ne veut plus continuer avec no more match, on ferme les 2 menu de cette action
		if(wantToContinue)
		{
			// Reverses the back popup and, when it finishes, shows the no-more-matches popup
			// again.
			OpenAnimPopUp(TW_AskReshuffleNoMoreMatch, TW_AskBack, NGUIAskBack, NGUIAskNoMoreMatches);
		}
		else //Sinon on ferme juste le menu du back
			CloseAnimPopUp(TW_AskBack, NGUIAskBack);
	}
	/// <summary>
	/// Undoes the last removed pair: puts both tiles back at their layout positions and depths,
	/// spends one back, and updates buttons and labels. Refused while the popup tween or an FX
	/// animation is playing.
	/// </summary>
	public void BackTiles()
	{
		// Guard against running while the confirm popup or a board effect is still animating.
		if(TW_AskBack[0].isActiveAndEnabled || TW_AskBack[1].isActiveAndEnabled || FXManager.instance.AnimPlaying) return;
		
		//Réinitialise l'option de continuer sans coup jouable
		if(wantToContinue)
			wantToContinue = false;
		
		CloseAnimPopUp(TW_AskBack, NGUIAskBack);
		
		//Si on a plus de back possible ou on a rien retiré, on désactive les boutons
		if(piecesRemoved.Count == 0 || AvailableBacks == 0)
		{
			// Nothing to undo or no backs left: buttons are disabled and nothing else changes.
			for(int i = 0; i < backButton.Length; ++i)
				backButton[i].GetComponent<InGameGUIButton>().enabled = false;
			return;
		}
		if(AvailableBacks == 0)
			return;
		
		//Réapparition du dernier couple
		GameObject Last = ((GameObject)piecesRemoved[piecesRemoved.Count - 1]);
		GameObject SLast = ((GameObject)piecesRemoved[piecesRemoved.Count - 2]);
		
		// The history holds the tile objects themselves, so indexing pieces by each one's index
		// reaches the same object.
		pieces[Last.GetComponent<TileScript>().index].SetActive(true);
		pieces[SLast.GetComponent<TileScript>().index].SetActive(true);
		
		//Réapparition à sa position d'origine
		Layout.Coord c = Last.GetComponent<TileScript>().coord;
		// Same layered position formula as createTileFromCoord, with depths back to z and z+1 and
		// the moving flag cleared so the tiles can be tapped again.
		Last.transform.localPosition = new Vector3 (c.x - c.z*1.2f, -c.y + c.z*1.2f, -c.z);
		pieces[Last.GetComponent<TileScript>().index].GetComponent<TileScript>().sprite.depth = (int)c.z + 1;
		pieces[Last.GetComponent<TileScript>().index].GetComponent<TileScript>().background.depth = (int)c.z;
		Last.GetComponent<TileScript>().moving = false;
		
		c = SLast.GetComponent<TileScript>().coord;
		SLast.transform.localPosition = new Vector3 (c.x - c.z*1.2f, -c.y + c.z*1.2f, -c.z);
		pieces[SLast.GetComponent<TileScript>().index].GetComponent<TileScript>().sprite.depth = (int)c.z + 1;
		pieces[SLast.GetComponent<TileScript>().index].GetComponent<TileScript>().background.depth = (int)c.z;
		SLast.GetComponent<TileScript>().moving = false;

		if(GlobalVariables.instance.UseEffects.val)
			FXManager.instance.BackEffect(Last, SLast);

		// The two entries just restored are removed from the end of the history.
		piecesRemoved.RemoveAt(piecesRemoved.Count - 1);
		piecesRemoved.RemoveAt(piecesRemoved.Count - 1);

		GrayTiles();
		removeHints();
		
		// Spent only after the tiles are restored, so the early exits above cost nothing.
		AvailableBacks--;
		
		//Si on a plus de back alors désactiver les boutons et mettres en couleur les labels
		if(piecesRemoved.Count == 0 || AvailableBacks <= 0)
		{
			for(int i = 0; i < backButton.Length; ++i)
			{
				backButton[i].GetComponent<InGameGUIButton>().enabled = false;
				backLabel[i].text = AvailableBacks.ToString();
			}
		}
		
		// At zero, the buttons are disabled; otherwise the labels show the new count.
		if(AvailableBacks == 0)
		{
			for(int i = 0; i < backLabel.Length; ++i)
				backLabel[i].color = new Color(255,255,255,255);
			
			for(int i = 0; i < backButton.Length; ++i)
				backButton[i].GetComponent<InGameGUIButton>().enabled = false;
		}
		else
		{
			for(int i = 0; i < backLabel.Length; ++i)
				backLabel[i].text = AvailableBacks.ToString();
		}
	}
	#endregion
	
	#region Hints gestion
	/// <summary>
	/// Same guard as askBack; otherUIOpen is set as soon as the coroutine starts.
	/// </summary>
	public void askHint()
	{
		if(paused || otherUIOpen || AvailableHints <= 0) return;
		
		StartCoroutine ("askHintThread");
		otherUIOpen = true;
	}
	/// <summary>
	/// After 0.2 s, opens the hint popup and writes the remaining count, uppercased.
	/// </summary>
	IEnumerator askHintThread()
	{ 
		yield return new WaitForSeconds(0.2f);
		OpenAnimPopUp(TW_AskHint, NGUIAskHint);

		foreach(var LabelHintLeft in LabelHintLefts)
		{
			LabelHintLeft.text = string.Format(TextManager.translate["res_hints_left"], AvailableHints);
			LabelHintLeft.text = LabelHintLeft.text.ToUpper();
		}
	}
	
	//Affiche un des matchs restant en les surlignant légerement
	public void validAskHint()
	{
		// Ignored while the hint popup is animating.
		if(TW_AskHint[0].isActiveAndEnabled || TW_AskHint[1].isActiveAndEnabled) return;
		
		StartCoroutine ("validAskHintThread");
	}
	/// <summary>
	/// Finds the first group key that appears twice among free active tiles, tints every free tile
	/// with that key and plays the hint effect on each, then spends one hint and closes the popup.
	/// </summary>
	IEnumerator validAskHintThread()
	{ 
		yield return new WaitForSeconds(0f);
		FXManager.instance.RemoveHints();
		//Rechercher tous les matchs restant
		matchAvailable = 0;
		System.Collections.ArrayList lst = new System.Collections.ArrayList();
		int matchId = -1;
		// Stops at the first repeat, so only one type is hinted even when several pairs are
		// available.
		for (int i = 0; i < pieces.Length; ++i)
		{
			if(pieces[i].activeSelf)
			{
				TileScript tile = pieces[i].GetComponent<TileScript>();
				if (tile.isFree())
				{
					int tid = tile.TileID;
					if(tid >= 30 && tid < 34)
						tid = 1000;
					else if (tid >= 34 && tid < 38)
						tid = 1001;
					if (lst.Contains(tid))
					{
						matchId = tid;
						break;
					}
					else
						lst.Add(tid);
				}
			}
		}

		//Afficher l'un d'entre eux
		for (int i = 0; i < pieces.Length; ++i)
		{
			// All free tiles sharing the key are tinted, so three free tiles of one type are all
			// highlighted.
			if(pieces[i].activeSelf && pieces[i].GetComponent<TileScript>().isFree())
			{
				int tid = pieces[i].GetComponent<TileScript>().TileID;
				if(tid >= 30 && tid < 34)
					tid = 1000;
				else if (tid >= 34 && tid < 38)
					tid = 1001;
				if(tid == matchId)
				{
					pieces[i].GetComponent<TileScript>().background.color= new Color(0.78431374f, 1, 1);
					if(GlobalVariables.instance.UseEffects.val)
						FXManager.instance.HintEffect(pieces[i]);
				}
			}
		}

		//Décompter le nombre de hint restant
		useHint = true;
		// If no pair exists, matchId stays -1, no tile is tinted, and one hint is still spent.
		AvailableHints--;
		if(AvailableHints <= 0)
		{
			for(int i = 0; i < hintLabel.Length; ++i)
				hintLabel[i].color = new Color(255,255,255,255);
			
			for(int i = 0; i < hintButton.Length; ++i)
				hintButton[i].GetComponent<InGameGUIButton>().enabled = false;
		}
		
		for(int i = 0; i < hintLabel.Length; ++i)
			hintLabel[i].text = AvailableHints.ToString();

		CloseAnimPopUp(TW_AskHint, NGUIAskHint);
	}
	/// <summary>
	/// Ignored while the hint popup is animating; otherwise the popup closes after 0.2 s.
	/// </summary>
	public void cancelAskHint()
	{
		//Si une des ui du popup est en train de s'anim alors pas d'hint
		if(TW_AskHint[0].isActiveAndEnabled || TW_AskHint[1].isActiveAndEnabled) return;
		
		StartCoroutine ("cancelAskHintThread");
	}
	IEnumerator cancelAskHintThread()
	{ 
		yield return new WaitForSeconds(0.2f);
		CloseAnimPopUp(TW_AskHint, NGUIAskHint);
	}
	
	/// <summary>
	/// FXManager's hint markers are cleared only when effects are on; the tint on tile backgrounds
	/// is reset by the next GrayTiles.
	/// </summary>
	public void removeHints()
	{
		StartCoroutine ("removeHintsThread");
		if(GlobalVariables.instance.UseEffects.val)
			FXManager.instance.RemoveHints();
	}
	IEnumerator removeHintsThread()
	{ 
		yield return new WaitForSeconds(0.1f);
	}
	#endregion
	
	#region Reshuffle gestion
	/// <summary>
	/// Refused while paused, while another popup is open, or with no shuffles left; after 0.2 s the
	/// popup opens with the remaining count.
	/// </summary>
	public void askReShuffle()
	{
		if(paused || otherUIOpen || AvailableShuffles <= 0) return;
		
		otherUIOpen = true;
		StartCoroutine ("askReShuffleThread");
	}
	IEnumerator askReShuffleThread()
	{ 
		yield return new WaitForSeconds(0.2f);
		
		OpenAnimPopUp(TW_AskReshuffle, NGUIAskShuffle);

		for(int i = 0; i < LabelShuffleLeft.Length; ++i)
		{
			LabelShuffleLeft[i].text = string.Format(TextManager.translate["res_shuffle_left"], AvailableShuffles); 
			LabelShuffleLeft[i].text = LabelShuffleLeft[i].text.ToUpper();
		}
	}
	public void cancelReShuffle()
	{
		//Si une des ui du popup est en train de s'anim alors pas de shuffle
		if(TW_AskReshuffle[0].isActiveAndEnabled || TW_AskReshuffle[1].isActiveAndEnabled) return;
		
		StartCoroutine ("cancelReShuffleThread");
	}
	IEnumerator cancelReShuffleThread()
	{ 
		yield return new WaitForSeconds(0.2f);
		CloseAnimPopUp(TW_AskReshuffle, NGUIAskShuffle);
	}
	/// <summary>
	/// Ignored while the shuffle popup is animating; the shuffle effect starts at once and the
	/// reshuffle follows 0.1 s later.
	/// </summary>
	public void validReShuffle()
	{
		//Si une des ui du popup est en train de s'anim alors pas de shuffle
		if(TW_AskReshuffle[0].isActiveAndEnabled || TW_AskReshuffle[1].isActiveAndEnabled) return;
		
		if(GlobalVariables.instance.UseEffects.val)
			FXManager.instance.ShuffleEffect();
		StartCoroutine ("validReShuffleThread");
	}
	/// <summary>
	/// Reshuffles with trycount 0 so one shuffle is spent, then closes whichever shuffle popup is
	/// showing.
	/// </summary>
	IEnumerator validReShuffleThread()
	{ 
		yield return new WaitForSeconds(0.1f);
		reshuffleNow (0);

		if(NGUIAskShuffle.activeSelf == true)
			CloseAnimPopUp(TW_AskReshuffle, NGUIAskShuffle);
		
		if(NGUIAskNoMoreMatches.activeSelf)
			CloseAnimPopUp(TW_AskReshuffleNoMoreMatch, NGUIAskNoMoreMatches);

		removeHints();
	}

	/// <summary>
	/// Permutes the types among active tiles only, so removed tiles are unaffected and the number
	/// of tiles of each type stays the same.
	/// </summary>
	public void reshuffleNow(int trycount)
	{
		int total = 0;
		for (int i = 0; i < pieces.Length; ++i)
			if (pieces[i].activeSelf)
				total++;


		int[] ar = new int[total];

		int j = 0;
		for (int i = 0; i < pieces.Length; ++i)
		{
			if (pieces[i].activeSelf)
			{
				ar[j] = pieces[i].GetComponent<TileScript>().TileID;
				j++;
			}
		}

		// Types are collected and written back in the same scan order, so only their assignment to
		// tiles changes.
		ar = Common.RandomizeIntArray(ar);

		j = 0;
		for (int i = 0; i < pieces.Length; ++i)
		{
			if (pieces[i].activeSelf)
			{
				pieces[i].GetComponent<TileScript>().TileID = ar[j];
				j++;
			}
		}

		GrayTiles();
		useShuffle = true;
		
		// Only the first attempt spends a shuffle; retries that find no match are free. With 3
		// shuffles, one call leaves 2 however many retries run.
		if(trycount == 0)
			AvailableShuffles--;
		if(AvailableShuffles <= 0)
		{
			for(int i = 0; i < shuffleButton.Length; ++i) {
				shuffleButton[i].GetComponent<InGameGUIButton>().enabled = false;
				shuffleButton[i].GetComponent<ButtonAnim>().enabled = false;
				shuffleButton[i].GetComponent<BoxCollider>().enabled = false;
			}
		}

		for(int i = 0; i < shuffleLabel.Length; ++i)
			shuffleLabel[i].text = AvailableShuffles <= 0? "0" : AvailableShuffles.ToString();

		// Up to 10 further attempts while no match is available; after that the arrangement is
		// kept.
		if(trycount < 10 && !hasMatch())
			reshuffleNow(trycount + 1);
	}

	/// <summary>
	/// Turning down the no-more-matches offer: with backs left and on the first refusal, it
	/// switches to the back popup and sets wantToContinue; otherwise the round is lost.
	/// </summary>
	public void CancelNoMoreMatchs()
	{
		if(AvailableBacks > 0 && !wantToContinue)
		{
			// The back popup is activated briefly to fill its labels with the current count, then
			// hidden again before it is animated in.
			NGUIAskBack.SetActive(true);
			foreach(var LabelBack in LabelBackLefts)
			{
				LabelBack.text = string.Format(TextManager.translate["res_backs_left"], AvailableBacks); 
				LabelBack.text = LabelBack.text.ToUpper();
			}
			NGUIAskBack.SetActive(false);
			// Reverses the no-more-matches popup and, when that finishes, shows the back popup.
			OpenAnimPopUp(TW_AskBack, TW_AskReshuffleNoMoreMatch, NGUIAskNoMoreMatches, NGUIAskBack);
			wantToContinue = true;
		}
		else
			GameLost();
	}
	#endregion

	#region Pause gestion

	/// <summary>
	/// Runs when the app is suspended or resumed; pauseStatus is not read. paused is forced false
	/// so Pausing pauses, and both pause tweens are set to zero duration and played forward.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		paused = false;
		Pausing();		
		
		TW_Pause[0].duration = 0;
		TW_Pause[0].PlayForward();
		
		TW_Pause[1].duration = 0;
		TW_Pause[1].PlayForward();
	}
	
	/// <summary>
	/// Toggles pause: unpausing is refused while a pause tween plays; pausing opens the pause popup
	/// only when no other popup is open, and always freezes the clock.
	/// </summary>
	public void Pausing()
	{
		if(paused)
		{
			if(TW_Pause[0].isActiveAndEnabled || TW_Pause[1].isActiveAndEnabled) return;
			
			unPause();
		}
		else
		{
			paused = true;
			
			if(!NGUIPause.activeSelf && !otherUIOpen)
			{
				OpenAnimPopUp(TW_Pause, NGUIPause);
				otherUIOpen = true;
			}
			
			// Freezes the displayed time; Update shows finishedTime while paused.
			finishedTime = currentTime;
		}
	}

	public void unPause ()
	{
		StartCoroutine ("unPauseThread");
	}

	/// <summary>
	/// After 0.1 s clears paused and closes the pause popup if it is visible.
	/// </summary>
	IEnumerator unPauseThread()
	{ 
		yield return new WaitForSeconds(0.1f);
		paused = false;

		if (NGUIPause.activeSelf)
			CloseAnimPopUp(TW_Pause, NGUIPause);
	}
	
	/// <summary>
	/// Goes home through the loading scene, which reads currentLoadingScene.
	/// </summary>
	public void MainMenu()
	{
		GlobalVariables.instance.currentLoadingScene = "Home";
		Application.LoadLevel("Loading");
	}

	public void MoreGamesButton()
	{
		PluginScript.Instance.showMoreGames();
	}
	
	/// <summary>
	/// These three arrays are used only by Start's store-specific branch, which hides the two
	/// OtherGamesBtn entries and moves the first four sprites of each pause button set.
	/// </summary>
	[Header("Amazon props")]
	public GameObject[] OtherGamesBtn;
	public UISprite[] PauseBtnL;
	public UISprite[] PauseBtnP;
	#endregion
	
	#region Win gestion
	/// <summary>
	/// Finishes a winning round: tracks it, maybe shows the rate popup instead, marks the table
	/// finished, opens the win popup, awards up to three stars, updates records, counters and
	/// achievements, and raises and submits the score.
	/// </summary>
	public void GameWin (bool backFromAsk = false)
	{
		string pageTitle = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/" + GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Win";
		PluginScript.Instance.track(pageTitle);

		SoundManager.Instance.playSound(GlobalEnums.enumSound.GoodJob);
		finished = true;
		win = true;
		
		// Ask for rate card
		if(GlobalVariables.instance.showAskForRate.val && !backFromAsk)
		{
			// The rate popup appears on every fifth win, when the counter reaches 4 after counting
			// 0 to 3; that call returns before stars and records, and backFromAsk skips this block
			// on a later call.
			if(GlobalVariables.instance.lastShowAskWin.val >= 4)
			{
				GlobalVariables.instance.lastShowAskWin.val = 0;
				GameObject Popup = (GameObject)Instantiate(GlobalVariables.instance.askPrefab);
				Popup.transform.parent = transform;
				Popup.transform.localPosition = Vector3.zero;
				Popup.transform.localScale = new Vector3(1,1,1);
				return;
			}
			else
				GlobalVariables.instance.lastShowAskWin.val++;
		}
		
		// The table is marked finished on its first win only.
		if(!GlobalVariables.instance.finishedTables[GlobalVariables.instance.TableID])
		{
			GlobalVariables.instance.finishedTables[GlobalVariables.instance.TableID] = true;
		}
		
		OpenAnimPopUp(TW_Won, NGUIWin);
		otherUIOpen = true;
		
		foreach(var t in winTimeLabels)
			t.text = string.Format(TextManager.translate["res_time"], Common.FormatSeconds(finishedTime, false)).ToUpper();

		// Stars fill in order: no hint, no shuffle, under the time limit; star ends between 0 and
		// 3 and indexes the next star toggle.
		int star = 0;
			
		if(!useHint)
		{
			starsLandscape[star].value = true;
			starsPortrait[star].value = true;
			star++;
			
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.NoHint, 1);
		}
		
		if(!useShuffle)
		{
			starsLandscape[star].value = true;
			starsPortrait[star].value = true;
			star++;
			
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.NoShuffle, 1);
		}
		
		// Backs give no star, but finishing with all three unused counts toward the no-back
		// achievement.
		if(AvailableBacks == 3)
		{
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.NoBack, 1);
		}

		// Time star: finishedTime must be strictly below the limit for the current difficulty.
		switch(GlobalVariables.instance.currentDifficulty.val){ 
		case GlobalVariables.enumDifficulty.Easy:
		{
			if(finishedTime < maxTimeEasy)
			{
				starsLandscape[star].value = true;
				starsPortrait[star].value = true;
				star++;
			}
			break;
		}
		case GlobalVariables.enumDifficulty.Medium:
		{
			if(finishedTime < maxTimeMedium)
			{
				starsLandscape[star].value = true;
				starsPortrait[star].value = true;
				star++;
			}
			break;
		}
		case GlobalVariables.enumDifficulty.Hard:
		{
			if(finishedTime < maxTimeHard)
			{
				starsLandscape[star].value = true;
				starsPortrait[star].value = true;
				star++;
			}
			break;
		}
		}
		
		// PlayStars animates indices 0 to star-1; with no stars it receives -1 and animates
		// nothing.
		StartCoroutine(PlayStars(star - 1));
		
		//Challenge sub-achievement : Finish a table first time in less than 1 min
		if(finishedTime < 60)
			GlobalVariables.instance.finishedinLess1mn[GlobalVariables.instance.TableID] = true;
		
		//Challenge sub-achievement : Finish a table with 3 stars
		if(star == 3)
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.WinWith3Stars, 1);

		// Score and star count are stored as whole seconds and stars for screens that read them
		// after this one.
		GlobalVariables.instance.lastScore = (int)finishedTime;
		GlobalVariables.instance.lastStars = star;

		switch(GlobalVariables.instance.currentDifficulty.val){ 
		case GlobalVariables.enumDifficulty.Easy:
		{
			GlobalVariables.instance.timesTableBeenPlayedEasy[GlobalVariables.instance.TableID]++;
			
			// A record of 0 means none yet; otherwise a lower whole-second time replaces it, so
			// 90.7 s beats a record of 95 with 90.
			if((int)finishedTime < GlobalVariables.instance.recordEasy[GlobalVariables.instance.TableID] || GlobalVariables.instance.recordEasy[GlobalVariables.instance.TableID] == 0)
				GlobalVariables.instance.recordEasy[GlobalVariables.instance.TableID] = (int)finishedTime;
			
			foreach(var t in recordTimeLabels)
				t.text = string.Format(TextManager.translate["res_record"], Common.FormatSeconds(GlobalVariables.instance.recordEasy[GlobalVariables.instance.TableID], false)).ToUpper();
			
			// One collected-stars achievement step per star above the previous best: a best of 1
			// raised to 3 gives two steps.
			if(GlobalVariables.instance.starsEasy[GlobalVariables.instance.TableID] < star)
			{
				for(int i = 0; i < (star - GlobalVariables.instance.starsEasy[GlobalVariables.instance.TableID]); ++i)
					AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.CollectedStars, 1);
				
				GlobalVariables.instance.starsEasy[GlobalVariables.instance.TableID] = star;
			}
			
			GlobalVariables.instance.nbWinEasyGames.val++;
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.WinEasyGame, 1);
			break;
		}
		case GlobalVariables.enumDifficulty.Medium:
		{
			GlobalVariables.instance.timesTableBeenPlayedMedium[GlobalVariables.instance.TableID]++;
			
			if((int)finishedTime < GlobalVariables.instance.recordMedium[GlobalVariables.instance.TableID] || GlobalVariables.instance.recordMedium[GlobalVariables.instance.TableID] == 0)
				GlobalVariables.instance.recordMedium[GlobalVariables.instance.TableID] = (int)finishedTime;			
			
			foreach(var t in recordTimeLabels)
				t.text = string.Format(TextManager.translate["res_record"], Common.FormatSeconds(GlobalVariables.instance.recordMedium[GlobalVariables.instance.TableID], false)).ToUpper();
			
			if(GlobalVariables.instance.starsMedium[GlobalVariables.instance.TableID] < star)
			{
				for(int i = 0; i < (star - GlobalVariables.instance.starsMedium[GlobalVariables.instance.TableID]); ++i)
					AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.CollectedStars, 1);
				
				GlobalVariables.instance.starsMedium[GlobalVariables.instance.TableID] = star;
			}
			GlobalVariables.instance.nbWinMediumGames.val++;
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.WinMediumGame, 1);
			break;
		}
		case GlobalVariables.enumDifficulty.Hard:
		{
			GlobalVariables.instance.timesTableBeenPlayedHard[GlobalVariables.instance.TableID]++;

			if((int)finishedTime < GlobalVariables.instance.recordHard[GlobalVariables.instance.TableID] || GlobalVariables.instance.recordHard[GlobalVariables.instance.TableID] == 0)
				GlobalVariables.instance.recordHard[GlobalVariables.instance.TableID] = (int)finishedTime;
			
			foreach(var t in recordTimeLabels)
				t.text = string.Format(TextManager.translate["res_record"], Common.FormatSeconds(GlobalVariables.instance.recordHard[GlobalVariables.instance.TableID], false)).ToUpper();
			
			if(GlobalVariables.instance.starsHard[GlobalVariables.instance.TableID] < star)
			{
				for(int i = 0; i < (star - GlobalVariables.instance.starsHard[GlobalVariables.instance.TableID]); ++i)
					AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.CollectedStars, 1);
				
				GlobalVariables.instance.starsHard[GlobalVariables.instance.TableID] = star;
			}
			GlobalVariables.instance.nbWinHardGames.val++;
			AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.WinHardGame, 1);
			break;
		}
		}
		
		//Challenge achievement : Play a same map x times
		int totalPlay = GlobalVariables.instance.timesTableBeenPlayedEasy[GlobalVariables.instance.TableID] + 
						GlobalVariables.instance.timesTableBeenPlayedMedium[GlobalVariables.instance.TableID] + 
						GlobalVariables.instance.timesTableBeenPlayedHard[GlobalVariables.instance.TableID];
		AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.FinishSameLayout10Times, totalPlay);
		
		//Challenge achievement : Finish the layout of the day for x days
		if(GlobalVariables.instance.isTableOfTheDay)
		{
			// Day streak by calendar date: a zero counter or a gap of more than one day restarts
			// at 1, exactly one day adds 1, and a second win on the same day changes nothing.
			DateTime lastDay = GlobalVariables.instance.lastPlayingTableDay.val;
			DateTime now = System.DateTime.Now;
			
			if(GlobalVariables.instance.tableOfDayInARow.val == 0 || (now.Date - lastDay.Date).Days > 1)
			{
				GlobalVariables.instance.tableOfDayInARow.val = 1;				
				GlobalVariables.instance.lastPlayingTableDay.val = System.DateTime.Now;
			}
			else if((now.Date - lastDay.Date).Days == 1)
			{
				GlobalVariables.instance.tableOfDayInARow.val++;				
				GlobalVariables.instance.lastPlayingTableDay.val = System.DateTime.Now;
			}
		}
		
		AchievementsManager.Instance.checkAllAchievements();
		CloudManager.Instance.commitSnapshot();
		
		// A table-of-the-day win adds 2 to the score and any other win adds 1, before the score is
		// submitted.
		if(GlobalVariables.instance.isTableOfTheDay)
			GlobalVariables.instance.score.val += 2;
		else
			GlobalVariables.instance.score.val++;
		
		PluginScript.Instance.submitScore("YOUR_LEADERBOARD_ID", GlobalVariables.instance.score.val);
	}
	
	/// <summary>
	/// After 1 s, plays each star tween in both orientations (0.75 s in landscape, 0.5 s in
	/// portrait) with 0.25 s between stars.
	/// </summary>
	IEnumerator PlayStars(int stars)
	{ 
		yield return new WaitForSeconds(1);
		for(int i = 0; i <= stars; ++i)
		{
			tw_starLandscape[i].method = UITweener.Method.Linear;
			tw_starLandscape[i].duration = 0.75f;
			
			tw_starLandscape[i].PlayForward();
			
			tw_starPortrait[i].method = UITweener.Method.Linear;
			tw_starPortrait[i].duration = 0.5f;
			
			tw_starPortrait[i].PlayForward();
			
			yield return new WaitForSeconds(0.25f);
		}
	}
	#endregion
	
	#region Lost gestion
	/// <summary>
	/// Blocks input at once, then after 0.1 s counts the loss, commits to the cloud, and shows the
	/// lost popup, switching from the no-more-matches popup when that one is open.
	/// </summary>
	IEnumerator GameLostThread()
	{ 
		otherUIOpen = true;
		yield return new WaitForSeconds(0.1f);
		
		GlobalVariables.instance.nbLoseGames.val++;
		
		AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.LoseGame, 1);
		CloudManager.Instance.commitSnapshot();
		
		if(NGUIAskNoMoreMatches.activeSelf)
			OpenAnimPopUp(TW_Lost, TW_AskReshuffleNoMoreMatch, NGUIAskNoMoreMatches, NGUILost);
		else
			OpenAnimPopUp(TW_Lost, NGUILost);
	}
	
	//Called when the player lost(no more matchs + no more shuffles)
	public void GameLost()
	{
		string pageTitle = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/" + GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Lost";
		PluginScript.Instance.track(pageTitle);

		//Get out if an animation is running in the demand ui panel
		if(TW_AskReshuffleNoMoreMatch[0].isActiveAndEnabled || TW_AskReshuffleNoMoreMatch[1].isActiveAndEnabled) return;
		 
		// Freezes the clock and marks the round finished and lost before the popup coroutine
		// starts; Update then stops checking for further wins or losses.
		finishedTime = currentTime;
		finished = true;
		win = false;
		StartCoroutine ("GameLostThread");
	}
	#endregion
	
	#region Camera gestion

	/// <summary>
	/// Positions the camera.
	/// </summary>
	/// <param name="switchOrientation">If set to <c>true</c>, the zoom max is set to the opposite value of the one currently set</param>
	public void positionCamera (bool switchOrientation)
	{
		//récupérer coordonnées de la plus à gauche et plus haute
		if(!switchOrientation || minZoomLandscape == -1 || minZoomPortrait == -1)
		{
			// Full fit: start at maxZoom and widen by 0.05 until the board fits, then store the
			// result as the widest size allowed for this orientation. Here "min zoom" is the
			// largest orthographic size and maxZoom the smallest.
			Camera.main.orthographicSize = maxZoom;
			leftCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].x;
			rightCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].x;
			downCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].y;
			upCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].y;
			
			//Si l'écran est en landscape
			if(Screen.height < Screen.width)
			{
				//Tant que le jeu n'est pas contenu dans l'écran zoomer
				while(upCamWorld < ymax * 0.5f || downCamWorld > -ymin * 0.8f)
				{
					// Landscape fits vertically only: top must reach half of ymax and bottom must
					// reach 80% of the board's bottom edge -ymin.
					Camera.main.orthographicSize += 0.05f;
					leftCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].x;
					rightCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].x;
					downCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].y;
					upCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].y;
				}
				//Sinon mettre un max et min à ne pas dépasser lors du zoom
				minZoomLandscape = Camera.main.orthographicSize;
			}
			else //Sinon en portrait
			{
				// Portrait first widens until both horizontal board edges are on screen, then
				// applies the same vertical test as landscape if the board still overflows.
				while(leftCamWorld > xmin * 1 || rightCamWorld < xmax * 1) //Idem mais l'inverse pour le x
				{
					Camera.main.orthographicSize += 0.05f;
					leftCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].x;
					rightCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].x;
					downCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].y;
					upCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].y;
				}
				
				if(upCamWorld < ymax || downCamWorld > -ymin)
				{
					while(upCamWorld < ymax * 0.5f || downCamWorld > -ymin * 0.8f)
					{
						Camera.main.orthographicSize += 0.05f;
						leftCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].x;
						rightCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].x;
						downCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].y;
						upCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].y;
					}
				}
				
				//assigner min
				minZoomPortrait = Camera.main.orthographicSize;
			}
		}
		else
		{
			// Orientation switch with both limits known: the current size is adjusted by a fixed
			// step and swapped to the other orientation's limit when it was sitting at the
			// previous one.
			float value =  Camera.main.orthographicSize;
			
			if(Screen.height < Screen.width)
			{
				// To landscape: size drops by 0.55 and is capped at the landscape limit; if it was
				// at the portrait limit it takes the landscape limit directly.
				Camera.main.orthographicSize = value - 0.55f;
				
				if(Camera.main.orthographicSize >= minZoomLandscape)
					Camera.main.orthographicSize = minZoomLandscape;
				else if(value == minZoomPortrait)
					Camera.main.orthographicSize = minZoomLandscape;
			}
			else
			{
				// To portrait: size grows by 0.45, or takes the portrait limit if it was at the
				// landscape limit.
				Camera.main.orthographicSize = value + 0.45f;
				
				if(value == minZoomLandscape)
					Camera.main.orthographicSize = minZoomPortrait;
			}
		}
		
		// Final clamp to [maxZoom, limit for the current orientation], whichever path ran.
		if(Camera.main.orthographicSize >= (Screen.height < Screen.width? minZoomLandscape : minZoomPortrait))
			Camera.main.orthographicSize = Screen.height < Screen.width? minZoomLandscape : minZoomPortrait;
		
		if(Camera.main.orthographicSize <= maxZoom)
			Camera.main.orthographicSize = maxZoom;
		
		// The camera at index 2 of Camera.allCameras is kept at the same size as the main camera.
		Camera.allCameras[2].orthographicSize = Camera.main.orthographicSize;
	}
	
	/// <summary>
	/// Pinch zoom: size 1.0 with delta 2 and zoomSpeed 0.05 gives 0.9, then clamped between maxZoom
	/// and the current orientation's fit limit.
	/// </summary>
	public void zoomCamera (PinchGesture gesture)
	{
		if(otherUIOpen) return;
		
		float value = Camera.main.orthographicSize - gesture.Delta * zoomSpeed;

		Camera.main.orthographicSize = Mathf.Clamp(value, maxZoom, Screen.width > Screen.height ? minZoomLandscape : minZoomPortrait);
		Camera.allCameras[2].orthographicSize = Camera.main.orthographicSize;
	}
	
	/// <summary>
	/// A tap outside any tile clears the selection; the touch effect is skipped for the tap that
	/// toggled gray mode, and switching is cleared afterwards.
	/// </summary>
	public void OnTap(TapGesture tap)
	{
		if(otherUIOpen) return;
		
		if(!tap.Selection.GetComponent<TileScript>() && selected != null)
		{
			selected.unselectMe();
			selected = null;
		}
		
		if(GlobalVariables.instance.UseEffects.val && !switching)
			FXManager.instance.TouchEffect(tap.Position);
		
		switching = false;
	}
	
	/// <summary>
	/// Pans only when zoomed in beyond the fit limit; each edge moves only while the board extends
	/// past that screen edge, and the step is cut so the screen edge stops at the board bound. At
	/// the fit limit the camera snaps back to the origin.
	/// </summary>
	public void moveCamera (DragGesture gesture)
	{
		if(otherUIOpen) return;
		
		if(Camera.main.orthographicSize < (Screen.width > Screen.height ? minZoomLandscape : minZoomPortrait))
		{
			leftCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].x;
			rightCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].x;
			downCamWorld = NGUITools.GetWorldCorners(Camera.main)[0].y;
			upCamWorld = NGUITools.GetWorldCorners(Camera.main)[2].y;
			
			// Dragging right moves the camera left; with the left edge at 0.5, xmin 0.2 and a step
			// of 0.4, the full step would overshoot, so it moves 0.3.
			if(xmin < leftCamWorld)
			{
				if(gesture.DeltaMove.x > 0)
				{
					if(leftCamWorld - gesture.DeltaMove.x * dragSpeed > xmin)
						Camera.main.transform.Translate(Vector3.left * (gesture.DeltaMove.x * dragSpeed));
					else
						Camera.main.transform.Translate(Vector3.left * (leftCamWorld - xmin));
				}
			}
			
			if(xmax > rightCamWorld)
			{
				if(gesture.DeltaMove.x < 0)
				{
					if(rightCamWorld - gesture.DeltaMove.x * dragSpeed < xmax)
						Camera.main.transform.Translate(Vector3.left * (gesture.DeltaMove.x * dragSpeed));
					else
						Camera.main.transform.Translate(Vector3.left * (rightCamWorld - xmax));
				}
			}
		
			// The vertical edges work the same way, with -ymin as the board's bottom bound.
			if(upCamWorld < ymax)
			{
				if(gesture.DeltaMove.y < 0)
				{
					if(upCamWorld - gesture.DeltaMove.y * dragSpeed < ymax)
						Camera.main.transform.Translate(Vector3.down * (gesture.DeltaMove.y * dragSpeed));
					else
						Camera.main.transform.Translate(Vector3.down * (upCamWorld - ymax));
				}
			}

			if(downCamWorld > -ymin)
			{
				if(gesture.DeltaMove.y > 0)
				{
					if(downCamWorld - gesture.DeltaMove.y * dragSpeed > -ymin)
						Camera.main.transform.Translate(Vector3.down * (gesture.DeltaMove.y * dragSpeed));
					else
						Camera.main.transform.Translate(Vector3.down * (downCamWorld +ymin));
				}
			}
		}
		else
		{
			Camera.main.transform.position = Vector3.zero;
		}
		
		
		
		// The camera at index 2 follows the main camera in x and y but keeps its own z.
		Camera.allCameras[2].transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.allCameras[2].transform.position.z);
	}
	
	/// <summary>
	/// Returns false as soon as one tile's collider bounds lie outside the main camera's frustum;
	/// true when every tile passes.
	/// </summary>
	bool allTilesVisible()
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

		foreach(var p in pieces)
		{
			if(!GeometryUtility.TestPlanesAABB(planes, p.GetComponent<Collider>().bounds))
				return false;
		}
		
		return true;
	}
	#endregion
	
	#region Settings gestion
	/// <summary>
	/// Switches from the pause popup to the settings popup, refreshes the settings background, and
	/// keeps input blocked.
	/// </summary>
	public void OpenSettingsUI()
	{
		OpenAnimPopUp(TW_Settings, TW_Pause, NGUIPause, NGUISettings);
		GetComponent<SettingsScript>().UpdateBackground();
		otherUIOpen = true;
	}
	/// <summary>
	/// Closes settings through the tween and clears paused.
	/// </summary>
	public void CloseSettings()
	{
		CloseAnimPopUp(TW_Settings, NGUISettings);
		
		paused = false;
	}
	#endregion

	#region Open/Close PopUp animation
	/// <summary>
	/// Each array holds two tweens: index 0 is used when the screen is wider than tall, index 1
	/// otherwise.
	/// </summary>
	[Header("Tweens")]
	public PopupAnim[] TW_AskBack;
	public PopupAnim[] TW_AskHint;
	public PopupAnim[] TW_AskReshuffle;
	public PopupAnim[] TW_AskReshuffleNoMoreMatch;
	public PopupAnim[] TW_Won;
	public PopupAnim[] TW_Lost;
	public PopupAnim[] TW_Pause;
	public PopupAnim[] TW_Settings;

	/// <summary>
	/// Opens one popup: blocks input, restarts the orientation's tween from its start over 1 s, and
	/// activates the panel.
	/// </summary>
	private void OpenAnimPopUp(PopupAnim[] to, GameObject fromui)
	{
		otherUIOpen = true;
		
		// Orientation index: 0 when width exceeds height, 1 otherwise, matching the tween arrays.
		int idx = Screen.width > Screen.height ? 0 : 1;
		
		to[idx].SetCurrentValueToStart();
		to[idx].tweenFactor = 0;
		to[idx].duration = 1;
		to[idx].PlayForward();
		
		fromui.SetActive(true);
	}
	
	/// <summary>
	/// Switches popups: plays `from` in reverse, and its finish callback hides fromui, shows toUI
	/// and plays `to` forward, leaving otherUIOpen true.
	/// </summary>
	private void OpenAnimPopUp(PopupAnim[] to, PopupAnim[] from, GameObject fromui, GameObject toUI)
	{
		otherUIOpen = true;
		
		int idx = Screen.width > Screen.height ? 0 : 1;
		
		// When the outgoing tween is still playing nothing is animated, but otherUIOpen has
		// already been set above.
		if(from[idx].isActiveAndEnabled) return;
		
		// The callback's four parameters follow DisableAfterTween's signature: panel to hide,
		// tween to play next, panel to show, and value for otherUIOpen.
		EventDelegate ed = new EventDelegate(this, "DisableAfterTween");
		ed.parameters[0] = new EventDelegate.Parameter(fromui);
		ed.parameters[1] = new EventDelegate.Parameter(to);
		ed.parameters[2] = new EventDelegate.Parameter(toUI);
		ed.parameters[3] = new EventDelegate.Parameter(true);
		from[idx].AddOnFinished(ed);
		from[idx].SetCurrentValueToEnd();
		from[idx].tweenFactor = 1;
		from[idx].duration = 1;
		from[idx].PlayReverse();
	}
	
	/// <summary>
	/// Closes a popup by playing its tween in reverse over 1 s, with only the panel parameter set
	/// for the finish callback; refused while that tween is already playing.
	/// </summary>
	private void CloseAnimPopUp(PopupAnim[] go, GameObject ui)
	{
		int idx = Screen.width > Screen.height ? 0 : 1;
		
		if(go[idx].isActiveAndEnabled) return;
		
		EventDelegate ed = new EventDelegate(this, "DisableAfterTween");
		ed.parameters[0] = new EventDelegate.Parameter(ui);
		go[idx].AddOnFinished(ed);
		go[idx].SetCurrentValueToEnd();
		go[idx].tweenFactor = 1;
		go[idx].duration = 1;
		go[idx].PlayReverse();
	}
	
	/// <summary>
	/// Finish callback for reversed popup tweens: removes a delegate for this same method from the
	/// tween that belongs to the panel, hides the panel, optionally starts the next popup, and sets
	/// otherUIOpen from trans.
	/// </summary>
	public void DisableAfterTween(GameObject go, PopupAnim[] to, GameObject toUI, bool trans = false)
	{
		EventDelegate ed = new EventDelegate(this, "DisableAfterTween");
		int idx = Screen.width > Screen.height ? 0 : 1;
		
		if(go == NGUIAskBack)
			TW_AskBack[idx].RemoveOnFinished(ed);
		if(go == NGUIAskHint)
			TW_AskHint[idx].RemoveOnFinished(ed);
		if(go == NGUIAskShuffle)
			TW_AskReshuffle[idx].RemoveOnFinished(ed);
		if(go == NGUIAskNoMoreMatches)
			TW_AskReshuffleNoMoreMatch[idx].RemoveOnFinished(ed);
		if(go == NGUIPause)
			TW_Pause[idx].RemoveOnFinished(ed);
		if(go == NGUISettings)
			TW_Settings[idx].RemoveOnFinished(ed);
		
		// The panel is hidden only once its reverse tween has finished, so the closing animation
		// stays visible.
		go.SetActive(false);

		if(to != null)
		{
			toUI.SetActive(true);
			
			to[idx].SetCurrentValueToStart();
			to[idx].tweenFactor = 0;
			to[idx].duration = 1;
			to[idx].PlayForward();
		}
		
		// Setting otherUIOpen here also re-enables or disables colliders through the property.
		otherUIOpen = trans;
	}
	#endregion
	
	/// <summary>
	/// A List with a random take: rand removes and returns a random element, so it is not
	/// last-in-first-out. On an empty list Random.Range(0, 0) gives 0 and the indexer throws.
	/// </summary>
	class Stack<T> : List<T>
	{
		public T rand()
		{
			int rand;
			
			if(Count == 1)
				rand = 0;
			else
				rand = UnityEngine.Random.Range(0,Count);
			
			T ret = this[rand];
			RemoveAt(rand);
			return ret;
		}
	}
	
	/// <summary>
	/// Two tile types dealt together to one pair of tiles; the one-argument constructor makes both
	/// the same type.
	/// </summary>
	class Pair
	{
		public int a;
		public int b;
		
		public Pair (int v)
		{
			a = v;
			b = v;
		}
		
		public Pair (int a, int b)
		{
			this.a = a;
			this.b = b;
		}
	}
}
