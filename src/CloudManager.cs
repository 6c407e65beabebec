/*
 * Keeps player progress in step with a cloud copy by merging both ways. Cloud data arrives as a
 * text record through snapshotLoaded or onCloudChange. ParseData raises each local value that the
 * cloud holds higher and reports whether the local side holds something higher. commitSnapshot
 * writes the whole local state back in the same format. On the onCloudChange path, the upload
 * waits for onCloudFinish, which reads the cloudToSend flag set in between.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CloudManager : MonoBehaviour 
{
	private static CloudManager _instance = null;

	/// <summary>
	/// Set from ParseData's result and cleared once onCloudFinish has uploaded.
	/// </summary>
	private bool cloudToSend = false;

	/// <summary>
	/// Last record built by commitSnapshot; onCloudFinish reads it right after rebuilding it.
	/// </summary>
	private string dataStr;

	public static CloudManager Instance 
	{
		get{ return _instance; }
	}

	void Awake()
	{
		// A later copy removes itself and its object, leaving the first one as Instance.
		if(_instance != null && _instance != this)
		{
			Destroy(this);
			Destroy(gameObject);
		    return;
		}
		_instance = this;	    
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
	    PluginScript.Instance.initCloud();
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void snapshotLoaded(byte[] data) 
	{
		// There is no cloud record yet, so the local state is uploaded as it is.
		if(data == null)
		{
			commitSnapshot();
			return;
		}

		// Encoding.Unicode is UTF-16 little-endian, the same encoding commitSnapshot uses to write
		// the bytes.
		string dataStr = Encoding.Unicode.GetString(data);

		cloudToSend = ParseData(dataStr);
		
		if(cloudToSend)
			commitSnapshot();
	}

	/// <summary>
	/// The record splits on '|'. Section 0 holds tables separated by ';', each with 12 comma
	/// fields: name, finished, finished under a minute, plays easy/medium/hard, records
	/// easy/medium/hard and stars easy/medium/hard. Sections 1 to 7 hold the last table-of-day
	/// date, its streak, wins easy/medium/hard, losses and score. Nothing here catches errors, so a
	/// short record, a malformed number or bool, or a table name missing from the dictionaries
	/// throws.
	/// </summary>
	private bool ParseData(string dataStr)
	{
		string[] arrDataSplitted;
	    char[] splitter = {'|'};
		arrDataSplitted = dataStr.Split(splitter);
		bool dataChanged = false;

		//TABLES DATA
		char[] splitter1 = {';'};
		char[] splitter2 = {','};
		string[] arrValuesEachTable;
		arrValuesEachTable = arrDataSplitted[0].Split(splitter1);
		for(int i = 0; i < arrValuesEachTable.Length; i++)
		{
			string[] arrValues = arrValuesEachTable[i].Split(splitter2);
			string tableName = arrValues[0];
			// Merge rule for every field: the larger value, or true, wins locally. When the local
			// side already holds more, dataChanged flags that the cloud copy is behind. Example:
			// local recordEasy 50 against cloud 40 keeps 50 and flags; against cloud 60 it becomes
			// 60 without a flag.
			if(!GlobalVariables.instance.finishedTables[tableName] && bool.Parse(arrValues[1]))
				GlobalVariables.instance.finishedTables[tableName] = true;
			else if(GlobalVariables.instance.finishedTables[tableName] && !bool.Parse(arrValues[1]))
				dataChanged = true;

			if(!GlobalVariables.instance.finishedinLess1mn[tableName] && bool.Parse(arrValues[2]))
				GlobalVariables.instance.finishedinLess1mn[tableName] = true;
			else if(GlobalVariables.instance.finishedinLess1mn[tableName] && !bool.Parse(arrValues[2]))
				dataChanged = true;

			if(GlobalVariables.instance.timesTableBeenPlayedEasy[tableName] < int.Parse(arrValues[3]))
				GlobalVariables.instance.timesTableBeenPlayedEasy[tableName] = int.Parse(arrValues[3]);
			else if(GlobalVariables.instance.timesTableBeenPlayedEasy[tableName] > int.Parse(arrValues[3]))
				dataChanged = true;

			if(GlobalVariables.instance.timesTableBeenPlayedMedium[tableName] < int.Parse(arrValues[4]))
				GlobalVariables.instance.timesTableBeenPlayedMedium[tableName] = int.Parse(arrValues[4]);
			else if(GlobalVariables.instance.timesTableBeenPlayedMedium[tableName] > int.Parse(arrValues[4]))
				dataChanged = true;

			if(GlobalVariables.instance.timesTableBeenPlayedHard[tableName] < int.Parse(arrValues[5]))
				GlobalVariables.instance.timesTableBeenPlayedHard[tableName] = int.Parse(arrValues[5]);
			else if(GlobalVariables.instance.timesTableBeenPlayedHard[tableName] > int.Parse(arrValues[5]))
				dataChanged = true;

			if(GlobalVariables.instance.recordEasy[tableName] < int.Parse(arrValues[6]))
				GlobalVariables.instance.recordEasy[tableName] = int.Parse(arrValues[6]);
			else if(GlobalVariables.instance.recordEasy[tableName] > int.Parse(arrValues[6]))
				dataChanged = true;

			if(GlobalVariables.instance.recordMedium[tableName] < int.Parse(arrValues[7]))
				GlobalVariables.instance.recordMedium[tableName] = int.Parse(arrValues[7]);
			else if(GlobalVariables.instance.recordMedium[tableName] > int.Parse(arrValues[7]))
				dataChanged = true;

			if(GlobalVariables.instance.recordHard[tableName] < int.Parse(arrValues[8]))
				GlobalVariables.instance.recordHard[tableName] = int.Parse(arrValues[8]);
			else if(GlobalVariables.instance.recordHard[tableName] > int.Parse(arrValues[8]))
				dataChanged = true;

			if(GlobalVariables.instance.starsEasy[tableName] < int.Parse(arrValues[9]))
				GlobalVariables.instance.starsEasy[tableName] = int.Parse(arrValues[9]);
			else if(GlobalVariables.instance.starsEasy[tableName] > int.Parse(arrValues[9]))
				dataChanged = true;

			if(GlobalVariables.instance.starsMedium[tableName] < int.Parse(arrValues[10]))
				GlobalVariables.instance.starsMedium[tableName] = int.Parse(arrValues[10]);
			else if(GlobalVariables.instance.starsMedium[tableName] > int.Parse(arrValues[10]))
				dataChanged = true;

			if(GlobalVariables.instance.starsHard[tableName] < int.Parse(arrValues[11]))
				GlobalVariables.instance.starsHard[tableName] = int.Parse(arrValues[11]);
			else if(GlobalVariables.instance.starsHard[tableName] > int.Parse(arrValues[11]))
				dataChanged = true;
		}
		//Others data
		if(GlobalVariables.instance.lastPlayingTableDay.val < DateTime.Parse(arrDataSplitted[1]))
			GlobalVariables.instance.lastPlayingTableDay.val = DateTime.Parse(arrDataSplitted[1]);
		else if(GlobalVariables.instance.lastPlayingTableDay.val > DateTime.Parse(arrDataSplitted[1]))
			dataChanged = true;

		if(GlobalVariables.instance.tableOfDayInARow.val < int.Parse(arrDataSplitted[2]))
			GlobalVariables.instance.tableOfDayInARow.val = int.Parse(arrDataSplitted[2]);
		else if(GlobalVariables.instance.tableOfDayInARow.val > int.Parse(arrDataSplitted[2]))
			dataChanged = true;

		if(GlobalVariables.instance.nbWinEasyGames.val < int.Parse(arrDataSplitted[3]))
			GlobalVariables.instance.nbWinEasyGames.val = int.Parse(arrDataSplitted[3]);
		else if(GlobalVariables.instance.nbWinEasyGames.val > int.Parse(arrDataSplitted[3]))
			dataChanged = true;

		if(GlobalVariables.instance.nbWinMediumGames.val < int.Parse(arrDataSplitted[4]))
			GlobalVariables.instance.nbWinMediumGames.val = int.Parse(arrDataSplitted[4]);
		else if(GlobalVariables.instance.nbWinMediumGames.val > int.Parse(arrDataSplitted[4]))
			dataChanged = true;

		if(GlobalVariables.instance.nbWinHardGames.val < int.Parse(arrDataSplitted[5]))
			GlobalVariables.instance.nbWinHardGames.val = int.Parse(arrDataSplitted[5]);
		else if(GlobalVariables.instance.nbWinHardGames.val > int.Parse(arrDataSplitted[5]))
			dataChanged = true;
		
		if(GlobalVariables.instance.nbLoseGames.val < int.Parse(arrDataSplitted[6]))
			GlobalVariables.instance.nbLoseGames.val = int.Parse(arrDataSplitted[6]);
		else if(GlobalVariables.instance.nbLoseGames.val > int.Parse(arrDataSplitted[6]))
			dataChanged = true;
		
		// A score raised from the cloud is also submitted to the leaderboard.
		if(GlobalVariables.instance.score.val < int.Parse(arrDataSplitted[7]))
		{
			GlobalVariables.instance.score.val = int.Parse(arrDataSplitted[7]);
			PluginScript.Instance.submitScore("com.renrivan.game.Majhong3.Leaderboard", GlobalVariables.instance.score.val);
		}
		else if(GlobalVariables.instance.score.val > int.Parse(arrDataSplitted[7]))
			dataChanged = true;

		// True means the local state holds something the cloud lacks and should be uploaded.
		return dataChanged;
	}

	public void commitSnapshot()
	{
		// Same upload without a promo texture.
		commitSnapshot(null);
	}
			
	public void commitSnapshot(Texture2D texturePromo) 
	{
		// Rebuilt from scratch on each call and kept in the field for onCloudFinish.
		dataStr = string.Empty;

		//TABLES DATA
		int nbTablesFinished = 0;
		List<UISpriteData> sprites = GlobalVariables.instance.tables_atlas.spriteList;
		// Tables are written in atlas sprite order, with ';' between them but not after the last,
		// matching how ParseData splits them.
		for(int i = 0; i < sprites.Count; i++)
		{
			string tableName = sprites[i].name.Replace(".mhx", string.Empty);
			if(GlobalVariables.instance.finishedTables[tableName])
				nbTablesFinished++;

			dataStr += tableName;
			// Booleans print as True or False, which bool.Parse reads back.
			dataStr += "," + GlobalVariables.instance.finishedTables[tableName];
			dataStr += "," + GlobalVariables.instance.finishedinLess1mn[tableName];
			dataStr += "," + GlobalVariables.instance.timesTableBeenPlayedEasy[tableName];
			dataStr += "," + GlobalVariables.instance.timesTableBeenPlayedMedium[tableName];
			dataStr += "," + GlobalVariables.instance.timesTableBeenPlayedHard[tableName];
			dataStr += "," + GlobalVariables.instance.recordEasy[tableName];
			dataStr += "," + GlobalVariables.instance.recordMedium[tableName];
			dataStr += "," + GlobalVariables.instance.recordHard[tableName];
			dataStr += "," + GlobalVariables.instance.starsEasy[tableName];
			dataStr += "," + GlobalVariables.instance.starsMedium[tableName];
			dataStr += "," + GlobalVariables.instance.starsHard[tableName];
			if(i < sprites.Count - 1)
				dataStr += ";";
		}
		//Others data
		dataStr += "|";
		// The date is written in the current culture's default format, and ParseData reads it with
		// DateTime.Parse under the current culture, so both sides rely on the same culture.
		dataStr += GlobalVariables.instance.lastPlayingTableDay.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.tableOfDayInARow.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.nbWinEasyGames.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.nbWinMediumGames.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.nbWinHardGames.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.nbLoseGames.val;
		dataStr += "|";
		dataStr += GlobalVariables.instance.score.val;

		byte[] data = Encoding.Unicode.GetBytes(dataStr);
		// The whole record replaces slot 0 of the app state.
		AndroidPlugin.GameServices.AppState.update(0, data);
		string desc = TextManager.translate["app_name"] + ": " + TextManager.translate["res_nb_finished"] + " " + nbTablesFinished;

		if(texturePromo != null)
		{
			// Any exception from encoding the texture is logged, not passed to the caller.
			try
			{
				texturePromo.EncodeToJPG();
			}
			catch(System.Exception e)
			{ 
				Debug.LogException(e);
			}
		}
	}

	void onCloudChange(string keyvalue)
	{
		// An empty or null value means no cloud record, so the local state is uploaded at once.
		// Otherwise the merge result waits for onCloudFinish.
		if(keyvalue == string.Empty || keyvalue == null)
			commitSnapshot();
	    else
	        cloudToSend = ParseData(keyvalue);
	}
	
	void onCloudFinish()
	{
		if(cloudToSend)
		{
			// commitSnapshot runs first because it refreshes the dataStr field, which the iOS save
			// then stores under TablesData.
			commitSnapshot();
			PluginScript.Instance.saveStringForCloudIOS("TablesData", this.dataStr);
			cloudToSend = false;
		}
	}
}
