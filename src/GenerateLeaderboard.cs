/*
 * Fills an NGUI grid with one row per app score fetched from FacebookPlugin, and lays the rows out
 * in one or two columns by FacebookManager's current orientation. Enabling the object subscribes
 * to orientation events and starts a fetch. The success callback reuses pooled rows, creates or
 * destroys rows to match the result count, and reruns the layout. The grid stays hidden, behind
 * FacebookManager's loading indicator, until the fetch ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenerateLeaderboard : MonoBehaviour
{
	public GameObject itemPrebab;

	public UIGrid grid;
	public UISprite background;
	/// <summary>
	/// Pool of rows kept between fetches; after a successful fetch, entry i holds the row for rank
	/// i+1.
	/// </summary>
	private List<ItemLeaderboard> ItemList = new List<ItemLeaderboard>();

	// Use this for initialization
	void Awake ()
	{
    }
    void Start()
    {
        ResetClipping();
    }

	void  showLoading()
	{
		FacebookManager.Instance.showLoading();
		
		grid.gameObject.SetActive(false);
	}

	void  hideLoading()
	{
		FacebookManager.Instance.hideLoading();
        
        grid.gameObject.SetActive(true);
	}

	void  OnEnable()
	{
		FacebookManager.Instance.OnOrentationChange += orientationChange;
		// Every enable refetches, so reopening the leaderboard refreshes the scores.
		Generate();
	}

	void  OnDisable()
	{
		FacebookManager.Instance.OnOrentationChange -= orientationChange;
		FacebookManager.Instance.hideLoading();
	}

	
	private void  ResetClipping(){
			transform.localPosition = Vector3.zero;
			grid.transform.localPosition = Vector3.zero;
			GetComponent<UIPanel>().ConstrainTargetToBounds(grid.transform,true);
	}
	
	private void  orientationChange(Orientation o)
	{
		StartCoroutine(WaitFrameOrentation(o));
	}
	
	/// <summary>
	/// With a background 1000 wide, landscape gives cellWidth 492.5, two per line and rows 400
	/// wide, while portrait gives cellWidth 985, one per line and rows 900 wide.
	/// </summary>
	private IEnumerator  WaitFrameOrentation(Orientation o)
	{
		yield return new WaitForEndOfFrame();
		float size = 0f;
		
		if (o == Orientation.Landscape) {
			grid.cellWidth = (background.width - 15) /2f;
			grid.maxPerLine = 2;
            size = (background.width - 200) / 2;
		}		
		else if (o == Orientation.Portrait) {
			grid.cellWidth = background.width - 15;
			grid.maxPerLine = 1;
            size = background.width - 100;
		}
		
		yield return new WaitForEndOfFrame();
			
		for (int i=0; i < ItemList.Count; i++)
		{
			ItemList[i].Resize(size);
		}
		
		yield return new WaitForEndOfFrame();
		grid.Reposition();
		ResetClipping();
	}
	
	public void  Generate()
	{
		showLoading();
		
		FacebookPlugin.Instance.getAllAppScore(getScoreSuccess,getScoreFail);
	}
	
	private void  getScoreSuccess(string[] ids,string[] names,int[] scores)
	{		
		for(int i = 0; i < ids.Length; i++)
		{
			ItemLeaderboard item;
			// Reuses the pooled row at this index when one exists, otherwise instantiates a new
			// one.
			if(ItemList.Count > i )
			{
				item = ItemList[i];
			}
			else
			{
				GameObject go = (GameObject)Instantiate(itemPrebab);
				item = go.GetComponent<ItemLeaderboard>();
				ItemList.Add(item);
			}
			
			item.gameObject.name = names[i];
			item.transform.parent = grid.transform;
			item.transform.localScale = Vector3.one;
			item.Init(ids[i],names[i],i,scores[i]);
		}
		// Trims rows left over from a longer earlier result, from the end, so an empty result
		// clears the grid.
		while(ItemList.Count > ids.Length)
		{
			Destroy(ItemList[ItemList.Count - 1].gameObject);
			ItemList.RemoveAt(ItemList.Count - 1);
		}
		
		orientationChange(FacebookManager.Instance.currentOrientation);
			
		hideLoading();
	}
	
	private void  getScoreFail(string e)
	{
		Debug.Log("can't have score : " + e);
		hideLoading();
	}
}
