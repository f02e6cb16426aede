/*
 * Fills a three-panel credits screen from localisation keys and returns to the About screen on
 * Back. Initialise builds one text block per panel by joining numbered keys, then sets each
 * panel's body text. Each panel's title comes from the key ending in _1, which the builders never
 * read.
 */
using UnityEngine;

public class CCreditsScreen : CGameScreen
{
	private string GW_Credits;

	private string OriginalGame_Credits;

	private string Ixrevio_Credits;

	public override void Initialise()
	{
		Transform contents = base.transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("Credits_Contents");
		// All three builders must run before the labels below, which read the fields they fill.
		// Panel 1 shows GW, panel 2 Ixrevio and panel 3 OriginalGame.
		this.SetIxrevioCredits("Credits_Ixrevio", "Ixrevio_Credits");
		this.SetOriginalGameCredits("Credits_OriginalGame", "OriginalGame_Credits");
		this.SetGWCredits("Credits_GW", "GW_Credits");
		contents.FindChild("Text_Credits_1").gameObject.GetComponent<UILabel>().text = this.GW_Credits;
		contents.FindChild("Text_Credits_2").gameObject.GetComponent<UILabel>().text = this.Ixrevio_Credits;
		contents.FindChild("Text_Credits_3").gameObject.GetComponent<UILabel>().text = this.OriginalGame_Credits;
		contents.FindChild("Text_Title_1").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Credits_GW_1", CLocalisationManager.ETextType.EAllText);
		contents.FindChild("Text_Title_2").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Credits_Ixrevio_1", CLocalisationManager.ETextType.EAllText);
		contents.FindChild("Text_Title_3").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Credits_OriginalGame_1", CLocalisationManager.ETextType.EAllText);
	}

	/// <summary>
	/// Sets every button sound to the current SFX volume each time the screen is enabled.
	/// </summary>
	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	/// <summary>
	/// Fetches textParent_2 through textParent_14, which is 13 keys, and joins them with each
	/// followed by " \n "; the first two give "&lt;text of _2&gt; \n &lt;text of _3&gt; \n ". The
	/// textSet passed in is overwritten when i is 2, so only the localised lines reach the field.
	/// </summary>
	private void SetOriginalGameCredits(string textParent, string textSet)
	{
		for (int i = 2; i < 15; i++)
		{
			if (i == 2)
			{
				textSet = CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
			else
			{
				textSet = textSet + CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
		}
		this.OriginalGame_Credits = textSet;
	}

	/// <summary>
	/// Same as SetOriginalGameCredits, but the result goes into Ixrevio_Credits.
	/// </summary>
	private void SetIxrevioCredits(string textParent, string textSet)
	{
		for (int i = 2; i < 15; i++)
		{
			if (i == 2)
			{
				textSet = CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
			else
			{
				textSet = textSet + CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
		}
		this.Ixrevio_Credits = textSet;
	}

	/// <summary>
	/// Uses the same joining rule over a shorter range, keys textParent_2 to textParent_5, four
	/// lines in all.
	/// </summary>
	private void SetGWCredits(string textParent, string textSet)
	{
		for (int i = 2; i < 6; i++)
		{
			if (i == 2)
			{
				textSet = CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
			else
			{
				textSet = textSet + CLocalisationManager.GetText(textParent + "_" + i, CLocalisationManager.ETextType.EAllText) + " \n ";
			}
		}
		this.GW_Credits = textSet;
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit))
		{
			string name;
			// Only a hit on Button_Back reacts, switching to the About screen; any other hit is
			// ignored.
			if ((name = raycastHit.collider.gameObject.name) != null && name == "Button_Back")
			{
				CUIManager.SetActiveScreen("About", 0.2f, 0.2f, false, true);
			}
		}
	}
}
