using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's rules and glue: settings, the running CGame and its decks, dice and chance, the
/// equipment queries CGame asks, tutorials, the HUD actions, the end of a game, saving and loading.
/// </summary>
public static class CGameManager
{
	#region State and settings
	public static CGame mpGame;
	public static EGameDifficulty meGameDifficulty;
	public static bool mbDiceEnabled = true;
	public static bool mbReplayTutorial = true;

	/// <summary>
	/// Time units the game lasted, for the share text's "%time"; set by ExitGame.
	/// </summary>
	public static string mpTime = string.Empty;

	/// <summary>
	/// The game clock every new commando starts with.
	/// </summary>
	public const int mnGameLength = 120;

	// The house: CGame's deck and discard lists are these lists.
	public static List<StatsCardBase> mHouseDeck1 = new List<StatsCardBase>();
	public static List<StatsCardBase> mHouseDeck2 = new List<StatsCardBase>();
	public static List<StatsCardBase> mHouseDeckDiscard1 = new List<StatsCardBase>();
	public static List<StatsCardBase> mHouseDeckDiscard2 = new List<StatsCardBase>();
	public static List<StatsCardBase> mDestroyedCards = new List<StatsCardBase>();

	// The save point, set at each new card: the player as saved text and the decks by identifier.
	static string msSavePlayer;
	static string[] msSaveDecks;

	/// <summary>
	/// Text key of each action button, indexed by (int)EActionType: "Action_" and the name without
	/// "AT_"; AT_None has none.
	/// </summary>
	public static string[] mActionNameLookup = CreateActionNames();

	static string[] CreateActionNames()
	{
		string[] lNames = Enum.GetNames(typeof(EActionType));
		string[] lKeys = new string[lNames.Length];
		for (int i = 0; i < lNames.Length; i++)
		{
			EActionType eAction = (EActionType)Enum.Parse(typeof(EActionType), lNames[i]);
			lKeys[(int)eAction] = eAction == EActionType.AT_None ? string.Empty : "Action_" + lNames[i].Substring(3);
		}
		return lKeys;
	}

	/// <summary>
	/// Label key of the marksman buttons (AT_StartMarksman and AT_AutoMarksman), set by CGame before
	/// it offers them.
	/// </summary>
	public static string MarksmanCheck
	{
		get { return mActionNameLookup[(int)EActionType.AT_StartMarksman]; }
		set
		{
			mActionNameLookup[(int)EActionType.AT_StartMarksman] = value;
			mActionNameLookup[(int)EActionType.AT_AutoMarksman] = value;
		}
	}

	/// <summary>
	/// Reads the volumes, dice and tutorial replay from PlayerPrefs; dice and replay are on until
	/// saved otherwise. Called once per run.
	/// </summary>
	public static void LoadSettings()
	{
		CSoundManager.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", CSoundManager.MusicVolume);
		CSoundManager.SFXVolume = PlayerPrefs.GetFloat("SFXVolume", CSoundManager.SFXVolume);
		mbDiceEnabled = PlayerPrefs.GetInt("DiceEnabled", 1) == 1;
		mbReplayTutorial = PlayerPrefs.GetInt("ReplayTutorial", 1) == 1;
	}

	public static void SaveSettings()
	{
		PlayerPrefs.SetFloat("MusicVolume", CSoundManager.MusicVolume);
		PlayerPrefs.SetFloat("SFXVolume", CSoundManager.SFXVolume);
		PlayerPrefs.SetInt("DiceEnabled", mbDiceEnabled ? 1 : 0);
		PlayerPrefs.SetInt("ReplayTutorial", mbReplayTutorial ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True when any of the save slots 1 to 3 holds a game.
	/// </summary>
	public static bool SavedDataAvailable
	{
		get
		{
			for (int i = 1; i <= 3; i++)
			{
				if (PlayerPrefs.GetInt("slot" + i + "_SavedData", 0) == 1)
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion

	#region New game
	/// <summary>
	/// A new game at meGameDifficulty: a new commando and both decks shuffled, nothing discarded.
	/// </summary>
	public static void CreateGame()
	{
		mpGame = new CGame();
		mpGame.CreateGame(meGameDifficulty);

		mHouseDeck1 = new List<StatsCardBase>(CStatsManager.Data.HouseDeck1);
		mHouseDeck2 = new List<StatsCardBase>(CStatsManager.Data.HouseDeck2);
		Shuffle(mHouseDeck1);
		Shuffle(mHouseDeck2);
		mHouseDeckDiscard1 = new List<StatsCardBase>();
		mHouseDeckDiscard2 = new List<StatsCardBase>();
		mDestroyedCards = new List<StatsCardBase>();

		msSavePlayer = null;
		msSaveDecks = null;
		CSceneStart.mbGameLoaded = false;
	}

	static void Shuffle(List<StatsCardBase> deck)
	{
		for (int i = deck.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			StatsCardBase pCard = deck[i];
			deck[i] = deck[j];
			deck[j] = pCard;
		}
	}
	#endregion

	#region Dice
	/// <summary>
	/// The value of a dice text: "3", "-1", "1D6", "2D6+4", "1D6-1"; empty is 0. A roll is shown on
	/// the player's dice when shown is set.
	/// </summary>
	public static int GetValue(string text, bool shown = false)
	{
		if (string.IsNullOrEmpty(text))
		{
			return 0;
		}

		text = text.Trim();
		int nD = text.IndexOf('D');
		if (nD < 0)
		{
			return int.Parse(text);
		}

		int nCount = nD == 0 ? 1 : int.Parse(text.Substring(0, nD));
		string sRest = text.Substring(nD + 1);
		int nModifier = 0;
		int nSign = sRest.IndexOfAny(new char[] { '+', '-' });
		if (nSign >= 0)
		{
			nModifier = int.Parse(sRest.Substring(nSign));
			sRest = sRest.Substring(0, nSign);
		}
		return DiceRoll(1, nCount, int.Parse(sRest), nModifier, shown);
	}

	/// <summary>
	/// Rolls count dice from min to max each and adds the modifier. Shown with dice on, the first
	/// two dice play on the player's dice and CGame waits mfTimerMax for them.
	/// </summary>
	public static int DiceRoll(int min, int count, int max, int modifier, bool shown)
	{
		return Roll(min, count, max, modifier, shown, true);
	}

	/// <summary>
	/// As DiceRoll, always shown, on the enemy's dice.
	/// </summary>
	public static int EnemyDiceRoll(int min, int count, int max, int modifier)
	{
		return Roll(min, count, max, modifier, true, false);
	}

	static int Roll(int min, int count, int max, int modifier, bool shown, bool playerRoll)
	{
		int nTotal = modifier;
		int[] lDice = new int[count];
		for (int i = 0; i < count; i++)
		{
			lDice[i] = UnityEngine.Random.Range(min, max + 1);
			nTotal += lDice[i];
		}

		if (shown && mbDiceEnabled && count > 0)
		{
			GameObject pDiceObject = GameObject.Find("Object_DiceRoll");
			DiceRoll pDice = pDiceObject != null ? pDiceObject.GetComponent<DiceRoll>() : null;
			if (pDice != null)
			{
				pDice.DiceRoll1(lDice[0], playerRoll);
				if (count > 1)
				{
					pDice.DiceRoll2(lDice[1], playerRoll);
				}
			}

			if (mpGame != null)
			{
				mpGame.mfTimer = mpGame.mfTimerMax;
			}
		}

		Debug.Log("Dice Roll " + count + "D" + max + (modifier != 0 ? modifier.ToString("+0;-0") : string.Empty) + " = " + nTotal);
		return nTotal;
	}

	/// <summary>
	/// A chance text "N+" holds when one die rolls N or more; an empty chance always holds.
	/// </summary>
	public static bool TestChance(string chance, bool shown = false)
	{
		if (string.IsNullOrEmpty(chance))
		{
			return true;
		}
		int nNeeded = int.Parse(chance.Trim().TrimEnd('+'));
		return DiceRoll(1, 1, 6, 0, shown) >= nNeeded;
	}

	/// <summary>
	/// Passed when two dice roll no more than Reflex less the modifier.
	/// </summary>
	public static bool ReflexTest(int modifier)
	{
		return DiceRoll(1, 2, 6, 0, true) <= mpGame.Reflex - modifier;
	}

	/// <summary>
	/// A hit when two dice plus the modifier reach the hit value.
	/// </summary>
	public static bool ShootTest(int modifier, int hitValue, bool shown)
	{
		return DiceRoll(1, 2, 6, 0, shown) + modifier >= hitValue;
	}

	/// <summary>
	/// Hiding (the Hiding skill) works on a die of 3 or more.
	/// </summary>
	public static bool HideSuccess()
	{
		return DiceRoll(1, 1, 6, 0, true) >= 3;
	}

	/// <summary>
	/// Escaping works when two dice roll no more than Reflex.
	/// </summary>
	public static bool HasEscaped(StatsEnemy enemy)
	{
		return DiceRoll(1, 2, 6, 0, true) <= mpGame.Reflex;
	}

	/// <summary>
	/// The wounds of a lost round, by a die: 1 misses (ExtraWound_Roll2), 2 to 5 deal the wounds
	/// (ExtraWound_Roll1), 6 deals one more (ExtraWound_Roll3). True when the wounds ended the game.
	/// </summary>
	public static bool ExtraWoundsTest(int wounds)
	{
		if (mpGame == null)
		{
			return true;
		}
		int nRoll = DiceRoll(1, 1, 6, 0, false);
		string sCode = "1";
		if (nRoll == 1)
		{
			sCode = "2";
			wounds = 0;
		}
		else if (nRoll == 6)
		{
			sCode = "3";
			wounds++;
		}
		return mpGame.DeltDamage(wounds, mpGame.mpCurrentCombat, sCode);
	}

	/// <summary>
	/// The weapon's hit value for a target type: the Darkness and the Slime use the Mutant column, and
	/// any other type cannot be hit (13).
	/// </summary>
	public static int GetHitValueFromType(string type, StatsWeapon weapon)
	{
		switch (type)
		{
			case "Zombie": return weapon.HitZombie;
			case "ChaosAgent": return weapon.HitChaosAgent;
			case "Door": return weapon.HitDoor;
			case "MeatMachine": return weapon.HitMeatMachine;
			case "Mutant":
			case "Slime":
			case "Darkness": return weapon.HitMutant;
			case "RatPack":
			case "ContaminatedRatPack": return weapon.HitRat;
			default: return 13;
		}
	}

	/// <summary>
	/// The next count cards of the live deck, the card in play first.
	/// </summary>
	public static List<StatsCardBase> GetHouseCards(int count)
	{
		List<StatsCardBase> lDeck = mpGame.mlCurrentDeck;
		return lDeck.GetRange(0, Mathf.Clamp(count, 0, lDeck.Count));
	}
	#endregion

	#region Equipment
	public static void AddEquipment(List<WeaponInfo> equipment)
	{
		mpGame.Equipment.AddRange(equipment);
	}

	/// <summary>
	/// The item the player chose; CGame's state acts on it in its Update.
	/// </summary>
	public static void SetCurrentEquipment(WeaponInfo equipment)
	{
		if (mpGame != null)
		{
			mpGame.mpCurrentItem = equipment;
		}
	}

	/// <summary>
	/// An effect passes each filter given (empty: any): IType is effectType, IAbility is ability,
	/// IStat is stat, and ITargets is empty or holds target.
	/// </summary>
	public static bool IsValidEffect(CardEffect effect, string target, string stat, string effectType = "", string ability = "")
	{
		if (!string.IsNullOrEmpty(effectType) && effect.IType != effectType)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(ability) && effect.IAbility != ability)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(stat) && effect.IStat != stat)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(target) && effect.ITargets.Count > 0 && !effect.ITargets.Contains(target))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// An item can act when it has uses left (or unlimited ones, Uses 0) and is not disabled.
	/// </summary>
	static bool IsUsable(WeaponInfo item)
	{
		return (item.mpEquipment.Uses == 0 || item.mnWeaponUses > 0) && item.mnRoundsDisabled <= 0;
	}

	/// <summary>
	/// The usable effects of the usable items that pass IsValidEffect.
	/// </summary>
	public static List<CardEffect> GetValidEffects(List<WeaponInfo> equipment, string target, string stat, string effectType, string ability)
	{
		List<CardEffect> lEffects = new List<CardEffect>();
		foreach (WeaponInfo pItem in equipment)
		{
			if (IsUsable(pItem))
			{
				lEffects.AddRange(pItem.mpEquipment.CardEffects.FindAll(e => IsValidEffect(e, target, stat, effectType, ability)));
			}
		}
		return lEffects;
	}

	/// <summary>
	/// The player's usable items of a kind ("Ranged", "Melee", "MeleeTool", "Item", "TrapTool",
	/// "Clear", "Passive"): those with an effect whose IType is the kind, working on the target
	/// type (empty: any) with the ability (empty: any).
	/// </summary>
	public static List<WeaponInfo> GetCards(string kind, string target = "", string ability = "")
	{
		List<WeaponInfo> lCards = new List<WeaponInfo>();
		if (mpGame == null)
		{
			return lCards;
		}
		foreach (WeaponInfo pItem in mpGame.Equipment)
		{
			if (IsUsable(pItem) && pItem.mpEquipment.CardEffects.Exists(e => IsValidEffect(e, target, string.Empty, kind, ability)))
			{
				lCards.Add(pItem);
			}
		}
		return lCards;
	}

	/// <summary>
	/// The player's usable items of a kind whose Active effect names the card back in its ITargets.
	/// </summary>
	public static List<WeaponInfo> GetCardsFromBack(string kind, string cardBack)
	{
		List<WeaponInfo> lCards = new List<WeaponInfo>();
		if (mpGame == null)
		{
			return lCards;
		}
		foreach (WeaponInfo pItem in mpGame.Equipment)
		{
			if (IsUsable(pItem) && pItem.mpEquipment.CardEffects.Exists(e => e.IType == kind && e.IAbility == "Active" && e.ITargets.Contains(cardBack)))
			{
				lCards.Add(pItem);
			}
		}
		return lCards;
	}

	/// <summary>
	/// The items of the list without an effect of that IType.
	/// </summary>
	public static List<WeaponInfo> RemoveCardsWithEffect(List<WeaponInfo> cards, string effectType)
	{
		return cards.FindAll(c => !c.mpEquipment.CardEffects.Exists(e => e.IType == effectType));
	}

	/// <summary>
	/// Plays the effect prefab Prefabs/Effects/name; ParticleDestroy reports its end. Without a
	/// prefab the effect ends at once.
	/// </summary>
	public static void InstantiateEffect(string name)
	{
		GameObject pPrefab = string.IsNullOrEmpty(name) ? null : Resources.Load("Prefabs/Effects/" + name) as GameObject;
		if (pPrefab == null)
		{
			AnimationEnd();
			return;
		}
		UnityEngine.Object.Instantiate(pPrefab);
	}

	public static void AnimationEnd()
	{
		if (mpGame != null)
		{
			mpGame.mbAnimationEnded = true;
		}
	}
	#endregion

	#region Tutorials
	public static bool GetTutorialComplete(ETutorial tutorial)
	{
		return PlayerPrefs.GetInt("Tutorial_" + tutorial, 0) == 1;
	}

	public static void SetTutorialComplete(ETutorial tutorial)
	{
		PlayerPrefs.SetInt("Tutorial_" + tutorial, 1);
	}

	public static void ResetTutorials()
	{
		foreach (ETutorial eTutorial in Enum.GetValues(typeof(ETutorial)))
		{
			PlayerPrefs.SetInt("Tutorial_" + eTutorial, 0);
		}
	}

	static Transform GetTutorialOverlay()
	{
		GameObject pRoot = GameObject.Find("UI Root (2D)");
		if (pRoot == null)
		{
			return null;
		}
		Transform pCamera = pRoot.transform.FindChild("2D Camera");
		return pCamera != null ? pCamera.FindChild("TutorialOverlay") : null;
	}

	/// <summary>
	/// Shows the TutorialOverlay with only its child "Tutorial_" + box active.
	/// </summary>
	public static void ShowTutorialBox(string box)
	{
		Transform pOverlay = GetTutorialOverlay();
		if (pOverlay == null)
		{
			return;
		}
		pOverlay.gameObject.SetActive(true);
		foreach (Transform pChild in pOverlay)
		{
			pChild.gameObject.SetActive(false);
		}
		Transform pBox = pOverlay.FindChild("Tutorial_" + box);
		if (pBox != null)
		{
			pBox.gameObject.SetActive(true);
		}
	}

	static void HideTutorialBox()
	{
		Transform pOverlay = GetTutorialOverlay();
		if (pOverlay == null)
		{
			return;
		}
		foreach (Transform pChild in pOverlay)
		{
			pChild.gameObject.SetActive(false);
		}
		pOverlay.gameObject.SetActive(false);
	}
	#endregion

	#region Flow
	public static void SetPaused(bool paused)
	{
		Time.timeScale = paused ? 0f : 1f;
	}

	/// <summary>
	/// Leaves the game for the main menu.
	/// </summary>
	public static void QuitGame()
	{
		Time.timeScale = 1f;
		if (mpGame != null)
		{
			mpGame.ClearGameplay();
		}
		mpGame = null;
		CSceneManager.EnterMenuScene(true);
	}

	/// <summary>
	/// Enters a state; GS_None leaves the game as it is.
	/// </summary>
	public static void SetGameState(EGameState state)
	{
		if (mpGame != null && state != EGameState.GS_None)
		{
			mpGame.GameState = state;
		}
	}

	/// <summary>
	/// The save point: a copy of the player and of the decks, discards and destroyed cards.
	/// </summary>
	public static void SetSaveState(PlayerStats player)
	{
		msSavePlayer = player.Serialize();
		msSaveDecks = new string[] { ToIds(mHouseDeck1), ToIds(mHouseDeck2), ToIds(mHouseDeckDiscard1), ToIds(mHouseDeckDiscard2), ToIds(mDestroyedCards) };
	}

	static readonly string[] mlDeckKeys = { "_Deck1", "_Deck2", "_Discard1", "_Discard2", "_Destroyed" };

	static string ToIds(List<StatsCardBase> cards)
	{
		return string.Join(",", cards.ConvertAll(c => c.Identifier).ToArray());
	}

	static List<StatsCardBase> FromIds(string ids)
	{
		List<StatsCardBase> lCards = new List<StatsCardBase>();
		foreach (string sId in ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			lCards.Add(CStatsManager.Data.GetCard(sId));
		}
		return lCards;
	}

	/// <summary>
	/// Writes the save point into slot N ("slotN_Player", "slotN_Deck1" and the other lists,
	/// "slotN_SavedData" 1) and records it as "LastSave".
	/// </summary>
	public static void SaveGame(int slot)
	{
		if (msSavePlayer == null)
		{
			return;
		}
		string sKey = "slot" + slot;
		PlayerPrefs.SetString(sKey + "_Player", msSavePlayer);
		for (int i = 0; i < mlDeckKeys.Length; i++)
		{
			PlayerPrefs.SetString(sKey + mlDeckKeys[i], msSaveDecks[i]);
		}
		PlayerPrefs.SetInt(sKey + "_SavedData", 1);
		PlayerPrefs.SetInt("LastSave", slot);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Resumes slot N at its saved card in the Game scene; a slot without data does nothing.
	/// </summary>
	public static void LoadGame(int slot)
	{
		string sKey = "slot" + slot;
		if (PlayerPrefs.GetInt(sKey + "_SavedData", 0) != 1)
		{
			return;
		}

		PlayerStats pStats = PlayerStats.Deserialize(PlayerPrefs.GetString(sKey + "_Player", string.Empty));
		mHouseDeck1 = FromIds(PlayerPrefs.GetString(sKey + mlDeckKeys[0], string.Empty));
		mHouseDeck2 = FromIds(PlayerPrefs.GetString(sKey + mlDeckKeys[1], string.Empty));
		mHouseDeckDiscard1 = FromIds(PlayerPrefs.GetString(sKey + mlDeckKeys[2], string.Empty));
		mHouseDeckDiscard2 = FromIds(PlayerPrefs.GetString(sKey + mlDeckKeys[3], string.Empty));
		mDestroyedCards = FromIds(PlayerPrefs.GetString(sKey + mlDeckKeys[4], string.Empty));

		meGameDifficulty = pStats.meDifficulty;
		mpGame = new CGame();
		mpGame.LoadGame(pStats);
		SetSaveState(mpGame.mpPlayer);

		Time.timeScale = 1f;
		CSceneStart.mbGameLoaded = true;
		CSceneManager.EnterGameScene();
	}

	/// <summary>
	/// Ends the game: the outcome, score and music on the EndGame screen, the outcome reported to
	/// the achievements, and no game running.
	/// </summary>
	public static void ExitGame(string endCase)
	{
		if (mpGame == null)
		{
			return;
		}
		CGame pGame = mpGame;
		Debug.Log("Exit Game: " + endCase);

		mpTime = (mnGameLength - Mathf.Max(pGame.GameTime, 0)).ToString();
		pGame.ClearGameplay();
		if (pGame.mpHouseCard != null)
		{
			pGame.mpHouseCard.gameObject.SetActive(false);
		}
		if (pGame.mpBoardPanel != null)
		{
			pGame.mpBoardPanel.SetActive(false);
		}

		CUIManager.SetActiveScreen("EndGame");
		CUIManager.GetScreen("EndGame").GetComponent<CEndScreen>().SetEndText(endCase, pGame.Score);
		CAchievementManager.AchievementCallback(endCase);
		PlayerPrefs.Save();
		mpGame = null;
	}
	#endregion

	#region Actions
	/// <summary>
	/// Runs an action button: most enter the state that handles them.
	/// </summary>
	public static void DoAction(EActionType action)
	{
		CGame pGame = mpGame;
		if (pGame == null)
		{
			return;
		}

		switch (action)
		{
			// Character creation and the way in.
			case EActionType.AT_RollEnd: pGame.GameState = EGameState.GS_StatStart; break;
			case EActionType.AT_StatRoll: pGame.GameState = EGameState.GS_StatRolls; break;
			case EActionType.AT_StatEquipment: ShowEquipmentScreen(EGameState.GS_InitEnd); break;
			case EActionType.AT_InitEnd:
			{
				if (pGame.GameState == EGameState.GS_InitEnd)
				{
					pGame.GameState = EGameState.GS_TutorialInit;
				}
				else if (pGame.GameState == EGameState.GS_AttachCATS)
				{
					// Back on the CATS fitting: the CATS stays unfitted and the game goes on.
					pGame.GameState = pGame.meTargetState;
				}
				else
				{
					EnterBuilding();
				}
			}
			break;

			// Before the card turns.
			case EActionType.AT_Bypass: PassCard(); break;
			case EActionType.AT_Item: pGame.GameState = EGameState.GS_Item; break;

			// Going on with the card, or getting past it.
			case EActionType.AT_Continue: pGame.ContinueCard(); break;
			case EActionType.AT_Climb:
			{
				if (pGame.GameState == EGameState.GS_PreAction)
				{
					PassCard();
				}
				else
				{
					pGame.mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_TrapAvoidedDefault"));
					pGame.DestroyCombatCard();
				}
			}
			break;
			case EActionType.AT_Retrace:
			{
				pGame.mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_Retrace"));
				pGame.DestroyCombatCard();
			}
			break;

			// Fighting.
			case EActionType.AT_Ranged: pGame.GameState = EGameState.GS_Ranged; break;
			case EActionType.AT_Melee: pGame.GameState = EGameState.GS_Melee; break;
			case EActionType.AT_MeleeTool: pGame.GameState = EGameState.GS_MeleeTool; break;
			case EActionType.AT_TrapTool: pGame.GameState = EGameState.GS_TrapTool; break;
			case EActionType.AT_Lucky: pGame.GameState = EGameState.GS_LuckyShot; break;
			case EActionType.AT_Escape: pGame.GameState = EGameState.GS_Escape; break;
			case EActionType.AT_Hide: pGame.GameState = EGameState.GS_Hide; break;
			case EActionType.AT_StartReflex: pGame.GameState = EGameState.GS_AttackReflex; break;
			case EActionType.AT_StartMarksman:
			case EActionType.AT_AutoMarksman: pGame.GameState = EGameState.GS_AttackMarksman; break;
			case EActionType.AT_StartMelee:
			case EActionType.AT_AutoMelee: pGame.GameState = EGameState.GS_AttackMelee; break;
			case EActionType.AT_StartLucky: pGame.GameState = EGameState.GS_AttackLucky; break;
			case EActionType.AT_SelectEnemy:
			{
				CCardSelectScreen pScreen = CUIManager.GetScreen("CardSelect").GetComponent<CCardSelectScreen>();
				pScreen.CardSelect(pGame.mlCurrentCombat);
				pScreen.SetOptions(false, true, true, EGameState.GS_None);
				pGame.meTargetState = EGameState.GS_Responce;
				pScreen.SetText(CLocalisationManager.GetText("EquipmentSelect_EnemyCardTitle"), CLocalisationManager.GetText("EquipmentSelect_EnemyCardText"));
				CUIManager.SetActiveScreen("CardSelect", 0.5f, 0.5f, false, true);
			}
			break;

			// Dump rooms.
			case EActionType.AT_DumpItem: pGame.GameState = EGameState.GS_DumpItem; break;
			case EActionType.AT_DumpClip: pGame.GameState = EGameState.GS_DumpSpare; break;
			case EActionType.AT_DumpRefil: pGame.GameState = EGameState.GS_DumpRefil; break;

			// The end of a card.
			case EActionType.AT_EndTurn:
			{
				// The way out counts down one card a turn; below 0 it is offered.
				if (pGame.ExitRounds > 0)
				{
					pGame.ExitRounds--;
					if (pGame.ExitRounds == 0)
					{
						pGame.ExitRounds = -1;
					}
				}
				PassCard();
			}
			break;
			case EActionType.AT_ClearItem:
			{
				pGame.mpCurrentItem = null;
				List<WeaponInfo> lClear = GetCards("Clear");
				if (pGame.Wounds == pGame.WoundsMax)
				{
					lClear = RemoveCardsWithEffect(lClear, "Heal");
				}
				CEquipmentSelectionScreen pScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
				pScreen.CardSelect(lClear);
				pScreen.SetOptions(true, true, true, true, true, EGameState.GS_EndCard);
				pScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectItemText");
				CUIManager.SetActiveScreen("EquipmentSelection");
			}
			break;
			case EActionType.AT_ReloadWeapon: pGame.GameState = EGameState.GS_RestReload; break;
			case EActionType.AT_Wait:
			{
				// Time passes (electrical items recover) and a wandering zombie may come.
				pGame.mnWaitTime++;
				pGame.ReduceTime(1);
				if (mpGame != pGame || pGame.GameState == EGameState.GS_TutorialConfirm)
				{
					return;
				}
				if (pGame.WanderingZombie())
				{
					pGame.AddWanderingZombie();
					pGame.GameState = EGameState.GS_Responce;
				}
				else
				{
					pGame.GameState = EGameState.GS_EndCard;
				}
			}
			break;

			// Outside the building.
			case EActionType.AT_ExitBuilding:
			{
				pGame.ExitRounds = 0;
				// Outside, only what is bought there is carried in and paid for.
				CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>().ClearSelection();
				pGame.GameState = EGameState.GS_ExitBuilding;
			}
			break;
			case EActionType.AT_GameEquipment: ShowEquipmentScreen(EGameState.GS_EnterBuilding); break;
			case EActionType.AT_ExitClip: pGame.GameState = EGameState.GS_ExitSpare; break;
			case EActionType.AT_ExitRefill: pGame.GameState = EGameState.GS_ExitRefill; break;

			case EActionType.AT_TutorialConfirm:
			{
				HideTutorialBox();
				pGame.GameState = pGame.meTargetState;
			}
			break;

			default: break;
		}
	}

	/// <summary>
	/// The card in play leaves (discarded, or destroyed for good) and the next is dealt.
	/// </summary>
	static void PassCard()
	{
		mpGame.mpCurrentItem = null;
		mpGame.DestroyCurrentCard();
		mpGame.GameState = EGameState.GS_SetCard;
	}

	/// <summary>
	/// The Equipment screen buying with points; Continue enters exitState.
	/// </summary>
	static void ShowEquipmentScreen(EGameState exitState)
	{
		CUIManager.SetActiveScreen("Equipment");
		CEquipmentScreen pScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();
		pScreen.SetOptions(false, true, true, exitState);
		pScreen.SetAllowedCodes(new List<string> { "H" }, true);
		pScreen.ConfirmEnable = true;
		pScreen.BackEnable = true;
		pScreen.RequireSelection = false;
	}

	/// <summary>
	/// Back into the house from outside: what was bought is carried and paid for, and the next card
	/// is dealt (CATS, when bought, is fitted first).
	/// </summary>
	static void EnterBuilding()
	{
		CEquipmentScreen pScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();
		List<WeaponInfo> lBought = pScreen.SelectedEquipment.ConvertAll(e => new WeaponInfo(e));
		AddEquipment(lBought);
		mpGame.EquipmentPoints -= pScreen.CurrentCost;
		pScreen.ClearSelection();

		mpGame.mpCurrentItem = null;
		mpGame.DestroyCurrentCard();
		if (lBought.Exists(e => e.mpEquipment.Name == "Item_CATS_Name"))
		{
			mpGame.GameState = EGameState.GS_AttachCATS;
			mpGame.meTargetState = EGameState.GS_SetCard;
		}
		else
		{
			mpGame.GameState = EGameState.GS_SetCard;
		}
	}
	#endregion
}
