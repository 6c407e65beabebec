/*
 * Declares six sorting modes, numbered zero to five in order.
 */
using GlobalEnums;
using UnityEngine;


namespace GlobalEnums
{
	public enum enumSorting{
		Alphabetical,
	    MostPlayed,
		Randoms,
		BestTime,
		Stars,
		LastPlayed
	}

}
