/*
 * Declares two music identifiers: HomeBGM is zero, GameAmbiant is one.
 */
using UnityEngine;

namespace GlobalEnums
{
	public enum enumMusic{
		HomeBGM,
		GameAmbiant
	}

}
