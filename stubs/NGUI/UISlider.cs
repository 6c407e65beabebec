// Stand-in for NGUI's UISlider: a value from 0 to 1 (sliderValue is its older name).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	public float sliderValue { get { return value; } set { this.value = value; } }
}
