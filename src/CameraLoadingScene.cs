/*
 * Upper-cases every label in the scene, then after 0.02 seconds starts loading the scene named in
 * GlobalVariables and clears that name. When the name is empty, it loads Home.
 */
using UnityEngine;
using System.Collections;

public class CameraLoadingScene : MonoBehaviour 
{
	void Start () 
	{		
		PluginScript.Instance.hidePub(0);
		UILabel[] lbs = GameObject.FindObjectsOfType<UILabel>();
		foreach(UILabel lb in lbs)
			lb.text = lb.text.ToUpper();
		
		StartCoroutine("LoadNextScene");		
	}

	IEnumerator LoadNextScene()
	{
		yield return new WaitForSeconds(0.02f);
		if(GlobalVariables.instance.currentLoadingScene != string.Empty)
		{
			Application.LoadLevelAsync(GlobalVariables.instance.currentLoadingScene);
			GlobalVariables.instance.currentLoadingScene = string.Empty;
		}
		else
			Application.LoadLevelAsync("Home");
	}

	void Update () 
	{

	}
}
