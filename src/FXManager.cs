using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GlobalEnums;

/// <summary>
/// The game table's effects (on an object of the Game and Tutorial scenes). Inspector: the timings,
/// and optional particle prefabs (touchEffect, hintEffect, matchEffect: each instantiated where the
/// effect happens; give them CFX_AutoDestructShuriken to go away by themselves) and seasonEffects
/// (scene objects by GlobalVariables.Season order: the one of the current season shows while the
/// UseEffects preference is on).
/// </summary>
public class FXManager : MonoBehaviour
{
	public float center_speed = 0.25f;		// the matched pair slides together
	public float spiral_speed = 0.5f;		// then turns away, shrinking, before it is deactivated
	public float shake_time = 0.3f;
	public float shake_amplitude = 8f;
	public float spawn_speed = 0.5f;		// a tile's fall onto the table
	public float spawn_delay = 0.15f;		// added for each layer above the ground
	public float back_speed = 0.2f;

	public GameObject touchEffect;
	public GameObject hintEffect;
	public GameObject matchEffect;
	public GameObject[] seasonEffects;

	private int pairsMoving;
	private Coroutine spawning;
	private List<GameObject> hints = new List<GameObject>();
	private List<GameObject> shaking = new List<GameObject>();

	/// <summary>True while a matched pair is still moving away.</summary>
	public bool AnimPlaying { get { return pairsMoving > 0; } }

	private static FXManager _instance;
	public static FXManager instance {
		get {
			if(_instance == null)
				_instance = FindObjectOfType(typeof(FXManager)) as FXManager;
			return _instance;
		}
	}

	void Awake ()
	{
		_instance = this;
	}

	void Start ()
	{
		SetEffects();
	}

	#region Pair
	/// <summary>Moves the matched pair (right tile first) together, turns it away, then deactivates both tiles.</summary>
	public void ValidPair(GameObject right, GameObject left)
	{
		StartCoroutine(MovePair(right, left));
	}

	IEnumerator MovePair(GameObject a, GameObject b)
	{
		pairsMoving++;
		SoundManager.Instance.playSound(enumSound.Match);
		TileScript ta = a.GetComponent<TileScript>();
		TileScript tb = b.GetComponent<TileScript>();
		Vector3 startA = a.transform.localPosition;
		Vector3 startB = b.transform.localPosition;
		Vector3 middle = (startA + startB) * 0.5f;
		Vector3 half = new Vector3(34.5f, 0, 0);

		for(float t = 0; t < center_speed; t += Time.deltaTime)
		{
			if(!StillMoving(ta) || !StillMoving(tb))
			{
				pairsMoving--;
				yield break;
			}
			a.transform.localPosition = Vector3.Lerp(startA, middle + half, t / center_speed);
			b.transform.localPosition = Vector3.Lerp(startB, middle - half, t / center_speed);
			yield return null;
		}

		SoundManager.Instance.playSound(enumSound.Circle);
		for(float t = 0; t < spiral_speed; t += Time.deltaTime)
		{
			if(!StillMoving(ta) || !StillMoving(tb))
			{
				Unscale(a, b);
				pairsMoving--;
				yield break;
			}
			float k = t / spiral_speed;
			float angle = k * 4 * Mathf.PI;
			Vector3 arm = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * (34.5f * (1 - k));
			a.transform.localPosition = middle + arm;
			b.transform.localPosition = middle - arm;
			a.transform.localScale = Vector3.one * (1 - k);
			b.transform.localScale = Vector3.one * (1 - k);
			yield return null;
		}

		Unscale(a, b);
		if(StillMoving(ta) && StillMoving(tb))
		{
			a.SetActive(false);
			b.SetActive(false);
			SoundManager.Instance.playSound(enumSound.Diseapper);
			if(matchEffect != null)
				Spawn(matchEffect, a.transform.parent, middle);
		}
		pairsMoving--;

		// the table's counts (matches left, grayed tiles) are taken again now that the pair is gone
		GameObject root = GameObject.Find("GameRoot");
		if(root != null)
			root.SendMessage("GrayTiles", SendMessageOptions.DontRequireReceiver);
	}

	static bool StillMoving(TileScript t)
	{
		return t != null && t.moving && t.gameObject.activeSelf;
	}

	static void Unscale(GameObject a, GameObject b)
	{
		if(a != null)
			a.transform.localScale = Vector3.one;
		if(b != null)
			b.transform.localScale = Vector3.one;
	}

	/// <summary>The pair brought back by Back pops in.</summary>
	public void BackEffect(GameObject a, GameObject b)
	{
		SoundManager.Instance.playSound(enumSound.Back);
		StartCoroutine(PopIn(a));
		StartCoroutine(PopIn(b));
	}

	IEnumerator PopIn(GameObject go)
	{
		for(float t = 0; t < back_speed && go != null; t += Time.deltaTime)
		{
			go.transform.localScale = Vector3.one * (t / back_speed);
			yield return null;
		}
		if(go != null)
			go.transform.localScale = Vector3.one;
	}
	#endregion

	#region Shakes
	/// <summary>Shakes a tile sideways for shake_time and puts it back.</summary>
	public void ShakingTiles(GameObject tile)
	{
		if(shaking.Contains(tile))
			return;
		StartCoroutine(Shake(tile));
	}

	IEnumerator Shake(GameObject tile)
	{
		shaking.Add(tile);
		Vector3 home = tile.transform.localPosition;
		for(float t = 0; t < shake_time && tile != null; t += Time.deltaTime)
		{
			float dx = Mathf.Sin(t * 60f) * shake_amplitude * (1 - t / shake_time);
			tile.transform.localPosition = new Vector3(home.x + dx, home.y, home.z);
			yield return null;
		}
		if(tile != null)
			tile.transform.localPosition = home;
		shaking.Remove(tile);
	}

	/// <summary>Every tile on the table shakes as the tiles are dealt again.</summary>
	public void ShuffleEffect()
	{
		SoundManager.Instance.playSound(enumSound.Shuffle);
		foreach(TileScript t in FindObjectsOfType<TileScript>())
		{
			if(!t.moving)
				ShakingTiles(t.gameObject);
		}
	}
	#endregion

	#region Hints
	public void HintEffect(GameObject tile)
	{
		SoundManager.Instance.playSound(enumSound.Hint);
		if(hintEffect != null)
			hints.Add(Spawn(hintEffect, tile.transform, Vector3.zero));
	}

	public void RemoveHints()
	{
		foreach(GameObject h in hints)
		{
			if(h != null)
				Destroy(h);
		}
		hints.Clear();
	}
	#endregion

	#region Table
	/// <summary>Brings each tile down from y=1150 to its layout place, the ground layer first.</summary>
	public void TableSpawnEffect(GameObject[] pieces, float maxZ)
	{
		if(spawning != null)
			StopCoroutine(spawning);
		spawning = StartCoroutine(SpawnTable(pieces, maxZ));
	}

	IEnumerator SpawnTable(GameObject[] pieces, float maxZ)
	{
		Vector3[] to = new Vector3[pieces.Length];
		float[] delay = new float[pieces.Length];
		float end = 0;
		for(int i = 0; i < pieces.Length; ++i)
		{
			Layout.Coord c = pieces[i].GetComponent<TileScript>().coord;
			to[i] = new Vector3(c.x - c.z * 1.2f, -c.y + c.z * 1.2f, -c.z);
			delay[i] = (maxZ - c.z) / 5f * spawn_delay;
			end = Mathf.Max(end, delay[i] + spawn_speed);
		}
		for(float t = 0; ; t += Time.deltaTime)
		{
			for(int i = 0; i < pieces.Length; ++i)
			{
				if(pieces[i] == null || pieces[i].GetComponent<TileScript>().moving)
					continue;
				float k = Mathf.Clamp01((t - delay[i]) / spawn_speed);
				pieces[i].transform.localPosition = Vector3.Lerp(new Vector3(to[i].x, 1150, to[i].z), to[i], k);
			}
			if(t >= end)
				break;
			yield return null;
		}
		spawning = null;
	}

	/// <summary>Shows the current season's effect (while effects are on), hides the others.</summary>
	public void SetEffects()
	{
		for(int i = 0; i < seasonEffects.Length; ++i)
		{
			if(seasonEffects[i] != null)
				seasonEffects[i].SetActive(GlobalVariables.instance.UseEffects.val && i == (int)GlobalVariables.instance.season.val);
		}
	}
	#endregion

	public void TouchEffect(Vector2 position)
	{
		if(touchEffect == null || Camera.main == null)
			return;
		Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
		GameObject fx = (GameObject)Instantiate(touchEffect);
		fx.transform.position = new Vector3(p.x, p.y, 0);
	}

	GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition)
	{
		GameObject fx = (GameObject)Instantiate(prefab);
		fx.transform.parent = parent;
		fx.transform.localPosition = localPosition;
		return fx;
	}
}
