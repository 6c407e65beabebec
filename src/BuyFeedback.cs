/*
 * Tween callback: after one forward run, it replays the position tween backwards after a
 * one-second delay and then destroys the object.
 */
using UnityEngine;

public class BuyFeedback : MonoBehaviour {

	public void GoingUp() {
		GetComponent<TweenPosition>().RemoveOnFinished(new EventDelegate(this, "GoingUp"));
		GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(this, "DestroyThis"));
		GetComponent<TweenPosition>().delay = 1;
		GetComponent<TweenPosition>().PlayReverse();
	}
	public void DestroyThis()
	{
		Destroy (this.gameObject);
	}
}
