// Stand-in for NGUI's UISlider: a value from 0 to 1 (sliderValue, its older name, as the scripts use).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
