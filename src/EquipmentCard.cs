/*
 * Fills in the front and back of an equipment card from a WeaponInfo and game-wide combat stats.
 * Initialse must run first: it finds and caches the labels, sprites and glow object under
 * "Card_Equip", which SetCardData then writes to. SetCardData picks a text or stats layout from
 * the equipment code, computes hit numbers adjusted by bonuses, chooses icon sprites from the
 * item's state and tints the card with its type colour. Destroy unloads the art texture that
 * SetCardData loaded.
 */
using UnityEngine;

public class EquipmentCard : SelectionCard
{
	public WeaponInfo mpStatsCard;
	
	public StatsEquipmentType mpType;
	
	public bool bScaled = false;
	
	/// <summary>
	/// Tint for the six hit-number labels, recomputed whenever a stats-layout card is set.
	/// </summary>
	Color mModifierColor = Color.white;
	UILabel mpTypeLetter;
	UILabel mpTypeText;
	public UILabel mpItemLabel;
	
	UISprite[] mpTintSprites;
	
	UILabel mpTitleText;
	UILabel mpFlavourText;
	UILabel mpUsesText;
	
	UILabel mpScrambleText;
	UILabel mpZombieText;
	UILabel mpChaosAgentText;
	UILabel mpDoorText;
	UILabel mpMeatMachineText;
	UILabel mpMutantText;
	UILabel mpRatsText;
	
	UITexture mpCardSprite;
	UISprite mpScrambleSprite;
	UISprite mpElectricIcon;
	UISprite mpCatsIcon;
	UISprite mpUses;
	
	GameObject mpGlow;
	
	GameObject mpCostParent;
	UILabel mpCostFront;
	UILabel mpCostBack;
	
	Color mTypeColor;
	
	
	public void Initialse()
	{
		Transform lCost = transform.FindChild("Card_Equip").FindChild("Equipment_Cost");
		mpCostParent = lCost.gameObject;
		mpCostFront = lCost.FindChild("Equipment_Cost_Front").FindChild("Text_Equipment_Points").GetComponent<UILabel>();
		mpCostBack = lCost.FindChild("Equipment_Cost_Back").FindChild("Text_Equipment_Points").GetComponent<UILabel>();
		
		Transform lFront = transform.FindChild("Card_Equip").FindChild("Front");
		
		Transform lText = lFront.FindChild("Text");
		
		mpTypeLetter = lText.FindChild("Text_Equipment_Letter").GetComponent<UILabel>();
		mpTypeText = lText.FindChild("Text_Equipment_Device").GetComponent<UILabel>();
		mpItemLabel = lText.FindChild("Text_Equipment_Number").GetComponent<UILabel>();
		
		// The tint loop in SetCardData runs over exactly these three entries.
		mpTintSprites = new UISprite[3];
		mpTintSprites[0] = lFront.FindChild("Square_Center").GetComponent<UISprite>();
		mpTintSprites[1] = lFront.FindChild("Bar_Top").GetComponent<UISprite>();
		mpTintSprites[2] = lFront.FindChild("Bar_Bottom").GetComponent<UISprite>();
		
		
		Transform lCard = transform.FindChild("Card_Equip");
		mpGlow = lCard.FindChild("Frame_Glow").gameObject;
		Transform lBack = transform.FindChild("Card_Equip").FindChild("Back");
		
		mpTitleText = lBack.FindChild("Text_Equipment_Name").GetComponent<UILabel>();
		mpUsesText = lBack.FindChild("Text_Equipment_Uses").GetComponent<UILabel>();
		mpScrambleText = lBack.FindChild("Text_Equipment_Scramble").GetComponent<UILabel>();
		
		Transform lArt = lBack.FindChild("Art");
		
		mpCardSprite = lArt.FindChild("Item_Sprite").GetComponent<UITexture>();
		mpCatsIcon = lArt.FindChild("Icon_Cats").GetComponent<UISprite>();
		mpElectricIcon = lArt.FindChild("Icon_Electrical").GetComponent<UISprite>();
		mpUses = lArt.FindChild("Icon_Uses").GetComponent<UISprite>();
	}
	
	public void SetCardData(WeaponInfo cardObject, bool showCost = false)
	{
		// The cost panel is hidden unless showCost is true. When it is shown, the cost comes from
		// the equipment type found by code and replaces "%itemCost" in the localised template.
		// That text is copied to the back face so both faces match.
		mpCostParent.SetActive(showCost);
		if(showCost)
		{
			int lnCost = CStatsManager.GetEquipmentTypeFromCode(cardObject.mpEquipment.Code).Cost;
			mpCostFront.text = CLocalisationManager.GetText("EquipmentSelect_Cost", CLocalisationManager.ETextType.EAllText).Replace("%itemCost", lnCost.ToString());
			mpCostBack.text = mpCostFront.text;
		}
		
		Transform lCard = transform.FindChild("Card_Equip");
		Transform lBack = lCard.FindChild("Back");
	
		mpStatsCard = cardObject;
		mpType = CStatsManager.GetEquipmentTypeFromCode(cardObject.mpEquipment.Code);
		
		mpTitleText.text = CLocalisationManager.GetText(cardObject.mpEquipment.Name, CLocalisationManager.ETextType.EAllText);
		mpTypeLetter.text = cardObject.mpEquipment.Code;
		mpTypeText.text = mpType.Name;
		
		// The art is loaded by the equipment's Image name under "Equipment/", and Destroy later
		// unloads it. A failed load leaves the sprite with a null texture.
		mpCardSprite.mainTexture = Resources.Load("Equipment/" + cardObject.mpEquipment.Image) as Texture;
		mpCardSprite.MarkAsChanged();
		mpCardSprite.MakePixelPerfect();
		
		// Codes H, D and C use the plain description panel; S, W and G use the stats panel. Both
		// branches set mpFlavourText, which the shared line after them fills.
		if(cardObject.mpEquipment.Code == "H" || cardObject.mpEquipment.Code == "D" || cardObject.mpEquipment.Code == "C")
		{
			
			lBack.FindChild("Text").gameObject.SetActive(true);
			lBack.FindChild("Text Stats").gameObject.SetActive(false);
			Transform lText = lBack.FindChild("Text");
			mpFlavourText = lText.FindChild("Text_Equipment_Description").GetComponent<UILabel>();
		}
		
		if(cardObject.mpEquipment.Code == "S" || cardObject.mpEquipment.Code == "W" || cardObject.mpEquipment.Code == "G")
		{
			lBack.FindChild("Text").gameObject.SetActive(false);
			lBack.FindChild("Text Stats").gameObject.SetActive(true);
			
			Transform lStats = lBack.FindChild("Text Stats");
			
			// The bonus adds the game's combat marks and marksman values, plus 2 when this card's
			// cats flag is set. A positive total gives one tint, a negative total another, and
			// zero leaves the labels white.
			int lnTotalBonus = CGameManager.mpGame.mnMarksCombat + CGameManager.mpGame.Marksman;
			
			if(cardObject.mbCats)
				lnTotalBonus += 2;
			
			if(lnTotalBonus > 0)
			{
				mModifierColor.r = 0.0862745098f;
				mModifierColor.g = 0.8666666667f;
				mModifierColor.b = 0.2117647059f;
			}
			else if(lnTotalBonus < 0)
			{
				mModifierColor.r = 0.8666666667f;
				mModifierColor.g = 0.0862745098f;
				mModifierColor.b = 0.0862745098f;
			}
			else
			{
				mModifierColor.r = 1;
				mModifierColor.g = 1;
				mModifierColor.b = 1;
			}
			
			
			mpFlavourText = lStats.FindChild ("Text_Equipment_Description").GetComponent<UILabel>();
			mpZombieText = lStats.FindChild ("Text_Equipment_Stat_Zombies").GetComponent<UILabel>();
			mpChaosAgentText = lStats.FindChild ("Text_Equipment_Stat_Chaos").GetComponent<UILabel>();
			mpDoorText = lStats.FindChild ("Text_Equipment_Stat_Doors").GetComponent<UILabel>();
			mpMeatMachineText = lStats.FindChild ("Text_Equipment_Stat_Meat").GetComponent<UILabel>();
			mpMutantText = lStats.FindChild ("Text_Equipment_Stat_Mutants").GetComponent<UILabel>();
			mpRatsText = lStats.FindChild ("Text_Equipment_Stat_Rats").GetComponent<UILabel>();
			
			mpZombieText.color = mModifierColor;
			mpChaosAgentText.color = mModifierColor;
			mpDoorText.color = mModifierColor;
			mpMeatMachineText.color = mModifierColor;
			mpMutantText.color = mModifierColor;
			mpRatsText.color = mModifierColor;
			
			// Each shown number is the weapon's hit value minus the bonus, clamped to 0–100. For
			// example, HitZombie 7 with a bonus of 1 + 1 + 2 = 4 shows 3, and HitZombie 2 with the
			// same bonus gives -2 and shows 0.
			mpZombieText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitZombie - lnTotalBonus, 0, 100).ToString();
			mpChaosAgentText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitChaosAgent - lnTotalBonus, 0, 100).ToString();
			mpDoorText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitDoor - lnTotalBonus, 0, 100).ToString();
			mpMeatMachineText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitMeatMachine - lnTotalBonus, 0, 100).ToString();
			mpMutantText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitMutant - lnTotalBonus, 0, 100).ToString();
			mpRatsText.text = Mathf.Clamp(((StatsWeapon)cardObject.mpEquipment).HitRat - lnTotalBonus, 0, 100).ToString();
		}

		mpFlavourText.text = CLocalisationManager.GetText(cardObject.mpEquipment.Text, CLocalisationManager.ETextType.EAllText);

		// Electrical items show the scramble sprite and the remaining disabled rounds while
		// mnRoundsDisabled is above zero, and the plain sprite otherwise. Non-electrical items get
		// the alternate sprite and no number.
		if (cardObject.mpEquipment.Electrical)
		{
			if (cardObject.mnRoundsDisabled > 0)
			{
				mpElectricIcon.spriteName = "Card_UI_Electrical_Scramble";
				mpScrambleText.text = cardObject.mnRoundsDisabled.ToString();
			}
			else
			{
				mpElectricIcon.spriteName = "Card_UI_Electrical";
				mpScrambleText.text = string.Empty;
			}
		}
		else
		{
			mpElectricIcon.spriteName = "Card_UI_Electrical2";
			mpScrambleText.text = string.Empty;
		}

		mpElectricIcon.MarkAsChanged ();
		mpElectricIcon.MakePixelPerfect ();

		// The cats icon has three states. It shows as unavailable when the equipment's CATS flag
		// is false; otherwise it is active or inactive according to this card's mbCats.
		if (mpStatsCard.mpEquipment.CATS == true)
		{
			if (mpStatsCard.mbCats == true)
			{
				mpCatsIcon.spriteName = "Card_UI_Cats";
			}
			else
			{
				mpCatsIcon.spriteName = "Card_UI_Cats2";
			}
		}
		else
		{
			mpCatsIcon.spriteName = "Card_UI_Cats_Disabled";
		}

		mpCatsIcon.MarkAsChanged ();
		mpCatsIcon.MakePixelPerfect ();

		// Items with Uses above zero show the current mnWeaponUses count, using the reload sprite
		// while clips remain. Items with no uses show the alternate sprite and an empty label.
		if (cardObject.mpEquipment.Uses > 0)
		{		
			if (cardObject.mnClips > 0)
			{
				mpUses.spriteName = "Card_UI_Reload";
			}
			else
			{
				mpUses.spriteName = "Card_UI_Uses";
			}

			mpUsesText.text = cardObject.mnWeaponUses.ToString ();
		}
		else
		{
			mpUses.spriteName = "Card_UI_Uses2";
			mpUsesText.text = string.Empty;
		}

		mpUses.MarkAsChanged ();
		mpUses.MakePixelPerfect ();

		if (mpUses.spriteName == "Card_UI_Reload")
		{
			mpUses.MakePixelPerfect ();
		}

		// The type colour string is converted once and applied to the three tint sprites and both
		// glow layers.
		Color lTypeColor = CStatsManager.GetColorFromText(mpType.TypeColour);

		for(int i = 0; i < 3; i++)
			mpTintSprites[i].color = lTypeColor;

		mpGlow.transform.FindChild("Frame_Glow_Back").GetComponent<UISprite>().color = lTypeColor;
		mpGlow.transform.FindChild("Frame_Glow_Front").GetComponent<UISprite>().color = lTypeColor;

		transform.localScale = Vector3.one;
	}

	public void SetGlowState(bool state)
	{
	    // Only toggles the glow object cached by Initialse; SetCardData sets the glow's colour.
	    mpGlow.SetActive(state);
	}
	
	public void Destroy()
	{
		// Unloads the texture loaded by SetCardData; the sprite has no loaded texture until
		// SetCardData runs again.
		Resources.UnloadAsset(mpCardSprite.mainTexture);
	}
}
