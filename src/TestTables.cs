using UnityEngine;

/// <summary>
/// The layout test bench's table (on its camera, in a "Test" scene outside the build): TileScript
/// reads its pieces when it runs outside the Game scene.
/// </summary>
public class TestTables : MonoBehaviour
{
	public GameObject[] pieces;
}
