// Stand-in for NGUI's UIAnchor: the scripts only switch their anchors on and off, and the scenes
// here give them none to place, so it holds nothing of its own.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
