/*
 * Tweens a sprite's left and right anchor offsets toward one of three preset pairs (large, left or
 * right), starting each tween from the current offsets. It hides its child label whenever the
 * sprite is not wider than w.
 */
using UnityEngine;

public class SortingButtonAnchor : MonoBehaviour {
	public int[] largeAnchors;
	public int[] leftAnchors;
	public int[] rightAnchors;

	public float w;

	private TweenAnchor tw;
	private UILabel l;
	private UISprite sp;

	void Awake () {
		tw = GetComponent<TweenAnchor>();
		sp = GetComponent<UISprite> ();
		l = GetComponentInChildren<UILabel> ();
	}

	void Update () {
		// Checked every frame, so the label shows again as soon as a tween widens the sprite past
		// w.
		l.enabled = sp.width > w;
	}

	public void SetTopBot (int top, int bot) {
		GetComponent<UISprite> ().topAnchor.absolute = top;
		GetComponent<UISprite> ().bottomAnchor.absolute = bot;
	}

	/// <summary>
	/// f sets the factor the tween starts from before PlayForward. setDif runs after from and to
	/// have been changed.
	/// </summary>
	public void PlayLarge (float f) {
		tw.from [0] = GetComponent<UISprite> ().leftAnchor.absolute;
		tw.from [1] = GetComponent<UISprite> ().rightAnchor.absolute;
		tw.to [0] = largeAnchors [0];
		tw.to [1] = largeAnchors [1];
		tw.setDif ();
		tw.tweenFactor = f;
		tw.PlayForward ();
	}
	public void PlayLeft (float f) {
		tw.from [0] = GetComponent<UISprite> ().leftAnchor.absolute;
		tw.from [1] = GetComponent<UISprite> ().rightAnchor.absolute;
		tw.to [0] = leftAnchors [0];
		tw.to [1] = leftAnchors [1];
		tw.setDif ();
		tw.tweenFactor = f;
		tw.PlayForward ();
	}
	public void PlayRight (float f) {
		tw.from [0] = GetComponent<UISprite> ().leftAnchor.absolute;
		tw.from [1] = GetComponent<UISprite> ().rightAnchor.absolute;
		tw.to [0] = rightAnchors [0];
		tw.to [1] = rightAnchors [1];
		tw.setDif ();
		tw.tweenFactor = f;
		tw.PlayForward ();
	}
}
