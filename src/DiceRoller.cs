using UnityEngine;

/// <summary>
/// Sits on each die object under the dice roller.
/// </summary>
public class DiceRoller : MonoBehaviour
{
	/// <summary>
	/// Poses the die at frame 0 of its roll clip without playing it.
	/// </summary>
	public void ResetDice()
	{
		Animation pAnimation = GetComponent<Animation>();
		gameObject.SampleAnimation(pAnimation.clip, 0);
	}
}
