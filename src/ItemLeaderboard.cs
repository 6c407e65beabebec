/*
 * Displays one leaderboard row: name, 1-based rank and score labels, plus a profile picture
 * fetched asynchronously through FacebookPlugin, with defaultPicture shown if that fetch fails.
 */
using UnityEngine;

public class ItemLeaderboard : MonoBehaviour {
	
	
	public UISprite bgWhite;
	
	public UISprite bgBlue;
	
	public UILabel number;
	public UILabel name;
	public UILabel score;
	
	public UITexture picture;
	public Texture2D defaultPicture;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Init(string _id,string _name,int _number,int _score)
	{
		name.text = _name;
		// _number is the 0-based position, so 0 shows "#1".
		number.text = "#"+(1 + _number);
		score.text = "" + _score;

        FacebookPlugin.Instance.getPicture(_id, getPictureSuccess, getPictureFail);
	}
	
	public void Resize(float size)
	{
            
        GetComponent<UIWidget>().width = (int)size;

		// Child widgets are re-anchored after the width change so they follow the new row width.
		bgWhite.ResetAndUpdateAnchors();
		bgBlue.ResetAndUpdateAnchors();
        number.ResetAndUpdateAnchors();
        name.ResetAndUpdateAnchors();
        score.ResetAndUpdateAnchors();
        picture.ResetAndUpdateAnchors();

	}

	private void  getPictureSuccess(string id,string url,Texture2D texture)
	{
		picture.mainTexture = texture;
	}
	
	private void  getPictureFail(string e)
	{		
		picture.mainTexture = defaultPicture;
	}
}
