/*
 * Declares fifteen sound identifiers numbered from zero; inserting or reordering members shifts
 * later values.
 */
using Ionic.Zlib;
using UnityEngine;
using System.Security.Cryptography;

namespace GlobalEnums
{
	public enum enumSound
	{
		Back,
		Circle,
		Select,
		Match,
		Diseapper,
		Hint,
		Shuffle,
		Wrong,
		OpenUI,
		CloseUI,
		GoodJob,
		MenuBack,
		MenuClic,
		MenuOnglet,
		MenuStart
	}
}
