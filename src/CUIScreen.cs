using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game HUD overlay: the action buttons of CContextOverlay, the player's stats, and the
/// Pause and Equipment buttons. Each stat is an object under GUILayer (for example
/// "Anchor - TopLeft/Clock") with a Text_Value label and a Glow child for highlights.
/// </summary>
public class CUIScreen : CContextOverlay
{
	public GameObject mpEquipmentScreenButton;

	private Transform mpLayer;

	private GameObject[] mpActionButtons;

	private UILabel mpWounds;
	private UILabel mpReflex;
	private UILabel mpMarksman;
	private UILabel mpHtH;
	private UILabel mpHtHModifier;
	private UILabel mpEndurance;
	private UILabel mpPoison;
	private UILabel mpRadiation;
	private UILabel mpTime;
	private UILabel mpSkill;

	private List<GameObject> mlHighlights;

	public override void Initialise()
	{
		base.Initialise();

		mpLayer = transform.FindChild("GUILayer");
		mpEquipmentScreenButton = mpLayer.FindChild("Anchor - TopRight/Button_Equipment").gameObject;

		mpActionButtons = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			mpActionButtons[i] = mpLayer.FindChild("Anchor - Right/Buttons/Button_" + (i + 1)).gameObject;
		}

		mpWounds = GetStatLabel("Anchor - BottomLeft/Wounds");
		mpReflex = GetStatLabel("Anchor - BottomLeft/Reflex");
		mpMarksman = GetStatLabel("Anchor - BottomLeft/Marksman");
		mpHtH = GetStatLabel("Anchor - BottomLeft/HtH");
		mpHtHModifier = mpLayer.FindChild("Anchor - BottomLeft/HtH/Text_Modifier").GetComponent<UILabel>();
		mpEndurance = GetStatLabel("Anchor - BottomRight/Endurance");
		mpPoison = GetStatLabel("Anchor - BottomRight/Poison");
		mpRadiation = GetStatLabel("Anchor - BottomRight/Radiation");
		mpTime = GetStatLabel("Anchor - TopLeft/Clock");
		mpSkill = GetStatLabel("Anchor - BottomLeft/Skill");

		mlHighlights = new List<GameObject>();
	}

	private UILabel GetStatLabel(string stat)
	{
		return mpLayer.FindChild(stat + "/Text_Value").GetComponent<UILabel>();
	}

	/// <summary>
	/// With tutorial set, the offered buttons glow.
	/// </summary>
	public void SetActions(EActionType eType1, EActionType eType2, EActionType eType3, EActionType eType4, bool tutorial)
	{
		base.SetActions(eType1, eType2, eType3, eType4);

		EActionType[] lActions = new EActionType[] { eType1, eType2, eType3, eType4 };
		for (int i = 0; i < 4; i++)
		{
			mpActionButtons[i].transform.FindChild("Glow").gameObject.SetActive(tutorial && lActions[i] != EActionType.AT_None);
		}
	}

	public void SetWounds(int wounds, int woundsMax)
	{
		mpWounds.text = wounds + "/" + woundsMax;
	}

	public void SetReflex(int reflex)
	{
		mpReflex.text = reflex.ToString();
	}

	public void SetMarksman(int marksman)
	{
		mpMarksman.text = marksman.ToString();
	}

	public void SetHtH(int htH)
	{
		mpHtH.text = htH.ToString();
	}

	/// <summary>
	/// Shown beside the HtH value with its sign; a zero modifier shows nothing.
	/// </summary>
	public void SetHtHModifier(int modifier)
	{
		if (modifier == 0)
		{
			mpHtHModifier.text = string.Empty;
		}
		else
		{
			mpHtHModifier.text = (modifier > 0 ? "+" : string.Empty) + modifier;
		}
	}

	public void SetEndurance(int endurance)
	{
		mpEndurance.text = endurance.ToString();
	}

	/// <summary>
	/// Poison and radiation show against the endurance that ends the game when reached.
	/// </summary>
	public void SetPoison(int poison, int endurance)
	{
		mpPoison.text = poison + "/" + endurance;
	}

	public void SetRadiation(int radiation, int endurance)
	{
		mpRadiation.text = radiation + "/" + endurance;
	}

	public void SetTime(int time)
	{
		mpTime.text = time.ToString();
	}

	/// <summary>
	/// Takes the skill's enum name (e.g. "ST_Hiding"), which is also its text key.
	/// </summary>
	public void SetSkill(string skill)
	{
		mpSkill.text = CLocalisationManager.GetText(skill, CLocalisationManager.ETextType.EAllText);
	}

	/// <summary>
	/// Lights the Glow of a stat given by its path under GUILayer, e.g. "Anchor - TopLeft/Clock".
	/// </summary>
	public void SetStatHighlight(string stat)
	{
		GameObject pGlow = mpLayer.FindChild(stat + "/Glow").gameObject;
		pGlow.SetActive(true);
		mlHighlights.Add(pGlow);
	}

	public void ClearStatHighlights()
	{
		foreach (GameObject pGlow in mlHighlights)
		{
			pGlow.SetActive(false);
		}
		mlHighlights.Clear();
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			switch (hit.collider.gameObject.name)
			{
				case "Button_Pause":
					CGameManager.SetPaused(true);
					CUIManager.SetActiveScreen("Pause", 0.5f, 0.5f, false, false);
					break;

				case "Button_Equipment":
				{
					// The tutorial glow on this button goes once the player has used it.
					mpEquipmentScreenButton.transform.FindChild("Glow").gameObject.SetActive(false);

					// Shown to look at only: no Continue, and Back leaves the game state as it is.
					CEquipmentSelectionScreen pScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
					pScreen.CardSelect(CGameManager.mpGame.Equipment);
					pScreen.SetOptions(false, false, true, false, false, EGameState.GS_None);
					pScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_Carried", CLocalisationManager.ETextType.EAllText);
					CUIManager.SetActiveScreen("EquipmentSelection");
				}
				break;

				default:
					base.OnButtonPress();
					break;
			}
		}
	}
}
