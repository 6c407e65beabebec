using UnityEngine;

public class LoadingScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
	
		// Turns 250 degrees per second about Z, whatever the frame rate.
		gameObject.transform.Rotate( new Vector3(0,0, - 250 * Time.deltaTime) );
	}
}
