// Stand-in for the NGUI kit's controls (UIButton, UISlider, UICheckbox, TweenAlpha, UIButtonSound):
// they keep their state; a button's enabled state is its collider's, as in NGUI.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>Switches the object's collider, so a disabled button cannot be hit.</summary>
	public bool isEnabled
	{
		get { return GetComponent<Collider>().enabled; }
		set { GetComponent<Collider>().enabled = value; }
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;

	float mfValue = 1f;

	/// <summary>0..1; a change raises onValueChange, as a drag does.</summary>
	public float sliderValue
	{
		get { return mfValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v < 0.001f)
			{
				v = 0f;
			}
			if (v != mfValue)
			{
				mfValue = v;
				if (onValueChange != null)
				{
					onValueChange(v);
				}
			}
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;
}

public class TweenAlpha : MonoBehaviour
{
}

public class UIButtonSound : MonoBehaviour
{
	public float volume = 1f;
}
