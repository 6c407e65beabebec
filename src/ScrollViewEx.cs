using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The table list of the table selection screen: one row (MainHome.tableSelectionPrefab) per
/// table of the TableList on "ListTable", in the current sort and for the current difficulty.
/// </summary>
public class ScrollViewEx : MonoBehaviour {
	public UIGrid grid;

	private List<TableSelection> rows = new List<TableSelection>();

	public void SetUp () {
		TableList list = GameObject.Find("ListTable").GetComponent<TableList>();
		GameObject prefab = GameObject.Find("Home").GetComponent<MainHome>().tableSelectionPrefab;
		while(rows.Count < list.Count()) {
			GameObject row = NGUITools.AddChild(grid.gameObject, prefab);
			rows.Add(row.GetComponent<TableSelection>());
		}
		grid.Reposition();
		SetDifficulty();
	}

	// called by TableTween once the list has faded out
	public void SetDifficulty () {
		TableList list = GameObject.Find("ListTable").GetComponent<TableList>();
		list.ChangeSort(GlobalVariables.instance.sortingPref.val);
		for(int i = 0; i < rows.Count && i < list.Count(); i++) {
			rows[i].Set(list[i], list.FindIndex(list[i]));
		}
	}
}
