using UnityEngine;

public class FacebookStage : MonoBehaviour {

	/// <summary>
	/// Reflects visibility only when it is changed through show and hide.
	/// </summary>
	public bool isActive = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void show()
	{
		gameObject.SetActive(true);
		isActive = true;
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
		isActive = false;
	}
}
