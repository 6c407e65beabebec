/*
 * Fills one row of the table list with a table's name, best time, stars and marks, and on click
 * records that table in GlobalVariables, stamps its last-played date for the current difficulty
 * and loads the Loading scene. OnClick does nothing until Set has run or while MainHome plays its
 * animation.
 */
using UnityEngine;
using System;

/// <summary>
/// A row of the table list (MainHome.tableSelectionPrefab). A click starts a game of its table
/// through the Loading scene.
/// </summary>
public class TableSelection : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel timeLabel;
	public UISprite[] stars;
	public GameObject tableOfTheDayMark;
	public GameObject newMark;

	private TableData table;
	private int position;

	public void Set (TableData data, int pos) {
		table = data;
		position = pos;
		// The file name without ".mhx" is the table's id, used here and as
		// GlobalVariables.TableID.
		string id = data.name.Replace(".mhx", string.Empty);
		gameObject.name = id;
		nameLabel.text = id.ToUpper();
		timeLabel.text = (data.bestTime > 0) ? Common.FormatSeconds(data.bestTime, false) : "--:--";
		for(int i = 0; i < stars.Length; i++) {
			// The first rate stars light up: with rate 2 and three sprites, stars 0 and 1 are on.
			stars[i].spriteName = (i < data.rate) ? "icn_star_on" : "icn_star_off";
		}
		tableOfTheDayMark.SetActive(data.tableOfTheDay);
		newMark.SetActive(data.isNew);
	}

	void OnClick () {
		if(table == null || GameObject.Find("Home").GetComponent<MainHome>().playingAnim)
			return;
		SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuStart);
		GlobalVariables.instance.TableName = table.name;
		GlobalVariables.instance.TableID = table.name.Replace(".mhx", string.Empty);
		GlobalVariables.instance.TablePosition = position;
		GlobalVariables.instance.isTableOfTheDay = table.tableOfTheDay;
		switch(GlobalVariables.instance.currentDifficulty.val) {
		case GlobalVariables.enumDifficulty.Easy:
			GlobalVariables.instance.lastPlayedEasy[GlobalVariables.instance.TableID] = DateTime.Now;
			break;
		case GlobalVariables.enumDifficulty.Medium:
			GlobalVariables.instance.lastPlayedMedium[GlobalVariables.instance.TableID] = DateTime.Now;
			break;
		case GlobalVariables.enumDifficulty.Hard:
			GlobalVariables.instance.lastPlayedHard[GlobalVariables.instance.TableID] = DateTime.Now;
			break;
		}
		GlobalVariables.instance.currentLoadingScene = GlobalEnums.enumScene.Game.ToString();
		// SoundManager persists across scenes, so this fade carries on after LoadLevel.
		SoundManager.Instance.changeMusic(GlobalEnums.enumMusic.GameAmbiant, 0.4f);
		Application.LoadLevel(GlobalEnums.enumScene.Loading.ToString());
	}
}
