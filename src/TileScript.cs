/*
 * Represents one tile on a layered board: its layout coordinate, its face, its season-colored
 * background and its selection state. The face comes from TileID and the tile atlas, and both are
 * routed through changeTileset. Whether a tile can be taken is decided from coord.d, five lock
 * lists of neighbouring piece indices. These are checked against the piece arrays of MainScript or
 * TestTables, depending on the loaded scene.
 */
using UnityEngine;

public class TileScript : MonoBehaviour
{
	public Layout.Coord coord;
	public bool selected;
	public int index;
	public bool e = true;
	public UISprite sprite;
	public UISprite background;
	public GameObject shadow;
	public bool moving;
	private int _TileID = -1;
	UIAtlas _atlas; 
	// Use this for initialization
	void Start ()
	{
		// Only tiles on layer zero keep their shadow.
		if(coord.z!=0)
		{
			shadow.SetActive(false);		
		}
		SetBackground ();
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
	
	public void CopyItem(TileScript ts)
	{
		coord = ts.coord;
		index = ts.index;
		e = ts.e;
		TileID = ts.TileID;
		selected = false;
		moving = false;
	}
	
	//picks a random background sprite matching the current season
	public void SetBackground()
	{

		// Random.Range with ints excludes its maximum, so Spring picks 15 to 18, Summer 5 to 8,
		// Autumn 0 to 3 and Winter 10 to 13.
		int spriteIndex = 0;
		switch (GlobalVariables.instance.season.val)
		{
		case GlobalVariables.Season.Spring :
			spriteIndex = Random.Range(15,19);
			break;
		case GlobalVariables.Season.Summer :
			spriteIndex = Random.Range(5,9);
			break;
		case GlobalVariables.Season.Autumn :
			spriteIndex = Random.Range(0,4);
			break;
		case GlobalVariables.Season.Winter :
			spriteIndex = Random.Range(10,14);
			break;
		}
		background.spriteName = background.atlas.spriteList[spriteIndex].name;
		}

	public void unselectMe() {
		// A background in exactly this color is left as it is, and its selected flag is kept.
		if(!background.color.Equals(new Color(0.78431374f,1,1)))
		{
			background.color = Color.white;
			selected = false;
		}
	}
	
	public void selectMe() {
		switch (GlobalVariables.instance.season.val)
		{
		case GlobalVariables.Season.Spring :
			background.color = new Color(0.96470588235294f,0.69803921568627f,0.8f);
			break;
		case GlobalVariables.Season.Summer :
			background.color = new Color(0.72941176470588f,1,0.67450980392157f );
			break;
		case GlobalVariables.Season.Autumn :
			background.color = new Color(1,0.69803921568627f ,0.10980392156863f );
			break;
		case GlobalVariables.Season.Winter :
			background.color = new Color(0.56470588235294f,0.89803921568627f,0.8f );
			break;
		}
		selected=true;
	}
	public bool isFree() {
		
		// Lock 4 is checked on its own; locks 0 and 2, and locks 1 and 3, block the tile only when
		// both locks of a pair hold a piece.
		if(isNoDep (4)) {
			return false;
		}
		
		if(isNoDep (0)&&isNoDep (2)) {
			return false;
		}
		
		
		if(isNoDep (1)&&isNoDep (3)) {
			return false;
		}
		
		return true;
	}
	
	public bool isOnTop() {
		return !isNoDep (4);
	}

	
	bool isNoDep(int py) {
		// Returns true as soon as one listed piece is active and, in the Game scene, not moving;
		// an empty lock returns false.
		Layout.Lock lk = coord.d[py];
		for(int i = 0; i<lk.count; i++) {
			if(Application.loadedLevelName == "Game")
			{
				if(   MainScript.pieces[lk.file[i]].activeSelf &&
				   !(MainScript.pieces[lk.file[i]].GetComponent<TileScript> ()).moving ) {
					return true;
				}
			}
			else
			{
				if(Camera.main.gameObject.GetComponent<TestTables>().pieces[lk.file[i]].activeSelf)
				return true;
			}
		}
		return false;
	}
	
	public bool isFreeSmartShuffle() {
		
		if(isNoDepSmartShuffle (4)) {
			return false;
		}
		
		if(isNoDepSmartShuffle (0)&&isNoDepSmartShuffle (2)) {
			return false;
		}
		
		
		if(isNoDepSmartShuffle (1)&&isNoDepSmartShuffle (3)) {
			return false;
		}
		
		return true;
	}
	
	bool isNoDepSmartShuffle(int py) {
		// Uses each listed piece's e flag instead of its active state; the Test scene reads
		// TestTables, and any other scene reads MainScript.
		Layout.Lock lk = coord.d[py];
		for(int i = 0; i<lk.count; i++) {
			if(Application.loadedLevelName == "Test")
			{
				if(Camera.main.gameObject.GetComponent<TestTables>().pieces[lk.file[i]].GetComponent<TileScript> ().e)
				return true;
			}
			else 
			if(MainScript.pieces[lk.file[i]].GetComponent<TileScript>().e)
			{
				return true;
			}
		}
		return false;
	}

	public UIAtlas tileAtlas {
		get { return _atlas;}
		set {_atlas=value; sprite.atlas = _atlas; changeTileset(_TileID);}
	}

	public void changeTileset(int tileID)
	{
			// IDs are clamped to 0..41, so the atlas needs at least 42 sprites; the atlas setter
			// passes -1 before any ID is set, which shows sprite 0.
			if(tileID<0) tileID = 0;
			if(tileID>41) tileID = 41;
			sprite.spriteName = _atlas.spriteList[tileID].name;
	}

	public int TileID {
		get { return _TileID;}
		// Assigning the same ID, or -1, leaves the sprite unchanged.
		set {if (value!=_TileID) { _TileID = value; if(_TileID!=-1) changeTileset (_TileID);   }}
	}

	public bool equal(TileScript b)
	{
		if(TileID == b.TileID)
			return true;
		// IDs 30 to 33 all match each other, as do 34 to 37; so 31 matches 33, but 33 does not
		// match 34.
		if(TileID -30 >=0 && TileID -30 < 4 && b.TileID -30 >=0 && b.TileID -30 < 4)
		   	  return true;
		if(TileID -34 >=0 && TileID -34 < 4 && b.TileID -34 >=0 && b.TileID -34 < 4)
		   	  return true;
		return false;
	}

}
