/*
 * Keeps one persistent object holding game-wide state: last results, table selection, tile
 * atlases, backgrounds and many saved player preferences. Other scripts reach it through the
 * static instance property, which finds the scene object on first use and keeps it across scene
 * loads. Awake keeps a single copy and picks the current background from the saved season.
 * Per-table statistics are stored in string-keyed preference maps, with one map per difficulty for
 * play counts, records, stars and last-played dates.
 */
using UnityEngine;

public class GlobalVariables : MonoBehaviour
{
	/// <summary>
	/// HideInInspector covers only lastScore; lastStars and the flags below still show in the
	/// inspector.
	/// </summary>
	[HideInInspector]
	public int lastScore = 0;
	public int lastStars = 0;
	public bool askSet = false;
	public bool gotoselect = false;
	
	
	#region Inspector Fields
	[Header("In game settings")]
	// to set the large scale when selecting a tile
	public Vector3 buttonTweenScale;
	public Color buttonTweenColor;
	
	[System.Serializable]
	public class PlayerPreferenceEnumDifficulty : PlayerPreferenceEnum<enumDifficulty> { }
	public enum enumDifficulty  {
		Easy,
		Medium,
		Hard
	}
	
	// Table
	public string TableName;
	public string TableID;
	public int TablePosition;
	public int nb_table;
	#endregion
	
	public bool isTableOfTheDay;
	
	public string currentLoadingScene;
	//Atlases of differents tiles tilesets
	public UIAtlas[] tilesAtlas;
	/// <summary>
	/// Indexed by season in Awake, with Spring, Summer, Autumn and Winter at 0 to 3.
	/// </summary>
	public GameObject[] Backgrounds;
	public GameObject currentBackground;
	public GameObject currentTiles;
	public int currentAtlas;
	public UIAtlas tables_atlas;
	
	/************ SINGLETON ***********/
	
	private static GlobalVariables _instance;  
	/// <summary>
	/// Looks up the scene's GlobalVariables on first access and marks it to survive scene loads;
	/// later calls return the cached copy unless that object has been destroyed.
	/// </summary>
	public static GlobalVariables instance{ 
		get { 
			if(_instance == null) { 
				_instance= FindObjectOfType(typeof(GlobalVariables)) as GlobalVariables;   
				DontDestroyOnLoad(_instance); //scene change purpose
			}
			return _instance; 
		} 
	} 
	
	
	
	void Awake () { 
		// A second copy, such as one arriving with a newly loaded scene, removes both its
		// component and its GameObject, so the first instance keeps all its state.
		if(_instance != null && _instance != this) { 
			Destroy(this); 
			Destroy(gameObject); 
		} else { 
			_instance=this;
			DontDestroyOnLoad(this);
			// The season order maps to Backgrounds indices 0 to 3, so Backgrounds needs at least
			// four entries; Summer, for example, selects Backgrounds[1].
			switch(season.val)
			{
			case Season.Spring:
				currentBackground = Backgrounds[0];
				break;
			case Season.Summer:
				currentBackground = Backgrounds[1];
				break;
			case Season.Autumn:
				currentBackground = Backgrounds[2];
				break;
			case Season.Winter:
				currentBackground = Backgrounds[3];
				break;
			}
		}
		
		
	} 
	
	#region Ask 4 rate
	[Header("Ask 4 Rate")]
				public GameObject askPrefab;
				public PlayerPreference lastShowAskWin;
				public PlayerPreference lastShowAskLaunch;
				public PlayerPreferenceBool showAskForRate;
	#endregion
	#region Player Preferences
	[Header("Player prefs")]
	public PlayerPreferenceBool RemoveAdd;
	public PlayerPreferenceBool UseEffects;
	public  PlayerPreferenceBool firstLaunch;
	
	public PlayerPreferenceBool autoConnect;
	
	public PlayerPreferenceBool firstTuto;
	//sounds and musics
	public PlayerPreferenceBool PlaySound;
	public PlayerPreferenceBool PlayMusic;
				//table completion
				public PlayerPreferenceStringMapOfBool finishedTables;
				public  PlayerPreferenceStringMapOfBool finishedinLess1mn;
	//time played
				public PlayerPreferenceStringMapOfInt timesTableBeenPlayedEasy;
				public  PlayerPreferenceStringMapOfInt timesTableBeenPlayedMedium;
				public  PlayerPreferenceStringMapOfInt timesTableBeenPlayedHard;
	//records of time to solve
				public PlayerPreferenceStringMapOfInt recordEasy;
				public PlayerPreferenceStringMapOfInt recordMedium;
				public PlayerPreferenceStringMapOfInt recordHard;
				//number of stars
				public PlayerPreferenceStringMapOfInt starsEasy;
				public  PlayerPreferenceStringMapOfInt starsMedium;
				public  PlayerPreferenceStringMapOfInt starsHard;
				//last played 
				public PlayerPreferenceStringMapOfDateTime lastPlayedEasy;
				public  PlayerPreferenceStringMapOfDateTime lastPlayedMedium;
				public PlayerPreferenceStringMapOfDateTime lastPlayedHard;
	//table of the day
				public PlayerPreferenceArrayString weekTables;
				public PlayerPreference currentDay;
				public PlayerPreferenceDateTime lastSettingTableDay;
				public PlayerPreferenceDateTime lastPlayingTableDay;
				public  PlayerPreference tableOfDayInARow;
	//number of wins/loses
				public  PlayerPreference nbWinEasyGames;
				public  PlayerPreference nbWinMediumGames;
				public  PlayerPreference nbWinHardGames;
				public  PlayerPreference score;
				public PlayerPreference nbLoseGames;
				public PlayerPreference tileAtlasIndex;
	//difficulty saving
	public PlayerPreferenceEnumDifficulty currentDifficulty;

	//seasons
	[System.Serializable]
	public class PlayerPreferenceEnumSeason : PlayerPreferenceEnum<GlobalVariables.Season> { }
	/// <summary>
	/// The Backgrounds indexing in Awake relies on this enum order.
	/// </summary>
	public enum Season {Spring,Summer,Autumn,Winter};
	public PlayerPreferenceEnumSeason season;
	//sort
	[System.Serializable]
	public class PlayerPreferenceEnumSort : PlayerPreferenceEnum<GlobalEnums.enumSorting> { }
	public PlayerPreferenceEnumSort sortingPref;

	#endregion
	
	public float AddMargin = 90.0f;
}
