/*
 * Holds one table's statistics for each difficulty, copied from GlobalVariables when name is
 * assigned. rate, timePlayed, bestTime and lastPlayed return the value for the current difficulty.
 */
using UnityEngine;
using System;

public class TableData {
	public string name {
		get {
			return _name;
		}
		// Setting name fills four arrays, with index 0 for easy, 1 for medium and 2 for hard. The
		// name with ".mhx" removed is the lookup key.
		set {
			_name = value;
			string tmp = value.Replace(".mhx", string.Empty);
			_rate = new int[3];
			_rate[0] = GlobalVariables.instance.starsEasy[tmp];
			_rate[1] = GlobalVariables.instance.starsMedium[tmp];
			_rate[2] = GlobalVariables.instance.starsHard[tmp];
			
			_timePlayed = new int[3];
			_timePlayed[0] = GlobalVariables.instance.timesTableBeenPlayedEasy[tmp];
			_timePlayed[1] = GlobalVariables.instance.timesTableBeenPlayedMedium[tmp];
			_timePlayed[2] = GlobalVariables.instance.timesTableBeenPlayedHard[tmp];
			
			_bestTime = new float[3];
			_bestTime[0] = GlobalVariables.instance.recordEasy[tmp];
			_bestTime[1] = GlobalVariables.instance.recordMedium[tmp];
			_bestTime[2] = GlobalVariables.instance.recordHard[tmp];
			
			_lastPlayed = new DateTime[3];
			_lastPlayed[0] = GlobalVariables.instance.lastPlayedEasy[tmp];
			_lastPlayed[1] = GlobalVariables.instance.lastPlayedMedium[tmp];
			_lastPlayed[2] = GlobalVariables.instance.lastPlayedHard[tmp];
			
		}
	}
	public int ID {
		get {
			return _ID;
		}
		set {
			_ID = value;
		}
	}
	public bool tableOfTheDay {
		get {
			return _tableOfTheDay;
		}
		set {
			_tableOfTheDay = value;
		}
	}
	public bool isNew {
		get {
			return _new;
		}
		set {
			_new = value;
		}
	}
	public float randomID {
		get {
			// The table of the day reports -1, which is below any UnityEngine.Random.value, so it
			// comes first in an ascending sort. The setter stores a new random value instead of
			// the assigned one.
			return tableOfTheDay ? -1 : _randomID;
		}
		set {
			_randomID = UnityEngine.Random.value;
		}
	}
	public int rate {
		get {
			// These getters index the arrays by currentDifficulty.val. The arrays are null until
			// name has been set.
			return _rate[(int)GlobalVariables.instance.currentDifficulty.val];
		}
	}
	public int timePlayed {
		get {
			return _timePlayed[(int)GlobalVariables.instance.currentDifficulty.val];
		}
	}
	public float bestTime {
		get {
			return _bestTime[(int)GlobalVariables.instance.currentDifficulty.val];
		}
	}
	public DateTime lastPlayed {
		get {
			return _lastPlayed[(int)GlobalVariables.instance.currentDifficulty.val];
		}
	}

	private string _name;
	private int _ID;
	private bool _tableOfTheDay;
	private bool _new;
	private float _randomID;
	private int[] _rate;
	private int[] _timePlayed;
	private float[] _bestTime;
	private DateTime[] _lastPlayed;
}
