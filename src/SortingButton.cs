/*
 * Lays out a row of sort buttons chained through LeftNeighbour and RightNeighbour, and animates
 * which one is selected. SetBig on the new button first calls UnsetBig on the old one. UnsetBig
 * plays the old button's TweenWidth in reverse and registers Desactivate and ResetPivot to run
 * when that tween ends. SetBig then flags every button on each side as a follower and widens its
 * own rect_sprite. Each frame, Update moves a flagged follower's x so it keeps a gap of dif beside
 * the edge of RelativeTo or of its neighbour. Buttons write each other's RelativeTo and follow
 * flags directly.
 */
using UnityEngine;

public class SortingButton : MonoBehaviour {
	/// <summary>
	/// Buttons form a chain through these two links. At each end of the row the outer link is
	/// empty, which ends the recursive Set and Reset walks and the layout in Update.
	/// </summary>
	public GameObject LeftNeighbour, RightNeighbour;
	/// <summary>
	/// sqr_sprite is the compact look and rect_sprite the wide one; rect_sprite carries the
	/// TweenWidth and UISprite that the layout code reads.
	/// </summary>
	public GameObject sqr_sprite, rect_sprite;
	public GameObject sortName;

	/// <summary>
	/// The edge to align against, written by the neighbouring button in SetBig, UnsetBig and
	/// Desactivate, and by Update itself on the right side. dif is the gap kept from that edge.
	/// </summary>
	public GameObject RelativeTo;
	public float dif;

	/// <summary>
	/// When set, Update does no layout, and SetBig and UnsetBig leave the pivot and position of
	/// rect_sprite unchanged.
	/// </summary>
	public bool neverNeedToMove;

	/// <summary>
	/// Set by a neighbour's SetLeftNeighbour or SetRightNeighbour to say which side of the widened
	/// button this one sits on, and cleared by the Reset walks.
	/// </summary>
	public bool settingOnLeft, settingOnRight;

	public Vector3 originalPos;
	/// <summary>
	/// The local position that ResetPivot puts rect_sprite back to once a width tween has finished.
	/// </summary>
	public Vector3 largeOriginalPos;

	/// <summary>
	/// Only a button whose GameObject name contains "alpha" starts with its wide sprite shown. The
	/// label text is upper-cased once here.
	/// </summary>
	void Start () {
		rect_sprite.SetActive (true);
		sortName.GetComponent<UILabel> ().text = sortName.GetComponent<UILabel> ().text.ToUpper ();
		if (!gameObject.name.Contains ("alpha"))
			rect_sprite.SetActive (false);
	}

	void Update () {
		if (neverNeedToMove)
			return;

		// A left-side follower places its x dif to the left of the target's left edge. With a
		// Right pivot the target's x is its right edge, so its full width is subtracted; with a
		// Center pivot only half is. Example: target x 100, width 80, dif 10 and a Right pivot
		// give 100 - 80 - 10 = 10.
		if (settingOnLeft && RightNeighbour) {
			Vector3 tmp = transform.localPosition;

			if (RelativeTo != null) {
				if (RelativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Right)) {
					tmp.x = RelativeTo.transform.localPosition.x - RelativeTo.GetComponent<UISprite> ().localSize.x - dif;
				} else if (RelativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Center)) {
					tmp.x = RelativeTo.transform.localPosition.x - RelativeTo.GetComponent<UISprite> ().localSize.x / 2 - dif;
				}
			} else {
				// Without a RelativeTo, the right neighbour's wide sprite is used when it is
				// active; otherwise the neighbour itself is used as a centred widget.
				if (RightNeighbour.GetComponent<SortingButton> ().rect_sprite.activeSelf) {
					GameObject relativeTo = RightNeighbour.GetComponent<SortingButton> ().rect_sprite;
					if (relativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Right)) {
						tmp.x = relativeTo.transform.localPosition.x - relativeTo.GetComponent<UISprite> ().localSize.x - dif;
					} else if (relativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Center)) {
						tmp.x = relativeTo.transform.localPosition.x - relativeTo.GetComponent<UISprite> ().localSize.x / 2 - dif;
					}
				} else {
					tmp.x = RightNeighbour.transform.localPosition.x - RightNeighbour.GetComponent<UISprite> ().localSize.x / 2 - dif;
				}
				
			}
			// Only x is changed. When the pivot is neither Right nor Center, x keeps its current
			// value.
			transform.localPosition = tmp;
		}
		if (settingOnRight && LeftNeighbour) {
			Vector3 tmp = transform.localPosition;

			// A right-side follower caches the left neighbour's active wide sprite in RelativeTo.
			// Example with a Left pivot: target x 20, width 80, dif 10 gives 20 + 80 + 10 = 110.
			if (RelativeTo == null) {
				if (LeftNeighbour.GetComponent<SortingButton> ().rect_sprite.activeSelf)
					RelativeTo = LeftNeighbour.GetComponent<SortingButton> ().rect_sprite;
			}
			if (RelativeTo != null) {
				if (RelativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Left)) {
					tmp.x = RelativeTo.transform.localPosition.x + RelativeTo.GetComponent<UISprite> ().localSize.x + dif;
				} else if (RelativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Center)) {
					tmp.x = RelativeTo.transform.localPosition.x + RelativeTo.GetComponent<UISprite> ().localSize.x / 2 + dif;
				}
			} else {
				if (LeftNeighbour.GetComponent<SortingButton> ().rect_sprite.activeSelf) {
					GameObject relativeTo = LeftNeighbour.GetComponent<SortingButton> ().rect_sprite;
					if (relativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Right)) {
						tmp.x = relativeTo.transform.localPosition.x - relativeTo.GetComponent<UISprite> ().localSize.x - dif;
					} else if (relativeTo.GetComponent<UISprite> ().pivot.Equals (UIWidget.Pivot.Center)) {
						tmp.x = relativeTo.transform.localPosition.x - relativeTo.GetComponent<UISprite> ().localSize.x / 2 - dif;
					}
				} else { 
					tmp.x = LeftNeighbour.transform.localPosition.x + LeftNeighbour.GetComponent<UISprite> ().localSize.x / 2 + dif;
				}
			}
			transform.localPosition = tmp;
		}
	}

	/// <summary>
	/// Called on the button that becomes selected. With no previous selection it only plays the
	/// width tween from a factor of 1. Otherwise it collapses previousSort, makes its neighbours
	/// follow its rect_sprite and changes the pivot according to which side of previousSort it lies
	/// on.
	/// </summary>
	public void SetBig (SortingButton previousSort) {
		if (previousSort == null) {
			rect_sprite.GetComponent<TweenWidth>().tweenFactor = 1f;
			rect_sprite.GetComponent<TweenWidth>().PlayForward();
		} else {
			// The previous button collapses first, which clears the neighbours' RelativeTo and
			// follow flags. The lines below then point those neighbours at this button's sprite.
			previousSort.UnsetBig (this.gameObject);

			sqr_sprite.SetActive (false);
			rect_sprite.SetActive (true);

			if(LeftNeighbour) {
				LeftNeighbour.GetComponent<SortingButton>().RelativeTo = rect_sprite;
				SetLeftNeighbour (LeftNeighbour.GetComponent<SortingButton> ());
			}
			if(RightNeighbour) {
				RightNeighbour.GetComponent<SortingButton>().RelativeTo = rect_sprite;
				SetRightNeighbour (RightNeighbour.GetComponent<SortingButton> ());
			}
			// The pivot is captured as the callback argument here, before the pivot changes below,
			// so ResetPivot restores it when the widening tween ends.
			EventDelegate e = new EventDelegate(this, "ResetPivot");
			e.parameters[0] = new EventDelegate.Parameter(rect_sprite.GetComponent<UISprite>().pivot);
			rect_sprite.GetComponent<TweenWidth>().AddOnFinished(e);
			// The sprite shifts to offset the pivot change. Example for a button 40 wide with dif
			// 8 whose name lacks "random": the shift is 40 + 2 = 42 to the right.
			if (this.transform.localPosition.x > previousSort.gameObject.transform.localPosition.x && rect_sprite.GetComponent<UISprite> ().rawPivot != UIWidget.Pivot.Right && neverNeedToMove == false) {
				rect_sprite.GetComponent<UISprite> ().pivot = UIWidget.Pivot.Right;
				if (!this.gameObject.name.Contains ("random")) {
					Vector3 tmp = rect_sprite.transform.localPosition;
					tmp.x += this.GetComponent<UISprite> ().localSize.x + dif / 4;
					rect_sprite.transform.localPosition = tmp;
				} else {
					Vector3 tmp = rect_sprite.transform.localPosition;
					tmp.x += this.GetComponent<UISprite> ().localSize.x / 2;
					rect_sprite.transform.localPosition = tmp;
				}

			}
			// The mirror case, for a button left of previousSort, shifts by twice the width plus
			// dif/4, for example 40 * 2 + 2 = 82 to the left.
			if (this.transform.localPosition.x < previousSort.gameObject.transform.localPosition.x && rect_sprite.GetComponent<UISprite> ().rawPivot != UIWidget.Pivot.Left && neverNeedToMove == false) {
				rect_sprite.GetComponent<UISprite> ().rawPivot = UIWidget.Pivot.Left;
				if (!this.gameObject.name.Contains ("random")) {
					Vector3 tmp = rect_sprite.transform.localPosition;
					tmp.x -= this.GetComponent<UISprite> ().localSize.x * 2 + dif / 4;
					rect_sprite.transform.localPosition = tmp;
				} else {
					Vector3 tmp = rect_sprite.transform.localPosition;
					tmp.x -= this.GetComponent<UISprite> ().localSize.x;
					rect_sprite.transform.localPosition = tmp;
				}
			}

			rect_sprite.GetComponent<TweenWidth>().PlayForward();
		}
	}

	/// <summary>
	/// Runs when a TweenWidth finishes. The delegate built here names the same target and method as
	/// the registered one and is used to unregister it. The pivot and position then return to their
	/// saved values.
	/// </summary>
	public void ResetPivot(UIWidget.Pivot p) {
		EventDelegate e = new EventDelegate(this, "ResetPivot");
		rect_sprite.GetComponent<TweenWidth>().RemoveOnFinished(e);
		rect_sprite.GetComponent<UISprite> ().rawPivot = p;
		rect_sprite.transform.localPosition = largeOriginalPos;
	}

	/// <summary>
	/// Called on the previously selected button. It registers Desactivate and ResetPivot for when
	/// the reverse tween ends, sets the pivot by which side of newSort it lies on and plays the
	/// width tween backwards.
	/// </summary>
	public void UnsetBig (GameObject newSort) {
		EventDelegate e = new EventDelegate (this, "Desactivate");
		rect_sprite.GetComponent<TweenWidth> ().AddOnFinished (e);

		EventDelegate e2 = new EventDelegate(this, "ResetPivot");
		e2.parameters[0] = new EventDelegate.Parameter(rect_sprite.GetComponent<UISprite>().pivot);
		rect_sprite.GetComponent<TweenWidth>().AddOnFinished(e2);
		
		if (this.transform.localPosition.x > newSort.gameObject.transform.localPosition.x && neverNeedToMove == false) {
			rect_sprite.GetComponent<UISprite> ().pivot = UIWidget.Pivot.Right;
		}

		if (this.transform.localPosition.x < newSort.gameObject.transform.localPosition.x && rect_sprite.GetComponent<UISprite> ().rawPivot != UIWidget.Pivot.Left && neverNeedToMove == false) {
			rect_sprite.GetComponent<UISprite> ().rawPivot = UIWidget.Pivot.Left;
			if (!this.gameObject.name.Contains ("random")) {
				Vector3 tmp = rect_sprite.transform.localPosition;
				tmp.x -= this.GetComponent<UISprite> ().localSize.x * 2 + dif / 4;
				rect_sprite.transform.localPosition = tmp;
			} else {
				Vector3 tmp = rect_sprite.transform.localPosition;
				tmp.x -= this.GetComponent<UISprite> ().localSize.x;
				rect_sprite.transform.localPosition = tmp;
			}

		}

		rect_sprite.GetComponent<TweenWidth> ().PlayReverse ();

		// The square sprite is activated with its UISprite components disabled; Desactivate turns
		// them back on once the shrink finishes.
		sqr_sprite.SetActive (true);

		UISprite[] allUI1 = sqr_sprite.GetComponents<UISprite>();
		foreach (UISprite aUI1 in allUI1) {
			aUI1.enabled = false;
		}
		
		// Neighbours stop following this sprite, and every button down each chain has both follow
		// flags cleared, so Update leaves them where they are.
		if (LeftNeighbour != null) {
			LeftNeighbour.GetComponent<SortingButton>().RelativeTo = null;
			ResetLeftNeighbour (LeftNeighbour.GetComponent<SortingButton> ());
		}
		if (RightNeighbour != null) {
			RightNeighbour.GetComponent<SortingButton>().RelativeTo = null;
			ResetRightNeighbour (RightNeighbour.GetComponent<SortingButton> ());
		}
	}

	/// <summary>
	/// Runs when a TweenWidth finishes. It unregisters itself, re-enables the square sprite's
	/// UISprite components and hides the wide sprite.
	/// </summary>
	public void Desactivate () {
		EventDelegate e = new EventDelegate(this, "Desactivate");
		rect_sprite.GetComponent<TweenWidth>().RemoveOnFinished(e);
		
		UISprite[] allUI = sqr_sprite.GetComponents<UISprite>();
		foreach (UISprite aUI in allUI) {
			aUI.enabled = true;
		}
		rect_sprite.SetActive (false);
		if (LeftNeighbour != null) {
			LeftNeighbour.GetComponent<SortingButton>().RelativeTo = null;
		}
		if (RightNeighbour != null) {
			RightNeighbour.GetComponent<SortingButton>().RelativeTo = null;
		}
	}

	/// <summary>
	/// Walks left from sb through each LeftNeighbour, marking each button as a left-side follower,
	/// and stops at the button whose LeftNeighbour is empty.
	/// </summary>
	public void SetLeftNeighbour (SortingButton sb) {
		sb.settingOnLeft = true;
		sb.settingOnRight = false;
		if (sb.LeftNeighbour != null)
			SetLeftNeighbour (sb.LeftNeighbour.GetComponent<SortingButton> ());
	}
	
	public void SetRightNeighbour (SortingButton sb) {
		sb.settingOnRight = true;
		sb.settingOnLeft = false;
		if (sb.RightNeighbour != null)
			SetRightNeighbour(sb.RightNeighbour.GetComponent<SortingButton> ());
	}

	/// <summary>
	/// Clears both follow flags on sb and on every button to its left.
	/// </summary>
	public void ResetLeftNeighbour (SortingButton sb) {
		sb.settingOnLeft = false;
		sb.settingOnRight = false;
		if (sb.LeftNeighbour)
			ResetLeftNeighbour (sb.LeftNeighbour.GetComponent<SortingButton> ());
	}
	
	public void ResetRightNeighbour (SortingButton sb) {
		sb.settingOnLeft = false;
		sb.settingOnRight = false;
		if (sb.RightNeighbour)
			ResetRightNeighbour(sb.RightNeighbour.GetComponent<SortingButton> ());
	}
}
