/*
 * Fades the UIPanel's alpha from 1 to 0 over duration seconds. A forward play then calls
 * ScrollViewEx.SetDifficulty and fades back up, unless it was started with StartOnlyForward.
 */
using UnityEngine;

public class TableTween : MonoBehaviour {
	public float duration = 0f;
	
	private float startTime = 0f;
	private float factor = 0f;
	
	private bool playing;
	private bool forward;
	private bool needUpdate;
	private bool playOnlyOnce;
	
	private UIPanel alphaPanel;
	
	void Awake () {
		alphaPanel = GetComponent<UIPanel> ();
		playing = false;
	}
	
	public void StartTween (bool up = false) {
		factor = 1f;
		startTime = 0f;
		forward = true;
		playing = true;
		needUpdate = up;
		playOnlyOnce = false;
		
	}
	public void StartOnlyForward () {
		factor = 1f;
		startTime = 0f;
		forward = true;
		playing = true;
		playOnlyOnce = true;
	}
	public void StartOnlyBackward () {
		factor = 1f;
		startTime = duration;
		forward = false;
		playing = true;
		playOnlyOnce = false;
	}
	
	void Update () {
		if (!playing)
			return;
		
		if (forward) {
			startTime += Time.deltaTime;
			alphaPanel.alpha = 1f - startTime / duration;
			if (startTime >= duration) {
				if (playOnlyOnce) {
					playing = false;
				}
				forward = false;
				GetComponent <ScrollViewEx>().SetDifficulty();
			}
		} else {
			startTime -= Time.deltaTime;
			alphaPanel.alpha = 1f - startTime / duration;
			// The reverse phase counts startTime down to 0, raising alpha back toward 1. Example:
			// duration 0.5 and startTime 0.25 give an alpha of 0.5.
			if (startTime <= 0) {
				playing = false;
			}
		}
	}
}
