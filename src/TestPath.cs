using UnityEngine;

public class TestPath : MonoBehaviour
{
	public GameObject t1;
	public GameObject t2;
	// Use this for initialization
	void Start () {
		FXManager.instance.ValidPair(t1, t2);
	}
}
