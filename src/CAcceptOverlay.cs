/*
 * Initialise must run before SetText, since it finds the Text_Accept label that SetText writes; a
 * raycast hit on Button_OK hides the overlay over 0.2.
 */
using UnityEngine;

/// <summary>
/// A message with one OK button, which closes it.
/// </summary>
public class CAcceptOverlay : CGameScreen
{
	private UILabel mpText;

	public override void Initialise()
	{
		mpText = transform.FindChild("GUILayer/Anchor - Center/Text_Accept").GetComponent<UILabel>();
	}

	public void SetText(string text)
	{
		mpText.text = text;
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if (hit.collider.gameObject.name == "Button_OK")
			{
				CUIManager.HideOverlay("Accept", 0.2f);
			}
		}
	}
}
