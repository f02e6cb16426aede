using UnityEngine;

/// <summary>
/// Base of every screen and overlay; CUIManager finds them by object name and calls these.
/// </summary>
public class CGameScreen : MonoBehaviour
{
	public virtual void Initialise()
	{
	}

	public virtual void OnEntry()
	{
	}

	public virtual void OnButtonPress()
	{
	}
}
