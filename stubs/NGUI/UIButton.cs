// Stand-in for NGUI's UIButton: a click runs its onClick delegates (UIButton.current set meanwhile).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// The button whose onClick delegates are running.
	static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick ()
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
