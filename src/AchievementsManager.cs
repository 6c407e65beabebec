/*
 * Turns game events into achievement updates sent through two platform plugins, keeping one
 * persistent instance reachable through Instance. Callers pass an event type and a value to
 * checkAchievement, which fans each event out to one or more achievement ids. sendAchievement then
 * either adds the value to a counter, looked up through the id table built in Start, or unlocks
 * the id outright once the value reaches its target. checkAllAchievements recounts finished tables
 * from GlobalVariables and uses PlayerPrefs to send only the growth since its previous run. Start
 * must have filled the table before any incremental send, because the lookup indexes it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour 
{
	/// <summary>
	/// Maps each achievement id string to the constant name passed to the increment call. Only
	/// incremental sends read it, and indexing an id that Start did not add throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, string> dic = new Dictionary<string, string>();
	private static AchievementsManager instance = null;
	public static AchievementsManager Instance 
	{
		get{ return instance; }
	}	

	// Use this for initialization
	void Awake () 
	{
		// A second copy removes itself and its object and returns before claiming the slot, so the
		// first instance stays the one Instance returns.
		if(instance != null && instance != this)
		{
			Destroy(this);
			Destroy(gameObject);
		    return;
		}
		instance = this;	    
		// Marks the surviving instance to outlive scene loads.
		DontDestroyOnLoad(this);
	}

	public void Start()
	{
		// Rebuilt on every Start. Add throws on a repeated key, so each id may appear only once in
		// this list.
		dic = new Dictionary<string, string>();
		dic.Add("com.renrivan.game.Mahjong3.Social", "ACHIEVEMENT_ID_SOCIAL");
		dic.Add("com.renrivan.game.Mahjong3.Share", "ACHIEVEMENT_ID_SHARE");
		dic.Add("com.renrivan.game.Mahjong3.MoreGames", "ACHIEVEMENT_ID_MOREGAMES");
		dic.Add("com.renrivan.game.Mahjong3.MahjongBeginner", "ACHIEVEMENT_ID_MAHJONGBEGINNER");
		dic.Add("com.renrivan.game.Mahjong3.Easywinner", "ACHIEVEMENT_ID_EASYWINNER");
		dic.Add("com.renrivan.game.Mahjong3.Mediumwinner", "ACHIEVEMENT_ID_MEDIUMWINNER");
		dic.Add("com.renrivan.game.Mahjong3.Hardwinner", "ACHIEVEMENT_ID_HARDWINNER");
		dic.Add("com.renrivan.game.Mahjong3.Easyrookie", "ACHIEVEMENT_ID_EASYROOKIE");
		dic.Add("com.renrivan.game.Mahjong3.Easyexpert", "ACHIEVEMENT_ID_EASYEXPERT");
		dic.Add("com.renrivan.game.Mahjong3.Easymaster", "ACHIEVEMENT_ID_EASYMASTER");
		dic.Add("com.renrivan.game.Mahjong3.Easyprofessional", "ACHIEVEMENT_ID_EASYPROFESSIONAL");
		dic.Add("com.renrivan.game.Mahjong3.Mediumrookie", "ACHIEVEMENT_ID_MEDIUMROOKIE");
		dic.Add("com.renrivan.game.Mahjong3.Mediumexpert", "ACHIEVEMENT_ID_MEDIUMEXPERT");
		dic.Add("com.renrivan.game.Mahjong3.Mediummaster", "ACHIEVEMENT_ID_MEDIUMMASTER");
		dic.Add("com.renrivan.game.Mahjong3.Mediumprofessional", "ACHIEVEMENT_ID_MEDIUMPROFESSIONAL");
		dic.Add("com.renrivan.game.Mahjong3.Hardrookie", "ACHIEVEMENT_ID_HARDROOKIE");
		dic.Add("com.renrivan.game.Mahjong3.Hardexpert", "ACHIEVEMENT_ID_HARDEXPERT");
		dic.Add("com.renrivan.game.Mahjong3.Hardmaster", "ACHIEVEMENT_ID_HARDMASTER");
		dic.Add("com.renrivan.game.Mahjong3.Hardprofessional", "ACHIEVEMENT_ID_HARDPROFESSIONAL");
		dic.Add("com.renrivan.game.Mahjong3.Rookielooser", "ACHIEVEMENT_ID_ROOKIELOOSER");
		dic.Add("com.renrivan.game.Mahjong3.Professionallooser", "ACHIEVEMENT_ID_PROFESSIONALLOOSER");
		dic.Add("com.renrivan.game.Mahjong3.3stars", "ACHIEVEMENT_ID_3STARS");
		dic.Add("com.renrivan.game.Mahjong3.Starscollector", "ACHIEVEMENT_ID_STARSCOLLECTOR");
		dic.Add("com.renrivan.game.Mahjong3.Starshunter", "ACHIEVEMENT_ID_STARSHUNTER");
		dic.Add("com.renrivan.game.Mahjong3.Finishthemall", "ACHIEVEMENT_ID_FINISHTHEMALL");
		dic.Add("com.renrivan.game.Mahjong3.Fresh", "ACHIEVEMENT_ID_FRESH");
		dic.Add("com.renrivan.game.Mahjong3.Superfresh", "ACHIEVEMENT_ID_SUPERFRESH");
		dic.Add("com.renrivan.game.Mahjong3.Megafresh", "ACHIEVEMENT_ID_MEGAFRESH");
		dic.Add("com.renrivan.game.Mahjong3.Nohint", "ACHIEVEMENT_ID_NOHINT");
		dic.Add("com.renrivan.game.Mahjong3.Noshuffle", "ACHIEVEMENT_ID_NOSHUFFLE");
		dic.Add("com.renrivan.game.Mahjong3.Noback", "ACHIEVEMENT_ID_NOBACK");
		dic.Add("com.renrivan.game.Mahjong3.Letmeinsist", "ACHIEVEMENT_ID_LETMEINSIST");
		dic.Add("com.renrivan.game.Mahjong3.Fast", "ACHIEVEMENT_ID_FAST");
		dic.Add("com.renrivan.game.Mahjong3.Superfast", "ACHIEVEMENT_ID_SUPERFAST");
		dic.Add("com.renrivan.game.Mahjong3.Megafast", "ACHIEVEMENT_ID_MEGAFAST");
		dic.Add("com.renrivan.game.Mahjong3.Ultrafast", "ACHIEVEMENT_ID_ULTRAFAST");
	}

	public void checkAchievement(GlobalEnums.enumAchievement type, int val)
	{
		// Zero means nothing to report, as when addedSinceLastCheck finds no growth. Only zero is
		// filtered, so a negative value reaches the sends unchanged.
		if(val == 0)
			return;
		
		// Event types with no case here send nothing.
		switch(type)
		{
			case GlobalEnums.enumAchievement.FacebookButton:
				sendAchievement("com.renrivan.game.Mahjong3.Social", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.ShareGame:
				sendAchievement("com.renrivan.game.Mahjong3.Share", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.MoreGames:
				sendAchievement("com.renrivan.game.Mahjong3.MoreGames", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.FinishTutorial:
				sendAchievement("com.renrivan.game.Mahjong3.MahjongBeginner", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.WinEasyGame:
				// The first id unlocks once val reaches 1. For the tiers below, val is added to
				// each counter as it is.
				sendAchievement("com.renrivan.game.Mahjong3.Easywinner", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Easyrookie", val, 5, true);
				sendAchievement("com.renrivan.game.Mahjong3.Easyexpert", val, 20, true);
				sendAchievement("com.renrivan.game.Mahjong3.Easymaster", val, 50, true);
				sendAchievement("com.renrivan.game.Mahjong3.Easyprofessional", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.WinMediumGame:
				sendAchievement("com.renrivan.game.Mahjong3.Mediumwinner", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Mediumrookie", val, 5, true);
				sendAchievement("com.renrivan.game.Mahjong3.Mediumexpert", val, 20, true);
				sendAchievement("com.renrivan.game.Mahjong3.Mediummaster", val, 50, true);
				sendAchievement("com.renrivan.game.Mahjong3.Mediumprofessional", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.WinHardGame:
				sendAchievement("com.renrivan.game.Mahjong3.Hardwinner", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Hardrookie", val, 5, true);
				sendAchievement("com.renrivan.game.Mahjong3.Hardexpert", val, 20, true);
				sendAchievement("com.renrivan.game.Mahjong3.Hardmaster", val, 50, true);
				sendAchievement("com.renrivan.game.Mahjong3.Hardprofessional", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.LoseGame:
				sendAchievement("com.renrivan.game.Mahjong3.Rookielooser", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Professionallooser", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.WinWith3Stars:
				sendAchievement("com.renrivan.game.Mahjong3.3stars", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.CollectedStars:
				sendAchievement("com.renrivan.game.Mahjong3.Starscollector", val, 30, true);
				sendAchievement("com.renrivan.game.Mahjong3.Starshunter", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.FinishDifferentLevel:
				sendAchievement("com.renrivan.game.Mahjong3.Finishthemall", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.FinishLayoutOfTheDay:
				// These three compare val directly with 1, 5 and 10 instead of adding to a
				// counter. With val 5, Fresh and Superfresh unlock, and Megafresh gets 50 percent
				// and does not.
				sendAchievement("com.renrivan.game.Mahjong3.Fresh", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Superfresh", val, 5, false);
				sendAchievement("com.renrivan.game.Mahjong3.Megafresh", val, 10, false);
			break;
			case GlobalEnums.enumAchievement.NoHint:
				sendAchievement("com.renrivan.game.Mahjong3.Nohint", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.NoShuffle:
				sendAchievement("com.renrivan.game.Mahjong3.Noshuffle", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.NoBack:
				sendAchievement("com.renrivan.game.Mahjong3.Noback", val, 1, false);
			break;
			case GlobalEnums.enumAchievement.FinishInLessOneMinute:
				Debug.Log("FinishInLess 1m, " + val);
				sendAchievement("com.renrivan.game.Mahjong3.Fast", val, 1, false);
				sendAchievement("com.renrivan.game.Mahjong3.Superfast", val, 10, true);
				sendAchievement("com.renrivan.game.Mahjong3.Megafast", val, 50, true);
				sendAchievement("com.renrivan.game.Mahjong3.Ultrafast", val, 100, true);
			break;
			case GlobalEnums.enumAchievement.FinishSameLayout10Times:
				// Unlocks only when the caller's val is at least 10.
				sendAchievement("com.renrivan.game.Mahjong3.Letmeinsist", val, 10, false);
			break;
		}
	}

	/// <summary>
	/// With incremental set, val is added to the counter found through the id table, and valMax
	/// plays no part. Otherwise the raw id is submitted only when val is at least valMax: val 3
	/// against valMax 5 gives 60 and sends nothing.
	/// </summary>
	private void sendAchievement(string id, int val, int valMax, bool incremental = false)
	{
		if(incremental)
			AndroidPlugin.GameServices.Achievements.increment(dic[id], val);
		else
		{
			if(getPercent(val, valMax) == 100)
				PluginScript.Instance.submitAchievement(id);
		}
	}

	public void checkAllAchievements()
	{
		int nbTablesFinished = 0;
		int nbTablesFinishedInLess1mn = 0;
		// Table keys are the atlas sprite names with the .mhx suffix removed. The finished
		// dictionaries are indexed directly, so every sprite needs an entry there.
		foreach(UISpriteData sprite in GlobalVariables.instance.tables_atlas.spriteList)
		{
			if(GlobalVariables.instance.finishedTables[sprite.name.Replace(".mhx", string.Empty)])
				nbTablesFinished++;

			if(GlobalVariables.instance.finishedinLess1mn[sprite.name.Replace(".mhx", string.Empty)])
				nbTablesFinishedInLess1mn++;
		}
		// Both counts go through addedSinceLastCheck, so only newly finished tables are added to
		// the incremental counters.
		checkAchievement(GlobalEnums.enumAchievement.FinishDifferentLevel, addedSinceLastCheck("achievementTablesFinished", nbTablesFinished));
		checkAchievement(GlobalEnums.enumAchievement.FinishInLessOneMinute, addedSinceLastCheck("achievementTablesFinishedInLess1mn", nbTablesFinishedInLess1mn));
		// The streak is passed whole because its achievements compare against thresholds rather
		// than add.
		checkAchievement(GlobalEnums.enumAchievement.FinishLayoutOfTheDay, GlobalVariables.instance.tableOfDayInARow.val);
	}

	// These totals only grow: what was counted at the last check has already been sent.
	private int addedSinceLastCheck(string key, int total)
	{
		// Example: a stored 3 and a total of 5 return 2 and store 5. The next call with 5 returns
		// 0, which checkAchievement ignores. A missing key counts as 0, so the first call sends
		// the whole total.
		int added = total - PlayerPrefs.GetInt(key, 0);
		PlayerPrefs.SetInt(key, total);
		return added;
	}

	public int getPercent(int val, int max)
	{
		// Uses float division, then truncates to int and clamps to 0..100. Val 2 of max 3 gives
		// 66, and val 12 of max 10 gives 120, which is clamped to 100.
		return Mathf.Clamp((int)(((float)val/(float)max)*100), 0, 100);
	}
}
