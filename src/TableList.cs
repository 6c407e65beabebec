/*
 * Builds one TableData for each sprite in tableAtlas, marking the table of the current day and any
 * listed in NewTablesName. ChangeSort reorders that list in place by the chosen mode. Count, the
 * indexer and FindIndex read the list, so Init must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TableList : MonoBehaviour {
	private List<TableData> t_list;
	public UIAtlas tableAtlas;
	public string[] NewTablesName;

	public void Init () {
		t_list = new List<TableData>();
		for (int i = 0; i < tableAtlas.spriteList.Count; i++) {
			TableData t = new TableData();
			t.ID = i;
			t.name = tableAtlas.spriteList[i].name;
			// The name without ".mhx" is compared with the current day's entry in weekTables.
			if(t.name.Replace(".mhx", string.Empty).Equals(GlobalVariables.instance.weekTables[GlobalVariables.instance.currentDay.val])) {
				t.tableOfTheDay = true;
			}
			for(int j=0; j<NewTablesName.Length; j++) {
				if(NewTablesName[j].Equals(t.name.Replace(".mhx", string.Empty))) {
					t.isNew = true;
				}
			}
			t_list.Add(t);
		}
	}
	public int Count () {
		return t_list.Count;
	}
	public int FindIndex (TableData d) {
		// Returns a 1-based position; a table not in the list gives 0.
		return t_list.IndexOf (d) + 1;
	}
	
	public TableData this[int index] {
		get {
			return t_list [index];
		}
	}
	
	public void ChangeSort (GlobalEnums.enumSorting s) {
		switch (s) {
		case GlobalEnums.enumSorting.Alphabetical:
			// In every mode except Randoms, the table of the day comes first, because negating
			// bool.CompareTo ranks true before false.
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.tableOfTheDay || y.tableOfTheDay) {//on s'occupe du jour en premier
					return -x.tableOfTheDay.CompareTo(y.tableOfTheDay);
				} else {
					return x.name.CompareTo(y.name);
				}
			});
			break;
		case GlobalEnums.enumSorting.Randoms:
			foreach (TableData t in t_list){
				// Each assignment draws a new random key for every table, so repeated calls give a
				// new order.
				t.randomID = 0;
			}
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.randomID == y.randomID) {
					return x.name.CompareTo(y.name);
				} else {
					return x.randomID.CompareTo(y.randomID);
				}
			});
			break;
		case GlobalEnums.enumSorting.LastPlayed:
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.tableOfTheDay || y.tableOfTheDay) {//on s'occupe du jour en premier
					return -x.tableOfTheDay.CompareTo(y.tableOfTheDay);
				}
				// The most recent date comes first, and equal dates fall back to name order.
				if(x.lastPlayed == y.lastPlayed) {
					return x.name.CompareTo(y.name);
				} else {
					return -x.lastPlayed.CompareTo(y.lastPlayed);
				}
			});
			break;
		case GlobalEnums.enumSorting.MostPlayed:
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.tableOfTheDay || y.tableOfTheDay) {//on s'occupe du jour en premier
					return -x.tableOfTheDay.CompareTo(y.tableOfTheDay);
				}
				if(x.timePlayed == y.timePlayed) {
					// Ties on play count fall back to best time ascending, then fewer stars first,
					// then name. Example: two tables each played 3 times with times 12.5 and 9.0
					// put the 9.0 one first.
					if(x.bestTime == y.bestTime) {
						if(x.rate == y.rate) {
							return x.name.CompareTo(y.name);
						} else {
							return x.rate.CompareTo(y.rate);
						}	
					} else {
						return x.bestTime.CompareTo(y.bestTime);
					}
				} else {
					return - x.timePlayed.CompareTo(y.timePlayed);
				}
			});
			break;
		case GlobalEnums.enumSorting.BestTime:
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.tableOfTheDay || y.tableOfTheDay) {//on s'occupe du jour en premier
					return -x.tableOfTheDay.CompareTo(y.tableOfTheDay);
				}
				if(x.bestTime == y.bestTime) {
					if(x.rate == y.rate) {
						return x.name.CompareTo(y.name);
					} else {
						// When best times are equal, the table with more stars comes first.
						return -x.rate.CompareTo(y.rate);
					}
				} else {
					// A best time of 0 is placed after any non-zero time, so comparing 0 with 15.2
					// puts 15.2 first.
					if(x.bestTime == 0) {
						return 1;
					} else if (y.bestTime == 0) {
						return -1;
					} else {
						return x.bestTime.CompareTo(y.bestTime);
					}
				}
			});
			break;
		case GlobalEnums.enumSorting.Stars:
			t_list.Sort(delegate(TableData x, TableData y) {
				if(x.tableOfTheDay || y.tableOfTheDay) {//on s'occupe du jour en premier
					return -x.tableOfTheDay.CompareTo(y.tableOfTheDay);
				}
				if(x.rate == y.rate) {
					return x.name.CompareTo(y.name);
				} else {
					return -x.rate.CompareTo(y.rate);
				}
			});
			break;
		default:
			break;
		}
	}
}
