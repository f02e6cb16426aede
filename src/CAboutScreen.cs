using UnityEngine;

/// <summary>
/// Reached from the main menu; leads to Credits and Help, which come back here.
/// </summary>
public class CAboutScreen : CGameScreen
{
	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			switch (hit.collider.gameObject.name)
			{
				case "Button_Credits":
					CUIManager.SetActiveScreen("Credits", 0.2f, 0.2f, false, false);
					break;

				case "Button_Help":
					CUIManager.SetActiveScreen("Help", 0.2f, 0.2f, false, false);
					break;

				case "Button_Back":
					CUIManager.SetActiveScreen("MainMenu", 0.2f, 0.2f, false, false);
					break;
			}
		}
	}
}
