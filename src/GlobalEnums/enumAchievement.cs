/*
 * Declares seventeen achievement identifiers numbered from zero in listed order, so reordering
 * members changes their integer values.
 */
using Ionic.Zlib;
using UnityEngine;

namespace GlobalEnums
{
    public enum enumAchievement{
		FacebookButton,
		ShareGame,
		MoreGames,
		FinishTutorial,
		WinEasyGame,
		WinMediumGame,
		WinHardGame,
		LoseGame,
		WinWith3Stars,
		CollectedStars,
		FinishDifferentLevel,
		FinishLayoutOfTheDay,
		FinishInLessOneMinute,
		NoHint,
		NoShuffle,
		NoBack,
		FinishSameLayout10Times
	}

}
