/*
 * Reacts to changes in screen aspect ratio by adjusting the camera. In the Game scene it rescales
 * the camera height; in other scenes it switches the orthographic size between portrait and
 * landscape values.
 */
using UnityEngine;

public class ResizeCamera : MonoBehaviour
{
	float ratioScreen;
	// Use this for initialization
	void Start ()
	{
		ratioScreen =(float)Screen.width/(float)Screen.height;
		if(Application.loadedLevelName == "Game")
			setOrientationInGame (true);
		else
			setOrientationInTuto(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float nRatio = (float)Screen.width/(float)Screen.height;
		// Each setter refreshes ratioScreen, so one change in aspect triggers a single adjustment.
		if(ratioScreen != nRatio)
		{
				if(Application.loadedLevelName == "Game")
					setOrientationInGame(false);
				else
					setOrientationInTuto(false);
		}
	}

	private void setOrientationInGame(bool gameStart)
	{
		ratioScreen =(float)Screen.width/(float)Screen.height;

			// Both orientations divide y by the new ratio: a 1080x1920 screen (ratio 0.5625) turns
			// y = 1 into about 1.78.
			if(Screen.width < Screen.height)
			{
				transform.position = new Vector3(transform.position.x,transform.position.y/ratioScreen, transform.position.z);
				
			}
			else
			{
				transform.position = new Vector3(transform.position.x,transform.position.y/ratioScreen, transform.position.z);
			}
			if(!gameStart)
				GetComponent<MainScript>().positionCamera(true);
	}

	private void setOrientationInTuto(bool launch = false)
	{
		ratioScreen =(float)Screen.width/(float)Screen.height;
		
		if(launch)
		{
			if(Screen.width < Screen.height)
			{
				GetComponent<Camera>().orthographicSize = 1.2f;
			}
			else
				GetComponent<Camera>().orthographicSize = 0.8f;
		}
		else
		{
			// A rotation steps the size by 0.4, which moves it between the launch values 0.8 and
			// 1.2.
			if(Screen.width < Screen.height)
				GetComponent<Camera>().orthographicSize += 0.4f;
			else
				GetComponent<Camera>().orthographicSize -= 0.4f;
		}
		GameObject.Find ("GameRoot").GetComponent<ScriptTutorial>().UpdateArrow(false);
		
	}
}
