/*
 * Runs one play-through of a dice-and-card game set in a house: character creation by dice,
 * turning house cards from two decks, and resolving enemies, traps and items against the player's
 * stats and equipment. Control is a state machine. Assigning GameState runs that state's entry
 * code, which sets buttons, opens selection screens, decides dice outcomes or chains straight on
 * to another state. Update, called each frame, advances the states that wait for a click, a picked
 * item in mpCurrentItem, a timer or an animation, and fires the outcome held in mdProcessRoll.
 * Player numbers live in PlayerStats behind clamping properties that refresh the UI and end the
 * game at their limits. CreateGame or LoadGame must run before InitialiseGame, and InitialiseGame
 * before Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CGame
{
	#region Delegates and F# Valriables
	/// <summary>
	/// Seconds a pending dice outcome waits before it fires. Entry code for the escape, lucky-shot
	/// and trap-roll waits copies it into mfTimer, and Update subtracts Time.deltaTime each frame
	/// until the timer reaches zero.
	/// </summary>
	public float mfTimerMax = 2f;

	/// <summary>
	/// Signature of the deferred outcome methods, such as MeleeWin, RangedLose, TrapSuccess or
	/// DestroyCombatCard, stored in mdProcessRoll so a result is applied only after the dice have
	/// had time to roll on screen.
	/// </summary>
	public delegate void ProcessRoll();
	#endregion

	// Global Game References and Variables
	public PlayerStats mpPlayer;
	/// <summary>
	/// Static parent of the dice objects, found by name in InitialiseGame; ResetAllDice walks its
	/// children and resets the DiceRoller on each one.
	/// </summary>
	static Transform mpDice;
	CardData mpData;
	public CUIScreen mpUIScreen;
	
	// Local Game References
	public EGameState meGameState;
	/// <summary>
	/// State to resume after a detour. Update's GS_AttachCATS branch assigns it once an item is
	/// attached, and tutorial pages set it to the state that normal play would have chosen before
	/// parking in GS_TutorialConfirm.
	/// </summary>
	public EGameState meTargetState;
	/// <summary>
	/// The unplayed deck not currently in use. It, mlCurrentDeck and mlCurrentDiscard hold
	/// references to lists kept by CGameManager, so removing or inserting cards here changes those
	/// shared lists; switching decks only swaps the references.
	/// </summary>
	public List<StatsCardBase> mlOtherDeck;
	/// <summary>
	/// Index 0 is the card in play. DestroyCurrentCard removes it, while the skip effects remove
	/// cards from index 1, just behind it.
	/// </summary>
	public List<StatsCardBase> mlCurrentDeck;
	public List<StatsCardBase> mlCurrentDiscard;
	/// <summary>
	/// Scratch list for the DestroyEquipment "All" effect: lost items are gathered here to build
	/// the message, then the list is cleared again.
	/// </summary>
	public List<WeaponInfo> mlDestroyEquip;
	/// <summary>
	/// Animation on the HouseCard child object; FlipCard plays it, and SetCard samples its clip at
	/// time zero to show the next card face down.
	/// </summary>
	Animation mpCardAnimation;
	public CMessageBoxOverlay mpMessageBox;
	public HouseCard mpHouseCard;
	public GameObject mpHouseCardObject;
	public GameObject mpBoardPanel;

	// Local Game Variables
	public int mnRound;
	/// <summary>
	/// Per-encounter bonus added to the hand-to-hand total, raised by HtHEncounter effects and
	/// cleared by SetCard and DestroyCombatCard. mnMarksCombat below does the same for shooting
	/// through MarksmanEncounter effects.
	/// </summary>
	public int mnHtHCombat;
	public int mnMarksCombat;
	/// <summary>
	/// Set by the AutoEscape item effect. It lets the Escape button appear even while
	/// mnRoundsEscapeDisabled is above zero, and makes GS_Escape call EscapeWin with no roll;
	/// NewCombatRound and SetCard clear it.
	/// </summary>
	bool mbAutoEscape;
	public int mnHtHModifier;
	/// <summary>
	/// Added to the die in GS_AttackLucky; it is reset to zero when the enemy attacks, at each new
	/// round and on each new card.
	/// </summary>
	public int mnLuckyModifier;
	/// <summary>
	/// Per-card permissions for the ranged, lucky-shot and hide actions. SetCard opens ranged and
	/// hide and closes lucky; enemy attacks, melee outcomes and effects then close or reopen them.
	/// </summary>
	public bool mbRangedAvailable;
	public bool mbLuckyAvailable;
	public bool mbHideAvailable;
	/// <summary>
	/// Rounds during which Escape is withheld; NewCombatRound counts it down by one per round and
	/// SetCard zeroes it for each new card.
	/// </summary>
	public int mnRoundsEscapeDisabled;
	public float mfTimer;
	/// <summary>
	/// Flag polled by Update's GS_AttackEffect branch; when it is true the branch clears it and
	/// fires mdProcessRoll once.
	/// </summary>
	public bool mbAnimationEnded;
	public bool mbNewRound;
	/// <summary>
	/// Item picked on a selection screen. Selection states set it to null on entry, their Update
	/// branch waits until the screen fills it, and most handlers clear it again after use so the
	/// next selection starts empty.
	/// </summary>
	public WeaponInfo mpCurrentItem;
	/// <summary>
	/// Item whose AvoidTrap effect is pending, read by TrapSuccess after the caller has already
	/// cleared mpCurrentItem.
	/// </summary>
	public WeaponInfo mpTrapItem;
	public int mnWaitTime;
	/// <summary>
	/// Rounds left before a DestroyDelayed effect ends the encounter; NewCombatRound counts it down
	/// and ends the combatant when it reaches zero.
	/// </summary>
	public int mnDeathDelayed;
	/// <summary>
	/// Player and enemy totals for the roll in progress. In character creation mnPlayerVar holds
	/// the freshly rolled stat, in melee it is HtH plus modifiers, and for lucky shots and healing
	/// it is the die result.
	/// </summary>
	public int mnPlayerVar;
	public int mnEnemyVar;
	/// <summary>
	/// Index into mpPlayer.mlStats during character creation; Update raises it after each roll, and
	/// GS_StatStart ends creation once it passes the last entry.
	/// </summary>
	public int mnStatVar;
	/// <summary>
	/// A thrown knife is taken out of the equipment list and kept here. DestroyCombatCard gives it
	/// back, while EscapeWin drops it, so escaping loses the knife.
	/// </summary>
	WeaponInfo mpKnifeThrown;
	bool mbKnifeGone;
	/// <summary>
	/// Queue of pending wandering-zombie checks filled by ZombieWait. A null entry stands for a
	/// check that found nothing; DestroyCombatCard drains the queue at two time units per entry and
	/// fights the first zombie it meets.
	/// </summary>
	List<StatsCardBase> mlWanderingChecks;
	/// <summary>
	/// Every combatant on the current card. mpCurrentCombat is the one being fought and
	/// mpCurrentCard the house card drawn from the deck; they differ once wandering zombies or
	/// ambush enemies are added.
	/// </summary>
	public List<StatsCardBase> mlCurrentCombat;
	public StatsCardBase mpCurrentCombat;
	public StatsCardBase mpCurrentCard;
	/// <summary>
	/// Outcome to run when the current wait finishes; Update's roll and effect branches call it
	/// once and then set it back to null so it cannot fire twice.
	/// </summary>
	public ProcessRoll mdProcessRoll;

	/// This stops music from changin if it is already set correctly.
	static string LastMusic, NextMusic;

	#region Reused Things to simplify methods
	/// <summary>
	/// Amount passed to the last ReduceTime call, quoted by cave-in, pit and floorboard messages.
	/// </summary>
	int mnTimeLost;
	/// <summary>
	/// Damage actually taken in the last DeltDamage call after armour, quoted in the mine, pit and
	/// suicide-agent messages.
	/// </summary>
	int mnNoWounds;
	/// <summary>
	/// Zombie count from the last ZombieWait effect, quoted in the wire trap message.
	/// </summary>
	int mnZombieTime;
	bool mbDisableFlare;
	/// <summary>
	/// Whether the current card can be escaped: taken from the card in SetCard for enemies and
	/// traps, and false for every other class.
	/// </summary>
	bool mbCardIsEscapeable;
	/// <summary>
	/// Passed to the action bar with every button update; a new game sets it from the tutorial
	/// replay flag, and it turns false once the opening tutorial pages are done or on a loaded
	/// game.
	/// </summary>
	bool mbTutorialActive;
	/// <summary>
	/// Result of the item effects applied in Update's GS_Item branch, set by ApplyEffect and read
	/// afterwards to decide whether the card is passed, the item merely used, or the attempt
	/// failed.
	/// </summary>
	EItemUseage meItemUsage;
	#endregion

	public CGame()
	{
	}

	// The getter for GameState is in PlayerStats so we can attach it to the Serialize function in PlayerStats.
	public EGameState GameState
	{
		// meGameState is the backing field. Writing it directly, as the auto marksman, auto melee
		// and AvoidTrap paths do, changes the state without running any entry code.
		get { return meGameState; }
		// Setting runs a small exit step for the old state, stores the new state, then runs the
		// new state's entry code. Entry code often assigns GameState again, so one assignment can
		// chain through several states; each nested assignment completes before the outer one
		// continues.
		set
		{
			// Any exception in the exit or entry code is caught and logged below, not rethrown,
			// leaving meGameState at its new value with the entry code only partly run.
			try
			{
				// Move this function?
				switch (meGameState)
				{
					case EGameState.GS_StatEnd: { CUIManager.GetOverlay("UIScreen").GetComponent<CUIScreen>().ResetAllButtons(); } break; // Get rid of glow from stats.

					default: break;
				}

				// FSM starts here.  Don't put any random calls in this area.
				EGameState eOldState = meGameState;
				// Stored before the entry switch because SetActionButtons switches on GameState,
				// and because a nested assignment inside a case must be able to overwrite it.
				meGameState = value;

				switch (meGameState)
				{
					#region Common FSM
					// Start of game.
					case EGameState.GS_Initialise:
					{
						SetActionButtons();
						mpMessageBox.SetText(CLocalisationManager.GetText("CharCreation_Start"));
					}
					break;

					// Stat creation, iterated through.
					case EGameState.GS_StatStart:
					{
						// Both the character-creation dice box and later the gameplay box are
						// found by walking this fixed path under the 2D UI root.
						Transform pCenter = GameObject.Find("UI Root (2D)").transform.FindChild("BoardPanel").FindChild("Background").FindChild("Anchor - Center");
						Transform pGameplayDice = pCenter.FindChild("DiceBoxCharacterCreation/StatRoll");

						ResetAllDice();

						// Past the last stat entry, creation is over and the state chains to
						// GS_StatEnd. Example: with five entries, mnStatVar reaches 5 after the
						// fifth roll and this branch runs.
						if (mnStatVar >= mpPlayer.mlStats.Count)
						{
							GameState = EGameState.GS_StatEnd;
						}
						else
						{
							SetActionButtons();

							// On the first stat only, the title text is hidden and the dice panel
							// shown.
							if (mnStatVar == 0)
							{
								pCenter.FindChild("DiceBoxCharacterCreation/CharacterCreationTitleText").gameObject.SetActive(false);
								pGameplayDice.gameObject.SetActive(true);
							}

							// Set
							mpMessageBox.SetText(CLocalisationManager.GetText(mpPlayer.mlStats[mnStatVar]["text"]));
							// Stat entries are string dictionaries: "text" is a localisation key,
							// "glow" and "glow2" optional highlight paths, "sprite" and "title"
							// the dice panel's face, and "dice" and "var" drive the roll and where
							// its value goes.
							mpUIScreen.ClearStatHighlights();
							if (mpPlayer.mlStats[mnStatVar].ContainsKey("glow"))
								mpUIScreen.SetStatHighlight(mpPlayer.mlStats[mnStatVar]["glow"]);
							if (mpPlayer.mlStats[mnStatVar].ContainsKey("glow2"))
								mpUIScreen.SetStatHighlight(mpPlayer.mlStats[mnStatVar]["glow2"]);
							pGameplayDice.FindChild("StatSprite").GetComponent<UISprite>().spriteName = mpPlayer.mlStats[mnStatVar]["sprite"];
							pGameplayDice.FindChild("StatText").GetComponent<UILabel>().text = mpPlayer.mlStats[mnStatVar]["title"];
						}
					}
					break;

					// Reandom stat being rolled.
					case EGameState.GS_StatRolls:
					{
						ClearActionButtons();
						// Rolls with the entry's "dice" description; the value waits in
						// mnPlayerVar until Update's GS_StatRolls branch writes it into the player
						// property named by "var".
						mnPlayerVar = CGameManager.GetValue(mpPlayer.mlStats[mnStatVar]["dice"], true);
					}
					break;

					// Wait for player to click - Next.
					case EGameState.GS_RollEnd:
					{
						SetActionButtons();
					}
					break;

					// Allow player to select equipment
					case EGameState.GS_StatEnd:
					{
						// Before equipment choice the laser lance is put into the selection if it
						// is not already there, taken from the full equipment catalogue by name.
						CEquipmentScreen pEquipScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();
						StatsEquipmentBase pLaserLance = pEquipScreen.SelectedEquipment.Find(e => e.Name == "Item_LaserLance_Name");
						if (pLaserLance == null)
						{
							StatsEquipmentBase pLaserLanceStats = CStatsManager.GetEquipment.Find(e => e.Name == "Item_LaserLance_Name");
							pEquipScreen.SelectedEquipment.Add(pLaserLanceStats);
						}
						
						// Poison and radiation bars are scaled by Endurance, which is only known
						// now that the stats have been rolled.
						mpUIScreen.SetPoison(Poison, Endurance);
						mpUIScreen.SetRadiation(Radiation, Endurance);
						mpMessageBox.SetText(CLocalisationManager.GetText("CharCreation_EquipmentSelect"));
						SetActionButtons();
					}
					break;

					case EGameState.GS_InitEnd:
					{
						// Leaving creation: the creation dice box gives way to the gameplay one,
						// the house card is shown, and the object tagged Hideable is cached.
						Transform pCenter = GameObject.Find("UI Root (2D)").transform.FindChild("BoardPanel").FindChild("Background").FindChild("Anchor - Center");
						pCenter.FindChild("DiceBoxCharacterCreation").gameObject.SetActive(false);
						pCenter.FindChild("DiceBoxGameplay").gameObject.SetActive(true);
						mpHouseCard.gameObject.SetActive(true);
						mpHouseCardObject = GameObject.FindWithTag("Hideable");

						// Tell the user the game is about to start.
						mpMessageBox.SetText(CLocalisationManager.GetText("CharCreation_End"));

						// Only clear the buttons the first time.
						if (eOldState != meGameState)
						{
							SetActionButtons();
						}
					}
					break;

					case EGameState.GS_TutorialInit:
					{
						// Each branch shows the next unseen opening tutorial page, marks it seen,
						// and parks in GS_TutorialConfirm with meTargetState set back to
						// GS_TutorialInit, so confirming returns here and the next branch fires.
						// With tutorials off, or all six pages seen, the final branch starts play.
						if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start1))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame1Message"));
							mpUIScreen.SetStatHighlight("Anchor - TopLeft/Clock");
							CGameManager.ShowTutorialBox("1");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start1);
							GameState = EGameState.GS_TutorialConfirm;
							// Set after the state change, so the Endurance highlight is added on
							// top of the clock highlight while the first page is showing.
							mpUIScreen.SetStatHighlight("Anchor - BottomRight/Endurance");
						}
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start2))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame2Message"));
							mpUIScreen.ClearStatHighlights();
							CGameManager.ShowTutorialBox("2");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start2);
							GameState = EGameState.GS_TutorialConfirm;
							mpUIScreen.ClearStatHighlights();
						}
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start3))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame3Message"));
							CGameManager.ShowTutorialBox("3");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start3);
							GameState = EGameState.GS_TutorialConfirm;
						}
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start4))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame4Message"));
							mpUIScreen.transform.FindChild("GUILayer/Anchor - TopRight/Button_Equipment/Glow").gameObject.SetActive(true);
							CGameManager.ShowTutorialBox("4");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start4);
							GameState = EGameState.GS_TutorialConfirm;
						}
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start5))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame5Message"));
							CGameManager.ShowTutorialBox("5");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start5);
							GameState = EGameState.GS_TutorialConfirm;
						}
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Start6))
						{
							meTargetState = EGameState.GS_TutorialInit;
							CMessageBoxOverlay pMessage = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
							pMessage.SetText(CLocalisationManager.GetText("Tutorial_NewGame6Message"));
							CGameManager.ShowTutorialBox("6");
							pMessage.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Start6);
							GameState = EGameState.GS_TutorialConfirm;
						}
						else
						{
							mbTutorialActive = false;

							// Setup player equipment
							CEquipmentScreen pEquipScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();

							// Each chosen catalogue entry becomes a WeaponInfo, and the whole list
							// is handed to CGameManager.AddEquipment.
							List<WeaponInfo> pSelousEq = new List<WeaponInfo>();
							foreach(StatsEquipmentBase pEquip in pEquipScreen.SelectedEquipment)
							{
								pSelousEq.Add(new WeaponInfo(pEquip));
							}

							CGameManager.AddEquipment(pSelousEq);
							
							// If using points, remove equipment transaction cost.  Otherwise, set equipped item to the first one approiate for combat.
							if (pEquipScreen.PointSelection)
							{
								// With point buy, the cost of the selection comes off the player's
								// points; without it, the first chosen item becomes the current
								// equipment, if any item was chosen.
								EquipmentPoints -= pEquipScreen.CurrentCost;
							}
							else if (pSelousEq.Count > 0)
							{
								CGameManager.SetCurrentEquipment(pSelousEq[0]);
							}

							// Clear selection.
							pEquipScreen.ClearSelection();

							// Player is about to enter the building, so safe save is active.
							CUIManager.GetScreen("Pause").GetComponent<CPauseScreen>().IsSaveEnabled = true;

							// Owning CATS sends play through the attach screen first.
							// meTargetState is set after the assignment, which works because the
							// GS_AttachCATS entry code only opens a screen; Update reads
							// meTargetState later, once an item is picked.
							if (pSelousEq.Find(e => e.mpEquipment.Name == "Item_CATS_Name") != null)
							{
								GameState = EGameState.GS_AttachCATS;
								meTargetState = EGameState.GS_SetCard;
							}
							else
							{
								GameState = EGameState.GS_SetCard;
							}
						}
					}
					break;

					case EGameState.GS_SetCard:
					{
						// Load Next card for our deck.
						SetCard();

						// The halfway announcement and laugh play only when the current deck is
						// the second house deck and it holds exactly 54 cards.
						if (mlCurrentDeck == CGameManager.mHouseDeck2 && mlCurrentDeck.Count == 54)
						{
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_Halfway"));

							// Play the evil laugh!
							CSoundManager.PlaySFX("SFX_Evil_Laugh");
						}
						else if (BypassRounds > 0)
						{
							string sText = CLocalisationManager.GetText("Announcement_DefaultTextSecretPassage");
							sText = sText.Replace("%deckNumber", mpPlayer.mbSecondDeck ? "Two" : "One");
							// The card in play is still in the deck, so its number is discards
							// plus one and the total is discards plus deck. Example: 10 discards
							// and 20 cards in the deck read as card 11 of 30.
							sText = sText.Replace("%cardCurrent", (mlCurrentDiscard.Count + 1).ToString());
							sText = sText.Replace("%cardTotal", (mlCurrentDiscard.Count + mlCurrentDeck.Count).ToString());
							mpMessageBox.SetText(sText);
						}
						else
						{
							// One of several numbered default texts is chosen at random, with the
							// same three placeholders filled as above.
							string sText = CLocalisationManager.GetText("Announcement_DefaultText" + NGUITools.RandomRange(1, 4));
							sText = sText.Replace("%deckNumber", mpPlayer.mbSecondDeck ? "Two" : "One");
							sText = sText.Replace("%cardCurrent", (mlCurrentDiscard.Count + 1).ToString());
							sText = sText.Replace("%cardTotal", (mlCurrentDiscard.Count + mlCurrentDeck.Count).ToString());
							mpMessageBox.SetText(sText);

						}

						// Finally go to to the pre-action code.
						GameState = EGameState.GS_PreAction;
					}
					break;

					case EGameState.GS_Hide:
					{
						// The outcome is decided now by CGameManager.HideSuccess; entering
						// GS_AttackRoll first clears the buttons and dice, and Update fires the
						// chosen method once mfTimer has run out.
						GameState = EGameState.GS_AttackRoll;

						// Do we hide Success eh?
						if (CGameManager.HideSuccess())
						{
							mdProcessRoll = HideSuccess;
						}
						else
						{
							mdProcessRoll = HideFail;
						}
					}
					break;

					// Awaiting Model Interraction (e.g. open the door)
					case EGameState.GS_PreAction:
					{
						// The machine rests here after a card is set; Update's GS_PreAction branch
						// turns the card when the player clicks it.
						SetActionButtons();
					}
					break;

					// Initialise the next card.
					case EGameState.GS_TurnCard:
					{
						// Discard BypassRounds, if it's still active.
						BypassRounds = 0;
						SetCardMessage();
						FlipCard();

						// Play Sounds.
						switch(mpHouseCard.mpStatsCard.Name)
						{
							case "Enemy_Darkness_Name":
							{
								CSoundManager.PlaySFX("SFX_Evil_Laugh");

								// Player Checks
								WeaponInfo pLaser = Equipment.Find(e => e.mpEquipment.Name == "Item_LaserLance_Name");
								// Drawing the Darkness ends the game when there is no laser lance
								// or it has no uses left, unless the implosion waistcoat is
								// carried.
								if (pLaser == null || pLaser.mnWeaponUses == 0)
								{
									WeaponInfo pImplosionWaistcoat = Equipment.Find(e => e.mpEquipment.Name == "Item_ImplosionWaistcoat_Name");
									if (pImplosionWaistcoat == null)
									{
										CGameManager.ExitGame("EndGame_NoWeapon");
									}
								}
							}
							break;

							case "Trap_Lunatic_Name":
							{
								CSoundManager.PlaySFX("SFX_Crazy_Laugh");
							}
							break;
						}

						GameState = EGameState.GS_Timer;
					}
					break;

					// Reduce "GameTime" by 1 and see if we have a random zombie coming.
					case EGameState.GS_Timer:
					{
						// Reduce time by 1 and see which, if any side effect should be activated.
						ReduceTime(1);
						// Read after turning the card cost one time unit but before encounter
						// effects, so the radiation tutorial below reacts only to radiation the
						// encounter adds.
						int nOldRad = Radiation;
											
						// Adding poison after time is so far only for Zombie Bats.
						if (mpCurrentCombat.Class == "Enemy")
						{
							// Encounter effects of the drawn enemy apply here; other combatants
							// get theirs when picked in GS_SelectEnemy or drawn from the wandering
							// queue.
							StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

							if (pEnemy.EncounterEffects != null)
							{
								foreach (CombatEffect pEffect in pEnemy.EncounterEffects)
								{
									ApplyCombatEffect(pEffect);
								}
							}
						}

						// Tutorial Enemy.
						if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Enemy) && mpCurrentCard.Class == "Enemy")
						{
							// This test and those below form one else-if chain, so at most one
							// tutorial page appears per card; each sets meTargetState to the state
							// normal play would have chosen.
							if(mlCurrentCombat.Count > 1)
							{
								meTargetState = EGameState.GS_SelectEnemy;
							}
							else
							{
								meTargetState = EGameState.GS_Responce;
							}

							mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Enemy"));
							mpMessageBox.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Enemy);
							GameState = EGameState.GS_TutorialConfirm;
						}

						// Tutorial Radiation.
						else if (nOldRad != Radiation && nOldRad == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Radiation))
						{
							meTargetState = EGameState.GS_Responce;
							mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Radiation"));
							mpMessageBox.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Radiation);
							GameState = EGameState.GS_TutorialConfirm;
						}

						// Tutorial Clear.
						else if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Clear) && (mpCurrentCombat.Class == "Clear" || mpCurrentCombat.Class == "Empty"))
						{
							meTargetState = EGameState.GS_Responce;
							mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Clear"));
							mpMessageBox.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_Clear);
							GameState = EGameState.GS_TutorialConfirm;
						}
						// Normal Gameplay.
						else
						{
							// More than one combatant means the player must pick whom to fight
							// first.
							if(mlCurrentCombat.Count > 1)
							{
								GameState = EGameState.GS_SelectEnemy;
							}
							else
							{
								GameState = EGameState.GS_Responce;
							}
						}
					}
					break;

					case EGameState.GS_Responce:
					{
						SetActionButtons();
					}
					break;

					// Entered a new Combat-Round
					case EGameState.GS_ResponceLucky:
					{
						// Entered after a melee win, loss or draw while a ranged card fits the
						// combatant, offering Continue or a lucky shot.
						ResetAllDice();

						// Tutorial Lucky.
						if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_LuckyShot))
						{
							meTargetState = EGameState.GS_ResponceLucky;
							mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_LuckyShot"));
							mpMessageBox.SetHighlightState(true);
							CGameManager.SetTutorialComplete(ETutorial.T_LuckyShot);
							GameState = EGameState.GS_TutorialConfirm;
						}
						// Normal Actions.
						else
						{
							SetActionButtons();
						}
					}
					break;

					case EGameState.GS_Ranged:
					{
						// The ranged, melee, tool, lucky, trap-tool and item states share one
						// pattern: clear mpCurrentItem, fill the EquipmentSelection screen with
						// suitable cards, and let Update's branch for the same state act once the
						// screen sets mpCurrentItem.
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(CGameManager.GetCards("Ranged", mpCurrentCombat.Type));
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_Responce);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectWeaponText");
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_Melee:
					{
						mpCurrentItem = null;

						List<WeaponInfo> pGetWeapons = CGameManager.GetCards("Melee");
						// With no melee cards the screen is not opened; Update's GS_Melee branch
						// then moves straight on to GS_EnemyMelee when it finds no active melee
						// card.
						if (pGetWeapons.Count > 0)
						{
							CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
							pEquipmentScreen.CardSelect(pGetWeapons);
							pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectWeaponText");
							pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_Responce);
							CUIManager.SetActiveScreen("EquipmentSelection");
						}
					}
					break;

					case EGameState.GS_MeleeTool:
					{
						mpCurrentItem = null;

						List<WeaponInfo> pGetWeapons = CGameManager.GetCards("MeleeTool", mpCurrentCombat.Type);
						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(pGetWeapons);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectItemText");
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_Responce);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_LuckyShot:
					{
						mpCurrentItem = null;

						// The cast assumes the combatant is an enemy; lucky shots are reached only
						// from melee outcomes.
						StatsEnemy pEnemyCombat = (StatsEnemy)mpCurrentCombat;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(CGameManager.GetCards("Ranged", pEnemyCombat.Type, "Active"));
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectWeaponText");
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_ResponceLucky);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;
					#endregion

					#region Traps
					case EGameState.GS_TrapTool:
					{
						mpCurrentItem = null;

						StatsTrap pTrap = (StatsTrap)mpCurrentCombat;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(CGameManager.GetCards(
							"TrapTool",
							pTrap.Type,
							"Active"));
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectItemText");
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_Responce);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;
					#endregion

					#region Other
					case EGameState.GS_Item:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						List<WeaponInfo> pWeapons = new List<WeaponInfo>();
						// Offers items usable against this card's type from its back, plus items
						// keyed to the card's back name.
						pWeapons.AddRange(CGameManager.GetCards("Item", mpCurrentCombat.Type, "Back"));
						pWeapons.AddRange(CGameManager.GetCardsFromBack("Item", mpCurrentCombat.CardBack));

						// Skipping items cannot pass the Darkness card, and non-trap skips cannot pass a trap.
						if (mpCurrentCard.Identifier == "Darkness01")
						{
							pWeapons.RemoveAll(e => e.mpEquipment.CardEffects.Find(f => f.IType == "SkipCard" || f.IType == "SkipNonTrap") != null);
						}
						else if (mpCurrentCard.Class == "Trap")
						{
							pWeapons.RemoveAll(e => e.mpEquipment.CardEffects.Find(f => f.IType == "SkipNonTrap") != null);
						}

						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectItemText");
						pEquipmentScreen.CardSelect(pWeapons);
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_PreAction);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_LoseEquipment:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						// Every carried item is offered; the chosen one is removed in Update's
						// GS_LoseEquipment branch.
						pEquipmentScreen.CardSelect(Equipment);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_Discard");
						pEquipmentScreen.SetOptions(false, true, false, true, true, EGameState.GS_None);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_AttachCATS:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.SetOptions(true, true, true, true, false, EGameState.GS_None);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_CATS");
						// Lists only items that accept CATS; Update marks the pick and spends one
						// use of the CATS item.
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mpEquipment.CATS == true));
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_SelectEnemy:
					{
						// Cleared so Update's GS_SelectEnemy branch waits until the action or
						// selection screen names a combatant.
						mpCurrentCombat = null;
						SetActionButtons();
					}
					break;

					case EGameState.GS_DumpItem:
					{
						mpCurrentItem = null;

						// Each dump card maps to one equipment code; an identifier not listed here
						// leaves the list empty.
						List<string> lType = new List<string>();
						switch(mpCurrentCombat.Identifier)
						{
							case "Dump01":
							{
								lType.Add("D");
							}
							break;

							case "Dump02":
							{
								lType.Add("C");
							}
							break;

							case "Dump03":
							{
								lType.Add("G");
							}
							break;
						}

						CUIManager.SetActiveScreen("Equipment");
						CEquipmentScreen pEquipScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();
						pEquipScreen.ClearSelection();
						// The Equipment screen is limited to the allowed codes and requires a
						// pick; Update's GS_DumpItem branch adds the chosen item and ends the
						// card.
						pEquipScreen.SetOptions(true, false, false, EGameState.GS_None, -1);
						pEquipScreen.SetAllowedCodes(lType, true);
						pEquipScreen.ConfirmEnable = true;
						pEquipScreen.BackEnable = true;
						pEquipScreen.RequireSelection = true;
					}
					break;

					case EGameState.GS_DumpRefil:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						// Refill candidates are items kept after use that are below their full
						// number of uses.
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mpEquipment.Discard == false && e.mnWeaponUses != e.mpEquipment.Uses));
						pEquipmentScreen.SetOptions(false, true, true, true, true, EGameState.GS_Responce);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectRefill");
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_ExitRefill:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mpEquipment.Discard == false && e.mnWeaponUses != e.mpEquipment.Uses));
						// Same list as the dump refill, but Update charges two equipment points
						// and returns to GS_EnterBuilding; GS_ExitSpare below mirrors GS_DumpSpare
						// the same way.
						pEquipmentScreen.SetOptions(false, true, true, true, true, EGameState.GS_EnterBuilding);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectRefill");
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_DumpSpare:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mpEquipment.CATS == true));
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_Responce);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectClip");
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_ExitSpare:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mpEquipment.CATS == true));
						pEquipmentScreen.SetOptions(true, true, true, true, true, EGameState.GS_EnterBuilding);
						pEquipmentScreen.TextInfo = CLocalisationManager.GetText("EquipmentSelect_SelectClip");
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;

					case EGameState.GS_RestReload:
					{
						mpCurrentItem = null;

						CEquipmentSelectionScreen pEquipmentScreen = CUIManager.GetScreen("EquipmentSelection").GetComponent<CEquipmentSelectionScreen>();
						// Reload candidates have at least one spare clip and are below their full
						// uses.
						pEquipmentScreen.CardSelect(Equipment.FindAll(e => e.mnClips > 0 && e.mnWeaponUses != e.mpEquipment.Uses));
						pEquipmentScreen.SetOptions(false, true, true, true, true, EGameState.GS_EndCard);
						CUIManager.SetActiveScreen("EquipmentSelection");
					}
					break;
					#endregion

					#region Combat
					// Escape
					case EGameState.GS_Escape:
					{
						// An AutoEscape effect wins at once; otherwise the escape roll is decided
						// now and its method fires after mfTimer runs out.
						ResetAllDice();
						ClearActionButtons();

						// Only let enemies escape if they clearly state.
						if (mbAutoEscape)
						{
							EscapeWin();
						}
						else
						{
							// Setup timer
							mfTimer = mfTimerMax;

							// New Game State
							GameState = EGameState.GS_AttackRoll;

							if (CGameManager.HasEscaped((StatsEnemy)mpCurrentCombat))
							{
								mdProcessRoll = EscapeWin;
							}
							else
							{
								mdProcessRoll = EscapeLose;
							}
						}
					}
					break;

					// Enemy attacks.
					case EGameState.GS_EnemyMelee:
					{
						// Make combat is reset for eacm Round.
						ClearActionButtons();
						ResetAllDice();

						// Check if enemy effects, then apply!
						bool bCancel = false;
						// The enemy's melee effects run first; if any returns true the round is
						// called off, mpCurrentItem cleared and the card moved to GS_EndCard, and
						// the break leaves the switch before the enemy rolls.
						StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

						if (pEnemy.MeleeEffects != null)
						{
							foreach (CombatEffect pEffect in pEnemy.MeleeEffects)
							{
								if (ApplyCombatEffect(pEffect))
								{
									if (!bCancel)
									{
										bCancel = true;
									}
								}
							}
						}

						if (!bCancel)
						{
							mnLuckyModifier = 0;
							mbRangedAvailable = false;
							mbHideAvailable = false;
							// The enemy total is its dice roll plus its Rating. Lucky, ranged and
							// hide options close as soon as the enemy attacks.
							mnEnemyVar = CGameManager.EnemyDiceRoll(1, 2, 6, 0) + ((StatsEnemy)mpCurrentCombat).Rating;
						}
						else
						{
							mpCurrentItem = null;
							GameState = EGameState.GS_EndCard;
							break;
						}

						int nRetVal = 0;
						int nTotalVal = 0;
						// The hand-to-hand bonus sums passive HtH StatIncrease effects on all
						// equipment, active ones on the chosen weapon, and minus one at night
						// (GameTime 60 or less) unless a NegateNight effect is carried. Example:
						// passive +1, weapon +2 and night -1 give 2; with mnHtHCombat 1,
						// HtHModifier rises by 3.
						List<CardEffect> ceEffects = CGameManager.GetValidEffects(Equipment, mpCurrentCombat.Type, "HtH", "StatIncrease", "Passive");
						foreach (CardEffect pEffect in ceEffects)
						{
							nRetVal = CGameManager.GetValue(pEffect.IValue);
							Debug.Log("Passive Modifier: " + nRetVal);
							nTotalVal += nRetVal;
						}

						if (mpCurrentItem != null)
						{
							foreach (CardEffect pEffect in mpCurrentItem.mpEquipment.CardEffects)
							{
								if (CGameManager.IsValidEffect(pEffect, mpCurrentCombat.Type, "HtH", "StatIncrease", "Active"))
								{
									nRetVal = CGameManager.GetValue(pEffect.IValue);
									Debug.Log("Weapon Modifier: " + nRetVal);
									nTotalVal += nRetVal;
								}
							}
						}

						if (GameTime <= 60)
						{
							if (CGameManager.GetValidEffects(Equipment, mpCurrentCombat.Type, string.Empty, "NegateNight", string.Empty).Count == 0)
							{
								Debug.Log("Night Time -1 HtH");
								nTotalVal--;
							}
							else
							{
								Debug.Log("Night Time: Night Vision");
							}
						}

						HtHModifier += nTotalVal;
						HtHModifier += mnHtHCombat;
					}
					break;

					// Check if to Continue the Melee Attack
					case EGameState.GS_AttackMelee:
					{
						// Compares the enemy total with the player's. Example: enemy 14 and player
						// 10 give 4, which goes to a roll; below 2 the player wins outright and
						// above 12 loses outright.
						int nVal = mnEnemyVar - mnPlayerVar;

						if (nVal < 2)
						{
							HtHModifier = 0;
							MeleeWin();
						}
						else if (nVal > 12)
						{
							HtHModifier = 0;
							MeleeLose();
						}
						else
						{
							ClearActionButtons();
							MeleeAttack();
						}
					}
					break;

					case EGameState.GS_AttackLucky:
					{
						// Make combat is reset for eacm Round.
						ResetAllDice();
						ClearActionButtons();
						mfTimer = mfTimerMax;

						// One die plus the lucky modifier, plus one more when CATS is on the
						// weapon; Update hands the total to LuckyAttack once mfTimer runs out.
						mnPlayerVar = CGameManager.DiceRoll(1, 1, 6, 0, true);
						mnPlayerVar += mnLuckyModifier + (mpCurrentItem.mbCats ? 1 : 0);
					}
					break;

					// Start of Melee Attack - Check reflexes are rguired
					case EGameState.GS_AttackReflex:
					{
						ResetAllDice();
						ClearActionButtons();

						mbHideAvailable = false;
						// The reflex test is decided now, with the trap's save modifier for traps
						// and none otherwise; Update fires the result after mfTimer.
						if (CGameManager.ReflexTest(mpCurrentCombat.Class == "Trap" ? ((StatsTrap)mpCurrentCombat).TrapSaveMod : 0))
						{
							mdProcessRoll = ReflexWin;
						}
						else
						{
							mdProcessRoll = ReflexLose;
						}
					}
					break;

					// Ranged attack - Resolve automatic outcomes, otherwise roll.
					case EGameState.GS_AttackMarksman:
					{
						ClearActionButtons();
						ResetAllDice();

						// The number needed is the weapon's hit value against this type minus
						// Marksman, the encounter bonus and two for CATS. Example: hit value 8,
						// Marksman 2 and CATS give 4, so a roll is made; below 3 is a sure hit,
						// above 12 a sure miss, and the item is spent either way.
						int nValue = CGameManager.GetHitValueFromType(mpCurrentCombat.Type, (StatsWeapon)mpCurrentItem.mpEquipment);
						int nHitMod = mpCurrentItem.mbCats ? 2 : 0;
						nValue -= Marksman + mnMarksCombat + nHitMod;

						if (nValue < 3)
						{
							UseItem(mpCurrentItem);
							RangedWin();
						}
						else if (nValue > 12)
						{
							UseItem(mpCurrentItem);
							RangedLose();
						}
						else if (RangedAttack(true))
						{
							// RangedAttack spends the item and rolls now; only the chosen outcome
							// waits for the timer.
							mdProcessRoll = RangedWin;
						}
						else
						{
							mdProcessRoll = RangedLose;
						}
					}
					break;

					case EGameState.GS_AttackRoll:
					{
						ClearActionButtons();
						ResetAllDice();
					}
					break;

					// Start of Ranged Attack - Check marksman outcome.
					case EGameState.GS_StartReflex:
					{
						// A passive NoReflex effect skips the reflex test; doors and slime skip it
						// too and go straight to marksmanship.
						List<CardEffect> ceEffects = CGameManager.GetValidEffects(Equipment, mpCurrentCombat.Type, string.Empty, "NoReflex", "Passive");
						if (ceEffects.Count > 0)
						{
							ReflexWin();
						}
						else if (mpCurrentCombat.Type == "Door" || mpCurrentCombat.Type == "Slime")
						{
							Debug.Log("Auto Reflex for " + mpCurrentCombat.Type);
							GameState = EGameState.GS_StartMarksman;
						}
						else
						{
							if (mpCurrentCombat.Class == "Trap")
							{
								StatsTrap pTrap = (StatsTrap)mpCurrentCombat;
								// A reflex of 12 or more after the trap modifier passes without a
								// roll, and the break leaves the switch before any buttons are
								// set. Example: Reflex 10 with TrapSaveMod -2 gives 12 and passes.
								if (Reflex - pTrap.TrapSaveMod >= 12)
								{
									ReflexWin();
									break;
								}
								else
								{
									mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ReflexTestTrap").Replace("%reflexes", (Reflex - pTrap.TrapSaveMod).ToString()));
								}
							}
							else
							{
								if (Reflex >= 12)
								{
									ReflexWin();
									break;
								}
								else
								{
									mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootReflex").Replace("%reflexes", Reflex.ToString()));
								}
							}

							// Was not the required amount above!
							SetActionButtons();
						}
					}
					break;

					case EGameState.GS_StartMarksman:
					{
						// Get info - Not very clean.
						int nValue = CGameManager.GetHitValueFromType(mpCurrentCombat.Type, (StatsWeapon)mpCurrentItem.mpEquipment);
						int nHitMod = mpCurrentItem.mbCats ? 2 : 0;
						nValue = nValue - Marksman - mnMarksCombat - nHitMod;

						if (nValue < 3)
						{
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootAutoWin"));
							CGameManager.MarksmanCheck = "PlayerAction_MarksmanCheck";
							meGameState = EGameState.GS_AutoMarksman;
						}
						else if (nValue > 12)
						{
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootAutoLose"));
							CGameManager.MarksmanCheck = "PlayerAction_MarksmanCheck";
							meGameState = EGameState.GS_AutoMarksman;
						}
						else
						{
							if(mpCurrentCombat.Name != "Trap_LockedDoor_Name")
							{
								mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootRequires").Replace("%requiredScore", nValue.ToString()));
							}
							else
							{
								mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootRequiresDoor").Replace("%requiredScore", nValue.ToString()));
							}
							CGameManager.MarksmanCheck = "PlayerAction_MarksmanCheckRoll";
						}

						// Get Buttons.
						SetActionButtons();
					}
					break;

					case EGameState.GS_StartLucky:
					{
						// Info - Not so clean.
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_LuckyShotOutcomes2"));

						// Get Buttons.
						SetActionButtons();
					}
					break;

					// Start of Melee Attack - Check number of dice to roll.
					case EGameState.GS_StartMelee:
					{
						// Players UI changes has real-time implications.
						mnPlayerVar = HtH + mnHtHModifier;
						Debug.Log("Extra Modifier: " + mnHtHModifier);
						Debug.Log("Monster Modifier: " + mnHtHCombat);

						int nVal = mnEnemyVar - mnPlayerVar;
						string sText = string.Empty;

						// Auto outcomes store GS_AutoMelee straight into meGameState, so
						// SetActionButtons below offers the auto-melee action without running
						// entry code.
						if (nVal < 2)
						{
							if (mpCurrentCombat.Name != "Enemy_Slime_Name")
							{
								sText = CLocalisationManager.GetText("Announcement_CombatAutoWin");
							}
							else
							{
								sText = CLocalisationManager.GetText("Announcement_CombatAutoWin_Slime");
							}
							meGameState = EGameState.GS_AutoMelee;
						}
						else if (nVal > 12)
						{
							sText = CLocalisationManager.GetText("Announcement_CombatAutoLose");
							meGameState = EGameState.GS_AutoMelee;
						}
						else
						{
							StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

							// A gap of exactly 12 uses the draw wording. Example: enemy total 15
							// with Rating 4 against player 10 fills %targetRoll with 11 and
							// %playerRoll with 5, using the normal roll text.
							if (nVal < 12)
							{
								sText = CLocalisationManager.GetText("Announcement_MeleeRoll");
							}
							else
							{
								sText = CLocalisationManager.GetText("Announcement_MeleeRollDraw");
							}

							sText = sText.Replace("%targetName", CLocalisationManager.GetText(mpCurrentCombat.Name));
							sText = sText.Replace("%targetRoll", (mnEnemyVar - pEnemy.Rating).ToString());
							sText = sText.Replace("%targetHtH", pEnemy.Rating.ToString());
							sText = sText.Replace("%result", mnEnemyVar.ToString());
							sText = sText.Replace("%playerHtH", mnPlayerVar.ToString());
							sText = sText.Replace("%playerRoll", (mnEnemyVar - mnPlayerVar).ToString());
						}

						mpMessageBox.SetText(sText);
						SetActionButtons();
					}
					break;

					case EGameState.GS_EndCard:
					{
						SetActionButtons();
					}
					break;
					#endregion

					#region Secondary Event
					case EGameState.GS_TutorialConfirm:
					{
						SetActionButtons();
					}
					break;
					#endregion

					#region Exit Building
					case EGameState.GS_ExitBuilding:
					{
						SetActionButtons();
					}
					break;
					#endregion

					#region Enter Building
					case EGameState.GS_EnterBuilding:
					{
						SetActionButtons();
					}
					break;
					#endregion

					default: { } break;
				}
			}
			catch (Exception e)
			{
				Debug.Log("Exiting From Catch " + e);
			}
		}
	}

	// End of a Combat-Round, or combat all together.
	public void DestroyCombatCard()
	{
		// Ends the fight with the current combatant and decides what follows: the next combatant,
		// a queued wandering zombie, or the end of the card. It sets the next state itself, so
		// callers usually make it their last step.
		ResetAllDice();

		// A knife thrown during the fight comes back whenever the combatant is ended this way.
		if (mpKnifeThrown != null)
		{
			mpPlayer.mpEquipment.Add(mpKnifeThrown);
			mpKnifeThrown = null;
			mbKnifeGone = false;
		}

		if (mpCurrentCombat != null)
		{
			// Apply death effect
			if (mpCurrentCombat.Class == "Enemy")
			{
				StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
				// Death effects run before removal, so effects that read mpCurrentCombat still see
				// the dying enemy.
				foreach (CombatEffect pEffect in pEnemy.DeathEffects)
				{
					ApplyCombatEffect(pEffect);
				}
			}

			// Check if the player beat the game!
			if (mpCurrentCombat.Type == "Darkness")
			{
				// Ending the Darkness finishes the game as a win.
				CGameManager.ExitGame("EndGame_Win");
			}

			mlCurrentCombat.Remove(mpCurrentCombat);
		}

		// The removal above does not null mpCurrentCombat, so this only catches a call made with
		// no combatant at all.
		if (mpCurrentCombat == null)
		{
			GameState = EGameState.GS_EndCard;
			return;
		}

		if (mpCurrentCombat.Name != "Other_Empty_Name" && mpCurrentCombat.Name != "Other_Clear_Name")
		{
			mpHouseCard.ClearAnimation();
		}

		mnHtHCombat = 0;
		mnMarksCombat = 0;
		mbAutoEscape = false;

		// Safe check.
		if (CGameManager.mpGame == null)
		{
			return;
		}

		// Do we have any combat to resolve?
		if (mlCurrentCombat.Count <= 0)
		{
			// Special case Darkness was just destroyed..
			if (mlCurrentDeck[0].Type == "Darkness")
			{
			}
			else
			{
				// If true, check if we have to go into reverse animation.
				while (mlWanderingChecks.Count > 0)
				{
					// Each queued check costs two time units. Null entries are dropped; the first
					// zombie found becomes the combatant, its encounter effects apply and play
					// returns to GS_Responce. Example: [null, zombie] costs four units and starts
					// a fight with the zombie.
					ReduceTime(2);

					if (mlWanderingChecks[0] != null)
					{
						mpCurrentCombat = mlWanderingChecks[0];
						mpHouseCard.SetCardData(mpCurrentCombat, mbCardIsEscapeable, true);
						StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

						mlWanderingChecks.RemoveAt(0);

						if (pEnemy.EncounterEffects != null)
						{
							foreach (CombatEffect pEffect in pEnemy.EncounterEffects)
							{
								ApplyCombatEffect(pEffect);
							}
						}

						GameState = EGameState.GS_Responce;
						return;
					}
					else
					{
						mlWanderingChecks.RemoveAt(0);
					}
				}

				GameState = EGameState.GS_EndCard;
			}
		}
		else
		{
			// Other combatants remain, so one time unit passes and the player picks the next one.
			ReduceTime(1);
			GameState = EGameState.GS_SelectEnemy;
		}

		// Only reached on the paths that do not return early above.
		mpCurrentItem = null;
	}

	// End of a Combat-Round, or combat all together.
	public void DestroyCurrentCard()
	{
		// Destory uses the same card from the cards deck.
		if (mlCurrentDeck[0].Destroy)
		{
			// Retires the card at the top of the current deck once its encounter is over: cards
			// flagged Destroy go to CGameManager's destroyed list, all others to the current
			// discard.
			CGameManager.mDestroyedCards.Add(mlCurrentDeck[0]);
		}
		else
		{
			mlCurrentDiscard.Add(mlCurrentDeck[0]);
		}

		mlCurrentDeck.RemoveAt(0);

		// Extra variable for the retrace steps item.
		if (BypassRounds > 0)
		{
			// A secret-passage bypass counts down one card at a time.
			BypassRounds--;
		}

		// If current deck is empty, move onto the next.
		if (mlCurrentDeck.Count == 0)
		{
			// An empty first deck switches to the second: the first discard becomes mlOtherDeck
			// and the second deck and discard take over. An empty second deck only logs.
			if(mpPlayer.mbSecondDeck)
			{
				Debug.Log ("Error: No Cards Left");
				return;
			}
			
			Debug.Log("Starting Deck 2");
			mpPlayer.mbSecondDeck = true;
			mlOtherDeck = mlCurrentDiscard;
			mlCurrentDeck = CGameManager.mHouseDeck2;
			mlCurrentDiscard = CGameManager.mHouseDeckDiscard2;
		}
	}

	#region Player stats helper methods.
	public PlayerStats Player { get { return mpPlayer; } }

	public EGameDifficulty Difficulty { get { return mpPlayer.meDifficulty; } set { mpPlayer.meDifficulty = value; } }

	/// <summary>
	/// Wounds are clamped to 0..WoundsMax, the UI is refreshed, and reaching zero ends the game.
	/// </summary>
	public int Wounds
	{
		get { return mpPlayer.mnWounds; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnWounds = Mathf.Clamp(value,0,WoundsMax);
			mpUIScreen.SetWounds(mpPlayer.mnWounds,mpPlayer.mnWoundsMax);

			if (Wounds <= 0)
			{
				CGameManager.ExitGame("EndGame_Wounds");
			}
		}
	}

	/// <summary>
	/// Clamped to 1..18; lowering it does not change current wounds until Wounds is next set.
	/// </summary>
	public int WoundsMax { get { return mpPlayer.mnWoundsMax; } set { mpPlayer.mnWoundsMax = Mathf.Clamp(value,1,18); mpUIScreen.SetWounds(mpPlayer.mnWounds,mpPlayer.mnWoundsMax); } }

	/// <summary>
	/// Update's GS_StatRolls branch sets properties by name from the stat table, so renaming this
	/// or another stat property breaks its entry. This setter also fills current wounds to the new
	/// maximum.
	/// </summary>
	public int InitialWoundsMax
	{
		set
		{
			// Will be this way first time.
			mpPlayer.mnWoundsMax = Mathf.Clamp(value,1,18);
			mpPlayer.mnWounds = mpPlayer.mnWoundsMax;
			mpUIScreen.SetWounds(mpPlayer.mnWounds,mpPlayer.mnWoundsMax);
		}
	}

	public int Reflex
	{
		get { return mpPlayer.mnReflex; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnReflex = Mathf.Clamp(value,6,12);
			mpUIScreen.SetReflex(mpPlayer.mnReflex);
		}
	}

	public int Marksman
	{
		get { return mpPlayer.mnMarksman; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnMarksman = Mathf.Clamp(value,-2,3);
			mpUIScreen.SetMarksman(mpPlayer.mnMarksman);
		}
	}
	public int InitialMarksman
	{
		set
		{
			// Will be this way first time.
			mpPlayer.mnMarksman = Mathf.Clamp(CStatsManager.GetMarksmanValueFromDice(value),-2,3);
			mpUIScreen.SetMarksman(mpPlayer.mnMarksman);
		}
	}

	public int HtH
	{
		get { return mpPlayer.mnHtH; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnHtH = Mathf.Clamp( value,7,13);
			mpUIScreen.SetHtH(mpPlayer.mnHtH);
		}
	}

	public int Endurance { get { return mpPlayer.mnEndurance; } set { mpPlayer.mnEndurance = Mathf.Clamp(value,1,30); mpUIScreen.SetEndurance(mpPlayer.mnEndurance); } }

	public int Poison
	{
		get { return mpPlayer.mnPoison; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnPoison = Mathf.Clamp(value,0,mpPlayer.mnEndurance);
			mpUIScreen.SetPoison(mpPlayer.mnPoison, mpPlayer.mnEndurance);

			if (Poison >= mpPlayer.mnEndurance)
			{
				CGameManager.ExitGame("EndGame_Venom");
			}
		}
	}

	public int Radiation
	{
		get { return mpPlayer.mnRadiation; }
		set
		{
			// Set value, then convert back to the contained range.
			mpPlayer.mnRadiation = Mathf.Clamp(value,0,mpPlayer.mnEndurance);
			mpUIScreen.SetRadiation(mpPlayer.mnRadiation, mpPlayer.mnEndurance);

			if (Radiation >= mpPlayer.mnEndurance)
			{
				CGameManager.ExitGame("EndGame_Radiation");
			}
		}
	}

	public int GameTime
	{
		get { return mpPlayer.mnCurrentTime; }
		set
		{
			// No clamp here; ReduceTime tests for zero itself.
			mpPlayer.mnCurrentTime = value;
			mpUIScreen.SetTime(mpPlayer.mnCurrentTime);
		}
	}

	public int Score
	{
		get { return mpPlayer.mnScore; }
		set
		{
			mpPlayer.mnScore = value;
			Debug.Log(mpPlayer.mnScore);
		}
	}

	/// <summary>
	/// Returns the player's own list, so adding or removing through it changes the player record
	/// directly.
	/// </summary>
	public List<WeaponInfo> Equipment { get { return mpPlayer.mpEquipment; } }

	public int EquipmentPoints { get { return mpPlayer.mnEquipmentPoints; } set { mpPlayer.mnEquipmentPoints = value; } }

	public int InitialSkill
	{
		get { return (int)mpPlayer.meSkill; }
		set
		{
			// The roll maps to the enum by position: a roll of 1 gives the first skill, a roll of
			// 3 the third.
			mpPlayer.meSkill = (ESkillType)(value - 1);
			mpUIScreen.SetSkill(mpPlayer.meSkill.ToString());
			mpMessageBox.SetText(CLocalisationManager.GetText("CharCreation_" + mpPlayer.meSkill.ToString()));
		}
	}
	public ESkillType Skill
	{
		get { return mpPlayer.meSkill; }
		set
		{
			mpPlayer.meSkill = value;
			mpUIScreen.SetSkill(mpPlayer.meSkill.ToString());
		}
	}
	#endregion

	#region Unique HtH property.
	public int HtHModifier
	{
		get { return mnHtHModifier; }
		set
		{
			mnHtHModifier = value;
			if (mnHtHModifier == 0)
			{
				mpUIScreen.SetHtHModifier(0);
			}
			else
			{
				mpUIScreen.SetHtHModifier(mnHtHModifier);
			}
		}
	}
	#endregion

	#region Simply Game Logic - Exiting and Bypassing.
	/// <summary>
	/// Set by the ExitBuilding effect; a negative value lets the end-card buttons offer leaving the
	/// building.
	/// </summary>
	public int ExitRounds { get { return mpPlayer.mnExitRounds; } set { mpPlayer.mnExitRounds = value; } }

	/// <summary>
	/// Cards still to pass through a secret passage; while nonzero, a bypass action is offered
	/// before a card is turned.
	/// </summary>
	public int BypassRounds { get { return mpPlayer.mnBypassRounds; } set { mpPlayer.mnBypassRounds = value; } }

	public bool CardsRevealed { get { return mpPlayer.mbRevealed; } set { mpPlayer.mbRevealed = value; } }
	#endregion

	/// <summary>
	/// Starts a new player record; InitialiseGame must follow before Update runs.
	/// </summary>
	public void CreateGame(EGameDifficulty gameDifficulty)
	{
		mpPlayer = new PlayerStats();
		mpPlayer.CreatePlayer(gameDifficulty);
	}

	public void LoadGame(PlayerStats playerStats)
	{
		// A loaded record is passed through PlayerStats' copy constructor.
		mpPlayer = new PlayerStats(playerStats);
	}

	/// <summary>
	/// Binds scene objects and overlays, chooses decks from the player record and starts the state
	/// machine. The lists are created before GameState is assigned because the entry code reads
	/// them.
	/// </summary>
	public void InitialiseGame(bool bGameLoaded)
	{
		mpBoardPanel = GameObject.FindWithTag("HideBoard");
		mpDice = GameObject.Find("Object_DiceRoll").transform;

		CUIManager.ShowOverlay("MessageBox",-1);
		mpMessageBox = CUIManager.GetOverlay("MessageBox").GetComponent<CMessageBoxOverlay>();
		mlDestroyEquip = new List<WeaponInfo>();
		mlWanderingChecks = new List<StatsCardBase>();
		mlCurrentCombat = new List<StatsCardBase>();
		mpCurrentCombat = null;
		
		mpHouseCard = GameObject.Find("UI Root (2D)").transform.FindChild("Card_House_Parent").gameObject.GetComponent<HouseCard>();
		mpHouseCard.Initialise();
		mpHouseCard.gameObject.SetActive(false);
		mpCardAnimation = mpHouseCard.transform.FindChild("HouseCard").GetComponent<Animation>();
		mpUIScreen = CUIManager.GetOverlay("UIScreen").GetComponent<CUIScreen>();		
		mpUIScreen.SetTime(GameTime);
		mpUIScreen.ClearStatHighlights();
		
		// If the player has a second deck, swap to it here and set pDeck if it was left with cards.
		if (mpPlayer.mbSecondDeck)
		{
			// Loading into the second deck treats the first deck's discard as the other deck.
			mlOtherDeck = CGameManager.mHouseDeckDiscard1;
			mlCurrentDeck = CGameManager.mHouseDeck2;
			mlCurrentDiscard = CGameManager.mHouseDeckDiscard2;
			Debug.Log("Starting at deck 2");
		}
		else
		{
			mlOtherDeck = CGameManager.mHouseDeck2;
			mlCurrentDeck = CGameManager.mHouseDeck1;
			mlCurrentDiscard = CGameManager.mHouseDeckDiscard1;
			Debug.Log("Starting at deck 1");
		}
		
		// Reset all private variables here.
		mbNewRound = false;
		mpCurrentItem = null;
		mpTrapItem = null;
		mdProcessRoll = null;
		mnEnemyVar = 0;
		mnPlayerVar = 0;
		mnDeathDelayed = 0;
		mnWaitTime = 0;
		meItemUsage = EItemUseage.IU_None;
		
		CSoundManager.StopMusic("Music_Title");
		
		if(bGameLoaded)
		{
			mbTutorialActive = false;
			CUIManager.GetScreen("Pause").GetComponent<CPauseScreen>().IsSaveEnabled = true;
			mpUIScreen.SetEndurance(Endurance);
			mpUIScreen.SetMarksman(Marksman);
			mpUIScreen.SetReflex(Reflex);
			mpUIScreen.SetHtH(HtH);
			mpUIScreen.SetWounds(Wounds,WoundsMax);
			Skill = mpPlayer.meSkill;
			
			// Music follows the clock bands that ReduceTime uses: above 90, above 60, above 30,
			// else the last track. Example: a save made at time 75 starts Music_Game_02.
			if (GameTime > 90)
			{
				// Default starting music, Music Changes when time reaches 90.
				LastMusic = NextMusic = "Music_Game_01";
			}
			else if (GameTime > 60)
			{
				LastMusic = NextMusic = "Music_Game_02";
			}
			else if (GameTime > 30)
			{
				LastMusic = NextMusic = "Music_Game_03";
			}
			else
			{
				LastMusic = NextMusic = "Music_Game_04";
			}
			
			CSoundManager.PlayMusic(NextMusic);
			mpUIScreen.SetPoison(Poison, Endurance);
			mpUIScreen.SetRadiation(Radiation, Endurance);
			mpUIScreen.SetTime(GameTime);
			mpUIScreen.SetEndurance(Endurance);
			
			Transform pCenter = GameObject.Find("UI Root (2D)").transform.FindChild("BoardPanel").FindChild("Background").FindChild("Anchor - Center");
			pCenter.FindChild("DiceBoxCharacterCreation").gameObject.SetActive(false);
			pCenter.FindChild("DiceBoxGameplay").gameObject.SetActive(true);
			mpHouseCard.gameObject.SetActive(true);
			// A loaded game skips creation and deals the top card of the saved deck.
			GameState = EGameState.GS_SetCard;
		}
		else
		{
			// Play the default music.
			LastMusic = NextMusic = "Music_Game_01";
			CSoundManager.PlayMusic(NextMusic);
			// A new game clears tutorial progress and goes through character creation.
			CGameManager.ResetTutorials();
			mbTutorialActive = CGameManager.mbReplayTutorial;
			mpHouseCard.mpHighlight.SetActive(false);
			CUIManager.GetScreen("Pause").GetComponent<CPauseScreen>().IsSaveEnabled = false;
			GameState = EGameState.GS_Initialise;
		}
	}
	
	/// <summary>
	/// Called once a frame. It advances states that wait for a click, a selection, a timer or an
	/// animation; states whose entry code does all the work are left alone.
	/// </summary>
	public void Update()
	{
		try
		{
			// SetMusic only changes NextMusic, so the new track starts once the current one has
			// stopped playing.
			if (LastMusic != null && !CSoundManager.IsMusicPlaying(LastMusic))
			{
				CSoundManager.PlayMusic(NextMusic);
				LastMusic = NextMusic;
			}

			switch (meGameState)
			{
			case EGameState.GS_Initialise:
			case EGameState.GS_StatStart:
			case EGameState.GS_StatEnd:
			{}
				break;
			case EGameState.GS_PreAction:
			{
				// A left click is ray cast from the UI camera; only a hit on this house card turns
				// it.
				if(Input.GetMouseButtonDown(0))
				{
					Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
					RaycastHit rayHit;
					
					if(Physics.Raycast(ray, out rayHit, float.PositiveInfinity))
					{
						HouseCard hit = rayHit.collider.gameObject.GetComponent<HouseCard>();
						
						if(hit == mpHouseCard)
						{
							GameState = EGameState.GS_TurnCard;
						}
					}
				}
			}
				break;
			case EGameState.GS_Responce:
			{

			}
				break;
			case EGameState.GS_Ranged:
			{
				if (mpCurrentItem != null)
				{
					mbRangedAvailable = false;
					mbHideAvailable = false;
					GameState = EGameState.GS_StartReflex;
				}
			}
				break;
			case EGameState.GS_Melee:
			{
				// Skip this step if no active items can be used.
				if (CGameManager.GetCards("Melee", string.Empty, "Active").Count == 0 || mpCurrentItem != null)
				{
					// Reached once a weapon is picked, or at once when there is no active melee
					// card to pick.
					mbRangedAvailable = false;
					mbHideAvailable = false;
					GameState = EGameState.GS_EnemyMelee;
				}
			}
				break;
			case EGameState.GS_LuckyShot:
			{
				if (mpCurrentItem != null)
				{
					GameState = EGameState.GS_StartLucky;
				}
			}
				break;
			case EGameState.GS_TrapTool:
			{
				if (mpCurrentItem != null)
				{
					WeaponInfo pItem = mpCurrentItem;
					ClearActionButtons();
					mbHideAvailable = false;
					int nRetVal;
					// Active effects valid for the house card's type are applied; AvoidTrap among
					// them changes the state itself.
					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						nRetVal = 0;

						if (CGameManager.IsValidEffect(pEffect, mpHouseCard.mpStatsCard.Type, string.Empty, string.Empty, "Active"))
						{
							ApplyEffect(pEffect, ref nRetVal);
						}
					}
					mpCurrentItem = null;
				}
			}
				break;
			case EGameState.GS_MeleeTool:
			{
				if (mpCurrentItem != null)
				{
					WeaponInfo pItem = mpCurrentItem;
					mbRangedAvailable = false;
					mbHideAvailable = false;

					int nRetVal = 0;
					bool bCancel = false;
					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						if (pEffect.IAbility == "Active")
						{
							// Any active effect returning true marks the combatant as beaten; the
							// item is spent and its effect shown in both cases.
							if (ApplyEffect(pEffect, ref nRetVal) && !bCancel)
							{
								bCancel = true;
							}
						}
					}

					UseItem(pItem);
					CGameManager.InstantiateEffect(pItem.mpEquipment.EquipmentFX);
					
					if(pItem.mpEquipment.Sound != string.Empty)
					{
						CSoundManager.PlaySFX(pItem.mpEquipment.Sound);
					}
					
					if (bCancel)
					{
						DestroyCombatCard();
					}
					else
					{
						GameState = EGameState.GS_Responce;
					}
					mpCurrentItem = null;
				}
			}
				break;
			case EGameState.GS_Item:
			{
				if (mpCurrentItem != null)
				{
					WeaponInfo pItem = mpCurrentItem;
					mbHideAvailable = false;
					// Reset before the effects so their outcome can be read below.
					meItemUsage = EItemUseage.IU_None;

					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						int nRetVal = 0;

						// Back is for adjustment to cards, active used for room bound items
						if( CGameManager.IsValidEffect(pEffect, mpHouseCard.mpStatsCard.Type, string.Empty, string.Empty, "Back") ||
						    CGameManager.IsValidEffect(pEffect, mpHouseCard.mpStatsCard.CardBack, string.Empty, string.Empty, "Active") )
						{
							// Effects marked Back apply against the card's type, Active ones
							// against its back name.
							ApplyEffect(pEffect, ref nRetVal);
						}
					}

					// Check for SFX needring to be played, for removing traps, item becomes self destructive after use.!
					if (pItem.mpEquipment.Sound != string.Empty)
					{
						CSoundManager.PlaySFX(pItem.mpEquipment.Sound);
					}

					// Need to check the status of the item usage.
					if (meItemUsage == EItemUseage.IU_Succeed)
					{
						// On success the item is spent, time passes, the card flips and the
						// combatant is ended; the break skips the UseItem below, so the item is
						// spent only once.
						UseItem(pItem);
						CGameManager.InstantiateEffect(pItem.mpEquipment.EquipmentFX);
						ReduceTime(1);
						FlipCard();
						DestroyCombatCard();
						break;
					}
					else if(meItemUsage == EItemUseage.IU_Used)
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemUsed"));
						GameState = EGameState.GS_PreAction;
					}
					else if(meItemUsage == EItemUseage.IU_Failed)
					{
						ReduceTime(1);
						GameState = EGameState.GS_PreAction;
					}

					// Reached for the used, failed and unset outcomes.
					UseItem(pItem);
					mpCurrentItem = null;
				}
			}
				break;
			case EGameState.GS_LoseEquipment:
			{
				if (mpCurrentItem != null)
				{
					WeaponInfo pDestroy = mpCurrentItem;
					
					Equipment.Remove(pDestroy);
					
					if (mpCurrentCombat.Identifier == "Agent03")
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemLostChaosAgent").Replace("%items", CLocalisationManager.GetText(pDestroy.mpEquipment.Name)));
					}
					
					CSoundManager.PlaySFX("SFX_Item_Broken");
					
					// After an item is lost the fight goes on, through a lucky-shot offer if one
					// is open and a ranged card fits.
					if(mbLuckyAvailable && CGameManager.GetCards("Ranged", mpCurrentCombat.Type).Count > 0)
					{
						GameState = EGameState.GS_ResponceLucky;
					}
					else
					{
						NewCombatRound();
					}

					mpCurrentItem = null;
				}
			}
				break;
			case EGameState.GS_AttachCATS:
			{
				if (mpCurrentItem != null)
				{
					WeaponInfo pAttach = mpCurrentItem;
					WeaponInfo pCATS = Equipment.Find(e => e.mpEquipment.Name == "Item_CATS_Name");

					// The CATS item is found by name; if it is gone nothing is attached, but play
					// still moves on to meTargetState.
					if (pCATS != null)
					{
						pAttach.mbCats = true;
						UseItem(pCATS);
					}

					mpCurrentItem = null;
					GameState = meTargetState;
				}
			}
				break;
			case EGameState.GS_SelectEnemy:
			{
				if (mpCurrentCombat != null)
				{
					mpHouseCard.SetCardData(mpCurrentCombat, mbCardIsEscapeable, true);

					// Effect re-initialised for new enemy.
					if (mpCurrentCombat.Class == "Enemy")
					{
						// The drawn card's encounter effects already ran in GS_Timer, so only
						// added combatants get them here.
						if (mpCurrentCombat != mpCurrentCard)
						{
							StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

							if (pEnemy.EncounterEffects != null)
							{
								foreach (CombatEffect pEffect in pEnemy.EncounterEffects)
								{
									ApplyCombatEffect(pEffect);
								}
							}
						}
					}

					GameState = EGameState.GS_Responce;
				}
			}
				break;
			case EGameState.GS_DumpItem:
			{
				if (mpCurrentItem != null)
				{
					Equipment.Add(mpCurrentItem);
					mpCurrentItem = null;
					DestroyCombatCard();
				}
			}
				break;
			case EGameState.GS_DumpRefil:
			{
				if (mpCurrentItem != null)
				{
					mpCurrentItem.mnWeaponUses = mpCurrentItem.mpEquipment.Uses;
					mpCurrentItem = null;
					DestroyCombatCard();
				}
			}
				break;
			case EGameState.GS_DumpSpare:
			{
				if (mpCurrentItem != null)
				{
					mpCurrentItem.mnClips++;
					mpCurrentItem = null;
					DestroyCombatCard();
				}
			}
				break;
			case EGameState.GS_ExitRefill:
			{
				if (mpCurrentItem != null)
				{
					mpCurrentItem.mnWeaponUses = mpCurrentItem.mpEquipment.Uses;
					// Refilling or adding a clip on the way in costs two equipment points, the
					// amount SetActionButtons checks before offering either.
					EquipmentPoints -= 2;
					mpCurrentItem = null;
					GameState = EGameState.GS_EnterBuilding;
				}
			}
				break;
			case EGameState.GS_ExitSpare:
			{
				if (mpCurrentItem != null)
				{
					mpCurrentItem.mnClips++;
					EquipmentPoints -= 2;
					mpCurrentItem = null;
					GameState = EGameState.GS_EnterBuilding;
				}
			}
				break;
			case EGameState.GS_RestReload:
			{
				if (mpCurrentItem != null)
				{
					// A reload spends one clip, restores full uses and takes a time unit, which
					// can bring a wandering zombie.
					mpCurrentItem.mnClips--;
					mpCurrentItem.mnWeaponUses = mpCurrentItem.mpEquipment.Uses;
					mpCurrentItem = null;
					
					ReduceTime(1);
					if (WanderingZombie())
					{
						AddWanderingZombie();
						GameState = EGameState.GS_Responce;
					}
					else
					{
						GameState = EGameState.GS_EndCard;
					}
				}
			}
				break;

			#region Combat
			// Enemy Attacks.
			case EGameState.GS_EnemyMelee:
			{
				// The enemy's roll stays on screen for mfTimer seconds before the melee
				// comparison.
				mfTimer -= Time.deltaTime;
				
				if (mfTimer <= 0)
				{
					GameState = EGameState.GS_StartMelee;
				}
			}
				break;
			case EGameState.GS_AttackMelee:
			{
				mfTimer -= Time.deltaTime;
				
				if (mfTimer <= 0 && mdProcessRoll != null)
				{
					// Remove Extra stat bonus after.
					HtHModifier = 0;

					mdProcessRoll();
					mdProcessRoll = null;
				}
			}
				break;
			case EGameState.GS_StatRolls:
			{
				mfTimer -= Time.deltaTime;
				
				if (mfTimer <= 0)
				{
					// Reflection sets the CGame property named by the entry's "var" string, so
					// stat entries and property names must match.
					GetType().GetProperty(mpPlayer.mlStats[mnStatVar]["var"]).SetValue(this, mnPlayerVar, null);
					
					// The skill roll also adds the skill to the player and shows its text.
					if(mpPlayer.mlStats[mnStatVar]["var"] == "InitialSkill")
					{
						mpPlayer.AddSkill(mpPlayer.meSkill);
						mpMessageBox.SetText(CLocalisationManager.GetText("CharCreation_" + mpPlayer.meSkill.ToString()));
					}
					
					mnStatVar ++;
					GameState = EGameState.GS_RollEnd;
				}
			}
				break;
			case EGameState.GS_AttackReflex:
			{
				mfTimer -= Time.deltaTime;
				
				if (mfTimer <= 0 && mdProcessRoll != null)
				{
					mdProcessRoll();
					mdProcessRoll = null;
				}
			}
				break;
			case EGameState.GS_AttackMarksman:
			case EGameState.GS_AttackRoll:
			{
				mfTimer -= Time.deltaTime;
				
				// mpCurrentItem is cleared when the wait ends, whether or not an outcome was
				// queued.
				if (mfTimer <= 0)
				{
					if (mdProcessRoll != null)
					{
						mdProcessRoll();
						mdProcessRoll = null;
					}
					mpCurrentItem = null;
				}
			}
				break;
			case EGameState.GS_AttackLucky:
			{
				mfTimer -= Time.deltaTime;
				
				if (mfTimer <= 0)
				{
					// LuckyAttack runs on each frame once the timer is spent, until it moves the
					// state on.
					LuckyAttack();
				}
			}
				break;
			#endregion

			case EGameState.GS_AttackEffect:
			{
				if (mbAnimationEnded)
				{
					mbAnimationEnded = false;

					if (mdProcessRoll != null)
					{
						mdProcessRoll();
						mdProcessRoll = null;
					}
				}
			}
				break;

			case EGameState.GS_EndCard:
			{
				// Apply effect if one is left over
				if (mpCurrentItem != null)
				{
					// A chosen item left over in GS_EndCard has its active effects applied; it is
					// spent and cleared only if one of them returns true.
					WeaponInfo pWeaponLeftOver = mpCurrentItem;
					int nRetVal = 0;
					bool bUsed = false;

					foreach (CardEffect pEffect in pWeaponLeftOver.mpEquipment.CardEffects)
					{
						if (pEffect.IAbility == "Active")
						{
							if (ApplyEffect(pEffect, ref nRetVal) && !bUsed)
							{
								bUsed = true;
							}
						}
					}

					// Flag the use of the item
					if (bUsed)
					{
						UseItem(pWeaponLeftOver);
						mpCurrentItem = null;
					}
				}
			}
				break;

			default: { } break;
			}
		}
		catch (Exception e)
		{
			// An exception in one frame's step is logged, and the next frame polls the same state
			// again.
			Debug.Log("Exiting From Catch " + e);
		}
	}
	
	/// <summary>
	/// Restores normal time scale and hides every overlay.
	/// </summary>
	public void ClearGameplay()
	{
		// Make sure game is running.
		Time.timeScale = 1;
		
		// Clean up overlays
		CUIManager.HideAllOverlays();
	}

	public void ClearActionButtons()
	{
		mpUIScreen.SetActions(EActionType.AT_None, EActionType.AT_None, EActionType.AT_None, EActionType.AT_None, false);
	}

	/// <summary>
	/// Builds the action list for the current state; every case jumps to default, which pads the
	/// list with AT_None to four entries and sends the first four to the UI screen, so a fifth
	/// action is not shown.
	/// </summary>
	public void SetActionButtons()
	{
		List<EActionType> lActions = new List<EActionType>();

		switch (GameState)
		{
			#region Startup
			case EGameState.GS_Initialise:
			{
				lActions.Add(EActionType.AT_RollEnd);
			}
			goto default;

			case EGameState.GS_StatStart:
			{
				lActions.Add(EActionType.AT_StatRoll);
			}
			goto default;

			case EGameState.GS_RollEnd:
			{
				lActions.Add(EActionType.AT_RollEnd);
			}
			goto default;

			case EGameState.GS_StatEnd:
			{
				lActions.Add(EActionType.AT_StatEquipment);
			}
			goto default;

			case EGameState.GS_InitEnd:
			{
				lActions.Add(EActionType.AT_StatEquipment);
				lActions.Add(EActionType.AT_InitEnd);
			}
			goto default;
			#endregion


			#region Encounter
			case EGameState.GS_PreAction:
			{
				if (BypassRounds > 0)
				{
					lActions.Add(EActionType.AT_Bypass);
				}

				// Check for a detection item, to make a flash effect.
				List<WeaponInfo> lDetect = new List<WeaponInfo>();
				// A detection effect plays for the first Back item that has one, before the
				// back-name items are added.
				lDetect.AddRange(CGameManager.GetCards("Item", mpCurrentCombat.Type, "Back"));

				if (lDetect.Count > 0)
				{
					for (int i = 0; i < lDetect.Count; i++)
					{
						if (lDetect[i].mpEquipment.DetectionFX != null)
						{
							CGameManager.InstantiateEffect(lDetect[i].mpEquipment.DetectionFX);
							break;
						}
					}
				}

				lDetect.AddRange(CGameManager.GetCardsFromBack("Item", mpCurrentCombat.CardBack));

				// Skipping items cannot pass the Darkness card, and non-trap skips cannot pass a trap.
				if (mpCurrentCard.Identifier == "Darkness01")
				{
					// Same filters as GS_Item, so the Item button appears only if the selection
					// list will be non-empty.
					lDetect.RemoveAll(e => e.mpEquipment.CardEffects.Find(f => f.IType == "SkipCard" || f.IType == "SkipNonTrap") != null);
				}
				else if (mpCurrentCard.Class == "Trap")
				{
					lDetect.RemoveAll(e => e.mpEquipment.CardEffects.Find(f => f.IType == "SkipNonTrap") != null);
				}

				if (lDetect.Count > 0)
				{
					lActions.Add(EActionType.AT_Item);
				}

				if (mpCurrentCombat.CardBack == "Elevator" && mpPlayer.meSkill == ESkillType.ST_Climbing)
				{
					lActions.Add(EActionType.AT_Climb);
				}
			}
			goto default;

			case EGameState.GS_ResponceLucky:
			{
				lActions.Add(EActionType.AT_Continue);
				lActions.Add(EActionType.AT_Lucky);
			}
			goto default;

			case EGameState.GS_Responce:
			{
				// Enemy
				if (mpCurrentCombat.Class == "Enemy")
				{
					StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
					
					// mnRound counts rounds on this card. From the second round Escape may be
					// offered; in the first, Hide may be, and the tool option is withheld against
					// slime.
					if (mnRound >= 1)
					{
						if (mbRangedAvailable && CGameManager.GetCards("Ranged", pEnemy.Type).Count > 0)
						{
							lActions.Add(EActionType.AT_Ranged);
						}
						
						lActions.Add(EActionType.AT_Melee);

						if(CGameManager.GetCards("MeleeTool", pEnemy.Type).Count > 0)
						{
							lActions.Add(EActionType.AT_MeleeTool);
						}

						// Escape needs the card to allow it and either an AutoEscape effect or no
						// rounds of escape block left.
						if (mbAutoEscape || mnRoundsEscapeDisabled == 0)
						{
							if (mbCardIsEscapeable)
							{
								lActions.Add(EActionType.AT_Escape);
							}
						}
					}
					else
					{
						if (mbRangedAvailable && CGameManager.GetCards("Ranged", pEnemy.Type).Count > 0)
						{
							lActions.Add(EActionType.AT_Ranged);
						}

						lActions.Add(EActionType.AT_Melee);

						if (mpCurrentCombat.Type != "Slime" && CGameManager.GetCards("MeleeTool", pEnemy.Type).Count > 0)
						{
							lActions.Add(EActionType.AT_MeleeTool);
						}

						// Hiding needs no active bypass, the per-card hide flag, an enemy without
						// hide immunity and the hiding skill.
						if (BypassRounds == 0 && mbHideAvailable && !pEnemy.HideImmunity && mpPlayer.meSkill == ESkillType.ST_Hiding)
						{
							lActions.Add(EActionType.AT_Hide);
						}
					}
				}
				// Trap
				else if (mpCurrentCombat.Class == "Trap")
				{
					StatsTrap pTrap = (StatsTrap)mpCurrentCombat;

					switch(mpCurrentCombat.Type)
					{
						case "Door":
						{
							lActions.Add(EActionType.AT_Retrace);

							if(CGameManager.GetCards("TrapTool", pTrap.Type).Count > 0)
							{
								lActions.Add(EActionType.AT_TrapTool);
							}

							if(CGameManager.GetCards("Ranged", "Door").Count > 0)
							{
								lActions.Add(EActionType.AT_Ranged);
							}
						}
						break;

						case "Chasm":
						{
							if(CGameManager.GetCards("TrapTool", pTrap.Type).Count > 0)
							{
								lActions.Add(EActionType.AT_TrapTool);
							}

							if (mpPlayer.meSkill == ESkillType.ST_Climbing)
							{
								lActions.Add(EActionType.AT_Climb);
							}

							// With no tool and no climbing skill the chasm cannot be crossed, and
							// only leaving the building is offered.
							if (lActions.Count == 0)
							{
								mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ChasmFail"));
								lActions.Add(EActionType.AT_ExitBuilding);
							}
						}
						break;

						default:
						{
							// Player must attempt to save themselves
							lActions.Add(EActionType.AT_Continue);

							if (CGameManager.GetCards("TrapTool", pTrap.Type).Count > 0)
							{
								lActions.Add(EActionType.AT_TrapTool);
							}
						}
						break;
					}
				}
				// Clear, Empty or Dump
				else
				{
					switch (mpCurrentCombat.Identifier)
					{
						case "Clear01":
						case "Clear02":
						case "Empty01":
						case "Empty02":
						case "Empty03":
						case "Secret01":
						{
							lActions.Add(EActionType.AT_Continue);
						}
						break;

						// FirstAid always gets the medikit, no checks - Item cannot be blocked.
						case "FirstAid01":
						{
							lActions.Add(EActionType.AT_Continue);
						}
						break;

						case "Dump01":
						case "Dump02":
						case "Dump03":
						{
							// New dump items are offered while fewer than 13 items are carried and
							// the catalogue has one of the dump's code not already owned; the G
							// dump also requires owning no G item at all.
							if (Equipment.Count < 13)
							{
								if (mpCurrentCombat.Identifier == "Dump01")
								{
									List<StatsEquipmentBase> lDump = CStatsManager.GetEquipment.FindAll(e => e.Code == "D" && Equipment.Find(f => f.mpEquipment == e) == null);
									if (lDump.Count > 0)
									{
										lActions.Add(EActionType.AT_DumpItem);
									}
								}
								else if (mpCurrentCombat.Identifier == "Dump02")
								{
									List<StatsEquipmentBase> lDump = CStatsManager.GetEquipment.FindAll(e => e.Code == "C" && Equipment.Find(f => f.mpEquipment == e) == null);
									if (lDump.Count > 0)
									{
										lActions.Add(EActionType.AT_DumpItem);
									}
								}
								else if (mpCurrentCombat.Identifier == "Dump03")
								{
									if (Equipment.Find(e => e.mpEquipment.Code == "G") == null)
									{
										List<StatsEquipmentBase> lDump = CStatsManager.GetEquipment.FindAll(e => e.Code == "G" && Equipment.Find(f => f.mpEquipment == e) == null);
										if (lDump.Count > 0)
										{
											lActions.Add(EActionType.AT_DumpItem);
										}
									}
								}
							}

							List<WeaponInfo> lClip = Equipment.FindAll(e => e.mpEquipment.CATS == true);
							if (lClip.Count > 0)
							{
								lActions.Add(EActionType.AT_DumpClip);
							}

							List<WeaponInfo> lRefill = Equipment.FindAll(e => e.mpEquipment.Discard == false && e.mnWeaponUses != e.mpEquipment.Uses);
							if (lRefill.Count > 0)
							{
								lActions.Add(EActionType.AT_DumpRefil);
							}
							else if(lActions.Count == 0)
							{
								// Continue appears only when no dump action was added.
								lActions.Add(EActionType.AT_Continue);
							}
						}
						break;
					}
				}
			}
			goto default;
			#endregion


			#region Actions
			case EGameState.GS_StartReflex:
			{
				lActions.Add(EActionType.AT_StartReflex);
			}
			goto default;

			case EGameState.GS_StartMarksman:
			{
				lActions.Add(EActionType.AT_StartMarksman);
			}
			goto default;

			case EGameState.GS_AutoMarksman:
			{
				lActions.Add(EActionType.AT_AutoMarksman);
			}
			goto default;

			case EGameState.GS_StartMelee:
			{
				lActions.Add(EActionType.AT_StartMelee);
			}
			goto default;

			case EGameState.GS_AutoMelee:
			{
				lActions.Add(EActionType.AT_AutoMelee);
			}
			goto default;

			case EGameState.GS_StartLucky:
			{
				lActions.Add(EActionType.AT_StartLucky);
			}
			goto default;

			case EGameState.GS_EndCard:
			{
				WeaponInfo pLaser = Equipment.Find(e => e.mpEquipment.Name == "Item_LaserLance_Name");

				// Without a laser lance, leaving replaces ending the turn once ExitRounds is
				// negative; with one, leaving is added only when the lance has neither uses nor
				// clips.
				if (pLaser == null)
				{
					if (ExitRounds < 0)
					{
						lActions.Add(EActionType.AT_ExitBuilding);
					}
					else
					{
						lActions.Add(EActionType.AT_EndTurn);
					}
				}
				else
				{
					lActions.Add(EActionType.AT_EndTurn);
					if (ExitRounds < 0 && pLaser.mnWeaponUses == 0 && pLaser.mnClips == 0)
					{
						lActions.Add(EActionType.AT_ExitBuilding);
					}
				}

				// If the player has only heal cards and already has max wounds, he can't do anything - Apply Heal mode if that's the case.
				List<WeaponInfo> lClear = CGameManager.GetCards("Clear");
				// At full wounds, clear items with a Heal effect are dropped from the count.
				if(Wounds == WoundsMax)
				{
					lClear = CGameManager.RemoveCardsWithEffect(lClear, "Heal");
				}

				if (lClear.Count > 0)
				{
					lActions.Add(EActionType.AT_ClearItem);
				}

				List<WeaponInfo> lReload = Equipment.FindAll(e => e.mnClips > 0 && e.mnWeaponUses != e.mpEquipment.Uses);
				if (lReload.Count > 0)
				{
					lActions.Add(EActionType.AT_ReloadWeapon);
				}

				// Wait action.
				lActions.Add(EActionType.AT_Wait);
			}
			goto default;

			case EGameState.GS_TutorialConfirm:
			{
				lActions.Add(EActionType.AT_TutorialConfirm);
			}
			goto default;

			// Player must reselect encounter since multiple encounters avaliable.
			case EGameState.GS_SelectEnemy:
			{
				lActions.Add(EActionType.AT_SelectEnemy);
			}
			goto default;
			#endregion

			case EGameState.GS_ExitBuilding:
			{
				lActions.Add(EActionType.AT_GameEquipment);
				CEquipmentScreen pEquipmentScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();

				// Two points left after the current selection cost unlock the clip and refill
				// options; the bare block that adds AT_InitEnd runs in every case.
				if (EquipmentPoints - pEquipmentScreen.CurrentCost >= 2)
				{
					List<WeaponInfo> lClip = Equipment.FindAll(e => e.mpEquipment.CATS == true);
					if (lClip.Count > 0)
					{
						lActions.Add(EActionType.AT_ExitClip);
					}

					List<WeaponInfo> lRefill = Equipment.FindAll(e => e.mpEquipment.Discard == false && e.mnWeaponUses != e.mpEquipment.Uses);
					if (lRefill.Count > 0)
					{
						lActions.Add(EActionType.AT_ExitRefill);
					}
					{
						lActions.Add(EActionType.AT_InitEnd);
					}
				}
				else
				{
					lActions.Add(EActionType.AT_InitEnd);
				}
			}
			goto default;

			case EGameState.GS_EnterBuilding:
			{
				lActions.Add(EActionType.AT_GameEquipment);
				CEquipmentScreen pEquipmentScreen = CUIManager.GetScreen("Equipment").GetComponent<CEquipmentScreen>();

				if (EquipmentPoints - pEquipmentScreen.CurrentCost >= 2)
				{
					List<WeaponInfo> lClip = Equipment.FindAll(e => e.mpEquipment.CATS == true);
					if (lClip.Count > 0)
					{
						lActions.Add(EActionType.AT_ExitClip);
					}

					List<WeaponInfo> lRefill = Equipment.FindAll(e => e.mpEquipment.Discard == false && e.mnWeaponUses != e.mpEquipment.Uses);
					if (lRefill.Count > 0)
					{
						lActions.Add(EActionType.AT_ExitRefill);
					}
					{
						lActions.Add(EActionType.AT_InitEnd);
					}
				}
				else
				{
					lActions.Add(EActionType.AT_InitEnd);
				}
			}
			goto default;

			default:
			{
				while(lActions.Count < 4)
				{
					lActions.Add(EActionType.AT_None);
				}
				mpUIScreen.SetActions(lActions[0], lActions[1], lActions[2], lActions[3], mbTutorialActive);
			}
			break;
		}
	}

	/// <summary>
	/// Begins the next round of a fight: delayed deaths tick, the Darkness may spread poison, time
	/// passes, and the player is asked to respond again.
	/// </summary>
	private void NewCombatRound()
	{
		// Safe check.
		if (CGameManager.mpGame != null)
		{
			// Analyse poisoning.
			if (mnDeathDelayed > 0)
			{
				// When the countdown reaches zero the combatant is ended instead of a new round
				// starting.
				mnDeathDelayed--;
				if(mnDeathDelayed == 0)
				{
					DestroyCombatCard();
					mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_PoisonComplete"));
					return;
				}
			}

			if (mpCurrentCombat.Type  ==  "Darkness" && Poison > 0)
			{
				// Against the Darkness an existing poison grows by one on a roll of 4 or more.
				if(CGameManager.DiceRoll(1, 1, 6, 0, false) >= 4)
				{
					// Increase Posioen
					Poison++;
					CGameManager.InstantiateEffect("FX_Venom");
				}
			}

			// Same weapon check as when the Darkness card is turned.
			if (mpCurrentCombat.Name == "Enemy_Darkness_Name")
			{
				WeaponInfo pImplosionWaistcoat = Equipment.Find(e => e.mpEquipment.Name == "Item_ImplosionWaistcoat_Name");
				if (pImplosionWaistcoat == null)
				{
					// Player Checks
					WeaponInfo pLaser = Equipment.Find(e => e.mpEquipment.Name == "Item_LaserLance_Name");
					if (pLaser == null || pLaser.mnWeaponUses == 0)
					{
						CGameManager.ExitGame("EndGame_NoWeapon");
					}
				}
			}

			// Reduce time by 1 and see which, if any side effect should be activated.
			ReduceTime(1);
			mnRound++;
			mnLuckyModifier = 0;
			mbAutoEscape = false;
			if (mnRoundsEscapeDisabled > 0)
			{
				mnRoundsEscapeDisabled--;
			}
			GameState = EGameState.GS_Responce;
		}
	}
	
	private void MeleeAttack()
	{
		// Setup the base string.
		int nValue = CGameManager.DiceRoll(1, 2, 6, 0, true);
		nValue += mnPlayerVar;
		nValue -= mnEnemyVar;
		
		// The player wins when roll plus player total beats the enemy total. Example: roll 7,
		// player 10, enemy 15 gives 2, a win; a roll of 5 would give 0, a draw.
		if (nValue > 0)
		{
			mdProcessRoll = MeleeWin;
		}
		else if (nValue < 0)
		{
			mdProcessRoll = MeleeLose;
		}
		else
		{
			mdProcessRoll = MeleeDraw;
		}
	}
	
	/// <summary>
	/// Spends one use of mpCurrentItem before testing, and takes a thrown knife out of equipment;
	/// rollDice is passed on to ShootTest.
	/// </summary>
	private bool RangedAttack(bool rollDice = false)
	{
		UseItem(mpCurrentItem);
		StatsWeapon pStatsWeapon = (StatsWeapon)mpCurrentItem.mpEquipment;
		if(pStatsWeapon.Name == "Item_Knife_Name")
		{
			mpKnifeThrown = mpCurrentItem;
			mbKnifeGone = true;
			mpPlayer.mpEquipment.Remove(mpCurrentItem);
		}
		int nHitMod = mpCurrentItem.mbCats ? 2 : 0;
		Debug.Log("Target: " + CGameManager.GetHitValueFromType(mpCurrentCombat.Type, pStatsWeapon));
		Debug.Log("Marksman: " + Marksman);
		Debug.Log("Monster Modifier: " + mnMarksCombat);
		Debug.Log("Cats Modifier: " + nHitMod);
		return CGameManager.ShootTest(Marksman + mnMarksCombat + nHitMod, CGameManager.GetHitValueFromType(mpCurrentCombat.Type, pStatsWeapon), rollDice);
	}
	
	private void LuckyAttack()
	{
		StatsEnemy pEnemyCombat = (StatsEnemy)mpCurrentCombat;
		
		// mnPlayerVar is cleared so the total is used once. A total of 1 or less hurts the player,
		// 2 loses the weapon, 3 costs a wound, 4 spends a use with no hit, 5 makes a normal shot,
		// and 6 or more wins.
		int nValue = mnPlayerVar;
		mnPlayerVar = 0;
		
		if (nValue <= 1)
		{
			int nWoundValue = CGameManager.DiceRoll(1, 1, 6, 0, false);

			CGameManager.InstantiateEffect("FX_Bullet_Self");

			// The string picks the message variant; a true return means wounds reached zero, so
			// nothing more runs.
			if (DeltDamage(nWoundValue, pEnemyCombat, "1"))
			{
				return;
			}
			
			UseItem(mpCurrentItem);
			mpCurrentItem = null;
			NewCombatRound();
		}
		else if (nValue >= 6)
		{
			UseItem(mpCurrentItem);
			mpMessageBox.SetText(CLocalisationManager.GetText("LuckyShot_Roll5"));
			CGameManager.InstantiateEffect(mpCurrentItem.mpEquipment.EquipmentFX);
			LuckyWin();
		}
		else
		{
			switch (nValue)
			{
				case 2:
				{
					mpMessageBox.SetText(CLocalisationManager.GetText("LuckyShot_Roll2"));
					Equipment.Remove(mpCurrentItem);
					mpCurrentItem = null;
					NewCombatRound();
				}
				break;

				case 3:
				{
					if(DeltDamage(1, pEnemyCombat, "3"))
					{
						return;
					}
					mpCurrentItem = null;
					NewCombatRound();
				}
				break;

				case 4:
				{
					mpMessageBox.SetText(CLocalisationManager.GetText("LuckyShot_Roll4"));
					UseItem(mpCurrentItem);
					CGameManager.InstantiateEffect(mpCurrentItem.mpEquipment.EquipmentFX);
					mpCurrentItem = null;
					NewCombatRound();
				}
				break;

				case 5:
				{
					ClearActionButtons();

					if (RangedAttack())
					{
						CGameManager.InstantiateEffect(mpCurrentItem.mpEquipment.EquipmentFX);
						mpMessageBox.SetText(CLocalisationManager.GetText("LuckyShot_Roll5"));
						LuckyWin();
					}
					else
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("LuckyShot_Roll4"));
						NewCombatRound();
					}
				}
				break;

				default: break;
			}
		}
	}

	/// <summary>
	/// Reduces damage through passive Damage effects on carried items, then subtracts wounds;
	/// returns true only when wounds reach zero. extraWoundsString selects the message variant.
	/// </summary>
	public bool DeltDamage(int damage, StatsCardBase pCard = null, string extraWoundsString = null)
	{
		bool bArmorDamageAvoided = false;

		mnNoWounds = 0;

		// Run through damage redution effects.
		for (int i = 0; i < Equipment.Count; i++)
		{
			WeaponInfo device = Equipment[i];

			// No uses left?
			if (!CanUseItem(device))
			{
				continue;
			}

			bool bCancel = false;
			// Items with no uses left are skipped above, and the loop stops once damage has been
			// cut to zero.
			if (damage == 0)
			{
				break;
			}
			foreach (CardEffect pEffect in device.mpEquipment.CardEffects)
			{
				if( CGameManager.IsValidEffect(pEffect, pCard != null ? pCard.Type : string.Empty, "Damage", string.Empty, "Passive") )
				{
					if (ApplyEffect(pEffect, ref damage) && !bCancel)
					{
						bCancel = true;
						bArmorDamageAvoided = true;
					}
				}
			}

			// An item is spent when any of its effects applied; if spending removed it from
			// Equipment, the index steps back so the next item is not skipped.
			if (bCancel && UseItem(device))
			{
				i--;
			}
		}

		if (damage > 0)
		{
			Debug.Log("Damage Taken: " + damage);
			// A zombie hit that gets through poisons a player with no poison by one, unless a
			// helmet is worn.
			if (pCard != null && pCard.Class == "Enemy" && pCard.Type == "Zombie" && Poison == 0)
			{
				// If wearing a helm, the poison is non-existant.
				WeaponInfo pHelm = Equipment.Find(e => e.mpEquipment.Name == "Item_Helmet_Name");
				if(pHelm == null)
				{
					DeltPoison(1);
				}
			}

			mnNoWounds = damage;
			Wounds -= damage;
			
			if (Wounds == 0)
			{
				return true;
			}

			CSoundManager.PlaySFX("SFX_Wounds");
		}
		
		string sExtraString = string.Empty;
		// During a lucky shot the key is LuckyShot_Roll plus the variant, with Armour appended
		// when an item cut the damage. Example: variant "3" with armour gives
		// LuckyShot_Roll3Armour.
		if (GameState == EGameState.GS_AttackLucky)
		{
			if (bArmorDamageAvoided)
			{
				sExtraString = "LuckyShot_Roll" + extraWoundsString + "Armour";
			}
			else
			{
				sExtraString = "LuckyShot_Roll" + extraWoundsString;
			}
			mpMessageBox.SetText(CLocalisationManager.GetText(sExtraString).Replace("%wounds", damage.ToString()));
		}
		if (GameState != EGameState.GS_AttackLucky && extraWoundsString != null)
		{
			// Outside a lucky shot, variant "2" skips the Armour suffix.
			if (extraWoundsString == "2")
			{
				sExtraString = "ExtraWound_Roll" + extraWoundsString;
			}
			else if (bArmorDamageAvoided)
			{
				sExtraString = "ExtraWound_Roll" + extraWoundsString + "Armour";
			}
			else
			{
				sExtraString = "ExtraWound_Roll" + extraWoundsString;
			}
			mpMessageBox.SetText(CLocalisationManager.GetText(sExtraString));
		}
		return false;
	}

	/// <summary>
	/// Same reduction pass as DeltDamage using passive Radiation effects; the remainder is added to
	/// Radiation, whose setter clamps it and may end the game.
	/// </summary>
	private void DeltRadiation(int rad)
	{
		// Run through radiation redution effects.
		for (int i = 0; i < Equipment.Count; i++)
		{
			WeaponInfo device = Equipment[i];
			
			// No uses left?
			if (!CanUseItem(device))
			{
				continue;
			}
			
			bool bCancel = false;

			foreach (CardEffect pEffect in device.mpEquipment.CardEffects)
			{
				if (CGameManager.IsValidEffect(pEffect, string.Empty, "Radiation", string.Empty, "Passive"))
				{
					if (ApplyEffect(pEffect, ref rad) && !bCancel)
					{
						bCancel = true;
					}
				}
			}
			
			if (bCancel && UseItem(device))
			{
				i--;
			}

			// Radiation Canister
			if (mpCurrentCombat.Name == "Trap_RadCannister_Name")
			{
				// For the radiation canister trap, the message is set for each device checked, and
				// anti-radiation capsules lose one use directly.
				if (device.mpEquipment.Name == "Item_AntiRadCapsules_Name")
				{
					device.mnWeaponUses--;
					mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemUsed"));
					CGameManager.InstantiateEffect("FX_Equipment");
				}
				else
				{
					mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_RadCanister").Replace("%rads", rad.ToString() + " units"));
				}
			}
		}

		if (rad > 0)
		{
			CGameManager.InstantiateEffect("FX_Radiation");
		}
		Radiation +=  rad;
	}
	
	/// <summary>
	/// Passive Poison effects matching the combatant's type reduce the amount first; a nonzero
	/// remainder adds to Poison.
	/// </summary>
	private void DeltPoison(int poison)
	{
		// Run through posioen redution effects.
		for (int i = 0; i < Equipment.Count; i++)
		{
			WeaponInfo device = Equipment[i];
			
			// No uses left?
			if (!CanUseItem(device))
			{
				continue;
			}
			
			bool bCancel = false;
			foreach (CardEffect pEffect in device.mpEquipment.CardEffects)
			{
				if (CGameManager.IsValidEffect(pEffect, mpCurrentCombat.Type, "Poison"))
				{
					if (pEffect.IAbility == "Passive")
					{
						if (ApplyEffect(pEffect, ref poison) && !bCancel)
						{
							bCancel = true;
						}
					}
				}
			}
			
			if (bCancel && UseItem(device))
			{
				i--;
			}
		}

		// Zombie Bat
		if (poison != 0)
		{
			CGameManager.InstantiateEffect("FX_Venom");
			Poison += poison;
		}
	}
	
	/// <summary>
	/// Applies one item effect, possibly changing effectValue in place. True tells the caller the
	/// item did its job and should be spent, or that the combatant is beaten; many cases break to
	/// the final false even after acting.
	/// </summary>
	private bool ApplyEffect(CardEffect effect, ref int effectValue)
	{
		switch( effect.IType)
		{
			case "DamageClamp":
			case "RadiationClamp":
			case "PoisonClamp":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				Debug.Log(effect.IType + "  init value: " + effectValue);
				
				// A clamp caps the value to 0..max. Example: 5 damage with a clamp value of 2
				// becomes 2.
				int nMaxVal = CGameManager.GetValue(effect.IValue);
				
				if( effectValue < 0)
				{
					effectValue = 0;
				}
				
				if( effectValue> nMaxVal)
				{
					effectValue = nMaxVal;
				}
				
				Debug.Log("After val: " + effectValue + " effect val: " + nMaxVal);
				
				return true;
			}

			case "DamageReduction":
			case "RadiationReduction":
			case "PoisonReduction":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				Debug.Log(effect.IType + "  init value: " + effectValue);
				
				int nRetVal = CGameManager.GetValue(effect.IValue);
				// A reduction adds the value, negated when IFlux is "-", and floors the result at
				// zero. Example: 3 damage with value 1 and flux "-" becomes 2.
				nRetVal *= ( effect.IFlux == "-" ? -1 : 1 );
				
				effectValue = effectValue + nRetVal;
				
				if( effectValue < 0)
				{
					effectValue = 0;
				}
				
				Debug.Log("After val: " + effectValue + " effect val: " + nRetVal);
				
				return true;
			}

			case "InfectionProtection":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				// Zeroes the value but reaches the final false, so the caller does not spend the
				// item for it.
				effectValue = 0;
			}
			break;

			case "DamageSelf":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				effectValue = CGameManager.GetValue(effect.IValue);
				
				DeltDamage(effectValue);
			}
			break;
			
			case "DestroyEnemy":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					meItemUsage = EItemUseage.IU_Failed;
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				Debug.Log("Destroy Enemy Called");

				// Succeeds only when the house card's type is in the effect's enemy list; it adds
				// the bypass score and marks the item as succeeded.
				foreach (string s in effect.IEnemies)
				{
					if (s == mpHouseCard.mpStatsCard.Type)
					{
						meItemUsage = EItemUseage.IU_Succeed;
						StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
						Score += pEnemy.BypassScore;
						return true;
					}
				}

			}
			break;
			
			// Always returns false, so callers do not spend the item through their own flag;
			// TrapSuccess spends mpTrapItem instead, or GS_Item its own item. mpTrapItem is kept
			// because callers clear mpCurrentItem straight after.
			case "AvoidTrap":
			{
				mpTrapItem = mpCurrentItem;
				bool bWait = false;
				meItemUsage = EItemUseage.IU_None;
				
				// Change text if dice is to be rolled.
				if (effect.IChance != null && effect.IChance != string.Empty)
				{
					if (mnRound > 0)
					{
						ResetAllDice();
					}

					bWait = true;
					if (!CGameManager.TestChance(effect.IChance, true))
					{
						// Tell player what hapened, then d score
						if(bWait)
						{
							mdProcessRoll = TrapFail;
							mfTimer = mfTimerMax;
							meGameState = EGameState.GS_AttackRoll;
						}
						else
						{
							TrapFail();
						}
						return false;
					}
				}

				foreach (ImpactTime pImpact in effect.ITraps)
				{
					if (pImpact.Type == mpHouseCard.mpStatsCard.Type)
					{
						ReduceTime(pImpact.TimeTaken);
					}
				}

				if(bWait)
				{
					mdProcessRoll = TrapSuccess;
					mfTimer = mfTimerMax;
					meGameState = EGameState.GS_AttackRoll;
				}
				else
				{
					TrapSuccess();
				}

				return false;
			}

			case "DestroyDelayed":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				// Number of rounds NewCombatRound counts before it ends the combatant.
				mnDeathDelayed = CGameManager.GetValue(effect.IValue);
			}
			break;

			case "DestroyPlayer":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}

				Debug.Log("Destroy Player");
				// Against the Darkness the game ends in a draw with the bypass score added;
				// against anything else it ends with the implosion ending.
				if (mpCurrentCombat.Name == "Enemy_Darkness_Name")
				{
					Debug.Log("Destroy Player - Draw");
					if (mpCurrentCombat.Class == "Enemy")
					{
						StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
						Score += pEnemy.BypassScore;
					}
					CGameManager.ExitGame("EndGame_Draw");
				}
				else
				{
					CGameManager.ExitGame("EndGame_Implosion");
				}
			}
			break;
			
			case "Heal":
			{
				ReduceTime(1);
				// A passing chance here brings a wandering zombie instead of healing; otherwise a
				// die is rolled into mnPlayerVar and HealPlayer runs after GS_AttackRoll's wait.
				if (CGameManager.TestChance(effect.IChance))
				{
					AddWanderingZombie();
					mbRangedAvailable = true;
					mpMessageBox.SetText(CLocalisationManager.GetText("Enemy_WanderingZombie_FailedAction"));
					GameState = EGameState.GS_Responce;
					mpCurrentItem = null;
				}
				else
				{
					mdProcessRoll = HealPlayer;
					GameState = EGameState.GS_AttackRoll;
					mnPlayerVar = CGameManager.DiceRoll(1, 1, 6, 0, true);
				}
			}
			break;
			
			case "StatIncreaseTemp":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}

				HtHModifier += CGameManager.GetValue(effect.IValue);
			}
			break;
			
			case "AutoEscape":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				mbAutoEscape = true;
			}
			break;
			
			case "PeekCards":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					meItemUsage = EItemUseage.IU_Failed;
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				meItemUsage = EItemUseage.IU_Used;
				CCardSelectScreen pScreen = CUIManager.GetScreen("CardSelect").GetComponent<CCardSelectScreen>();
				// Shows as many upcoming house cards as the effect value gives, then returns to
				// GS_PreAction.
				pScreen.CardSelect(CGameManager.GetHouseCards(CGameManager.GetValue(effect.IValue)));
				pScreen.SetOptions(false, false, false, EGameState.GS_PreAction);
				pScreen.SetText(CLocalisationManager.GetText("EquipmentSelect_CameraHouseCardTitle"),CLocalisationManager.GetText("EquipmentSelect_CameraHouseCardText"));
				Debug.Log("Called in to peek cards");
				CUIManager.SetActiveScreen("CardSelect", 0.5f, 0.5f, false, true);
			}
			break;
			
			case "SkipCard":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					meItemUsage = EItemUseage.IU_Failed;
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				// The player is currently using retrace steps, cancel it!
				BypassRounds = 0;
				
				string sText = string.Empty;
				int nCount = CGameManager.GetValue(effect.IValue);
				Debug.Log("***** Card Skipped " + nCount + " *****");
				// mlCurrentDeck[0] is the card in play, so removing at index 1 takes the cards
				// behind it. A value of 3 discards two, and the card in play ends normally to make
				// three. Meeting the Darkness or the end of the deck stops the loop, and nCount
				// becomes the number actually passed, counting the card in play. Example: the
				// Darkness reached on the second pass (j = 1) gives nCount 2.
				for (int i = nCount - 1, j = 0;j < i;j++)
				{
					if(mlCurrentDeck.Count < 2 || mlCurrentDeck[1].Identifier == "Darkness01")
					{
						nCount = (j + 1);
						break;
					}
					
					mlCurrentDiscard.Add(mlCurrentDeck[1]);
					mlCurrentDeck.RemoveAt(1);
					
					if (mlCurrentDeck.Count == 0)
					{
						mlCurrentDeck = CGameManager.mHouseDeck2;
						mlCurrentDiscard = CGameManager.mHouseDeckDiscard2;
					}
				}
				sText = CLocalisationManager.GetText("Announcement_CardsSkipped");
				sText = sText.Replace("%item", CLocalisationManager.GetText(mpCurrentItem.mpEquipment.Name));
				sText = sText.Replace("%numberCards", nCount.ToString());
				mpMessageBox.SetText(sText);
				mpHouseCard.mpHighlight.SetActive(false);
				Debug.Log("*******************************");
				meItemUsage = EItemUseage.IU_Succeed;
				return true;				
			}

			case "SkipNonTrap":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					meItemUsage = EItemUseage.IU_Failed;
					Debug.Log("Equipment Effect Failed");
					return false;
				}

				string sText = string.Empty;
				int nCount = CGameManager.GetValue(effect.IValue);
				Debug.Log("***** Card Skipped " + nCount + " *****");
				for (int i = nCount - 1, j = 0; j < i; j++)
				{
					// Same skip as SkipCard, but a trap behind the current card stops it too.
					if (mlCurrentDeck.Count < 2 || mlCurrentDeck[1].Class == "Trap" || mlCurrentDeck[1].Identifier == "Darkness01")
					{
						nCount = (j + 1);
						break;
					}
					
					mlCurrentDiscard.Add(mlCurrentDeck[1]);
					mlCurrentDeck.RemoveAt(1);
					
					if (mlCurrentDeck.Count == 0)
					{
						mlCurrentDeck = CGameManager.mHouseDeck2;
						mlCurrentDiscard = CGameManager.mHouseDeckDiscard2;
					}
				}
				sText = CLocalisationManager.GetText("Announcement_CardsSkipped");
				sText = sText.Replace("%item", CLocalisationManager.GetText(mpCurrentItem.mpEquipment.Name));
				sText = sText.Replace("%numberCards", nCount.ToString());
				mpMessageBox.SetText(sText);
				mpHouseCard.mpHighlight.SetActive(false);
				Debug.Log("*******************************");
				meItemUsage = EItemUseage.IU_Succeed;
				return true;
			}

			case "ShuffleIntoOtherDeck":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				// Special case.  As we're about to add equip card to a difference deck, better get rid of current one before modifying that deck list.
				mlOtherDeck.Insert(NGUITools.RandomRange(0,mlOtherDeck.Count - 1),mlCurrentDeck[0]);
				// The current card is put at a random position in the other deck before the
				// combatant is ended.
				mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemUsedNamed").Replace("%items",CLocalisationManager.GetText(mpCurrentItem.mpEquipment.Name)));
				DestroyCombatCard();
				return true;
			}
			
			case "ShuffleDiscardIntoCurrent":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}

				RetraceSteps(CGameManager.GetValue(effect.IValue));
			}
			break;
			
			case "ApplyCATS":
			{
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				mpCurrentItem.mbCats = true;
			}
			break;
			
			case "AdditionalZombie":
			{
				Debug.Log("Add Zombie 1 Called");
				if (!CGameManager.TestChance(effect.IChance))
				{
					Debug.Log("Equipment Effect Failed");
					return false;
				}
				
				// Check for etra posioen effects.
				int nZombies = CGameManager.GetValue(effect.IValue);
				List<WeaponInfo> lItemCheck = CGameManager.GetCards("Passive");
				
				foreach (WeaponInfo pItem in lItemCheck)
				{
					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						if (pEffect.IType == "NoWandering")
						{
							// Any passive card with NoWandering cancels the extra zombies and
							// counts as applied.
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NoWanderingZombie").Replace("%items",CLocalisationManager.GetText(pItem.mpEquipment.Name)));
							nZombies = 0;
							return true;
						}
					}
				}

				// On a non-enemy card the zombies replace the card's combatant; on an enemy card
				// they join it.
				if(mpCurrentCard.Class != "Enemy")
				{
					mlCurrentCombat.Clear();
				}

				for (int i = 0; i < nZombies; i++)
				{
					int nRandom = NGUITools.RandomRange(0,CStatsManager.Data.WanderingZombies.Count - 1);
					AddToCombat(CStatsManager.Data.WanderingZombies[nRandom]);
				}
			}
			break;
			
			default:
			{
			}
			break;
		}
		
		return false;
	}

	/// <summary>
	/// Applies one enemy or trap effect. True means it took over the flow, by opening equipment
	/// loss or ending the combatant, and callers then stop their own follow-up.
	/// </summary>
	public bool ApplyCombatEffect(CombatEffect effect)
	{
		switch (effect.TType)
		{
			case "Wound":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					int nVal = CGameManager.GetValue(effect.TValue);
					Debug.Log("Test Chance I = " + nVal);
					// Mayor Doom Hack, but there is no other way to support this, as it's a global event, not card-specific.
					if (nVal > 0 && mpCurrentCombat.Identifier == "Agent08")
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ChaosKnifeHit"));
						CGameManager.InstantiateEffect("FX_Slash_Player");
						Debug.Log("Hit in the Face");
					}
					DeltDamage(nVal);
				}
			}
			break;
			
			case "Radiation":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					int nVal = CGameManager.GetValue(effect.TValue);
					DeltRadiation(nVal);
				}
			}
			break;
			
			case "InfectVenom":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					if (Poison == 0)
					{
						DeltPoison(1);
					}
				}
			}
			break;

			case "SpreadVenom":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					// Increase levels of Poison
					if (Poison > 0)
					{
						Poison++;
						CGameManager.InstantiateEffect("FX_Venom");
					}
				}
			}
			break;
			
			case "Wait":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					int nTime = CGameManager.GetValue(effect.TValue);
					// The value costs double in time units. Example: a value of 3 costs 6.
					ReduceTime(nTime * 2);
					if(mpCurrentCombat.Identifier == "Agent04")
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ChaosAgentTime").Replace("%time",nTime.ToString()));
					}
				}
			}
			break;

			case "DestroyEquipment":
			{
				if (effect.TSelection == "All")
				{
					string sText = string.Empty;
					// Each item is tested separately; losses are joined with ", " and closed with
					// ".". Example: losing two items gives "A, B.".
					for (int i = 0; i < Equipment.Count; i++)
					{
						if (CGameManager.TestChance(effect.TChance))
						{
							mlDestroyEquip.Add(Equipment[i]);
							Equipment.RemoveAt(i);
							i--;
						}
					}
					
					for (int i = 0; i < mlDestroyEquip.Count; i++)
					{
						WeaponInfo pDestroy = mlDestroyEquip[i];
						sText += (CLocalisationManager.GetText(pDestroy.mpEquipment.Name));
						Debug.Log("Destroy Equip Count" + mlDestroyEquip.Count);
						Debug.Log("i" + i);
						if (i < mlDestroyEquip.Count - 1)
						{
							sText += ", ";
						}
						else
						{
							sText += ".";
						}
					}
					mlDestroyEquip.Clear();
					
					// Cards not named below leave sExtra null, and that is what SetText receives.
					string sExtra = null;

					switch (mpCurrentCombat.Name)
					{
						case "Enemy_ChaosAgent_Name":
						{
							if (mpCurrentCombat.Identifier == "Agent07")
							{
								if (sText != string.Empty)
								{
									sExtra = CLocalisationManager.GetText("Announcement_ItemLostSuicideAgent").Replace("%items",sText);
									sExtra = sExtra.Replace("%wounds",mnNoWounds.ToString() + " wounds ");
								}
								else
								{
									sExtra = CLocalisationManager.GetText("Announcement_NoItemLostSuicideAgent").Replace("%wounds",mnNoWounds.ToString() + " wounds.");
								}

								CGameManager.InstantiateEffect("FX_Explosion");
							}
						}
						break;

						case "Trap_Mines_Name":
						{
							Debug.Log("Trap Mines");
							if(sText != string.Empty)
							{
								Debug.Log("Trap Mines " + sText);
								sExtra = CLocalisationManager.GetText("Announcement_ItemLostMines").Replace("%items",sText);
								sExtra = sExtra.Replace("%wounds",mnNoWounds.ToString() + " wounds ");
							}
							else
							{
								Debug.Log("Trap Mines: No Equip " + CLocalisationManager.GetText("Announcement_ItemNoLostMines"));
								sExtra = CLocalisationManager.GetText("Announcement_ItemNoLostMines").Replace("%wounds",mnNoWounds.ToString() + " wounds ");
							}

							CGameManager.InstantiateEffect("FX_Explosion");
						}
						break;
						
						case "Trap_CaveIn_Name":
						{
							if(sText != string.Empty)
							{
								sExtra = CLocalisationManager.GetText("Announcement_ItemLostCaveIn").Replace("%items",sText);
								sExtra = sExtra.Replace("%time",mnTimeLost.ToString());
							}
							else
							{
								sExtra = CLocalisationManager.GetText("Announcement_NoItemLostCaveIn").Replace("%time",mnTimeLost.ToString());
							}

							CSoundManager.PlaySFX("SFX_Cave_In");
						}
						break;

						default: break;
					}

					mpMessageBox.SetText(sExtra);
				}
				else if (effect.TSelection == "Player")
				{
					if (Equipment.Count > 0)
					{
						// With items to lose the player picks one; returning true stops the
						// caller.
						GameState = EGameState.GS_LoseEquipment;
						return true;
					}
				}
			}
			break;
			
			case "DestroyEquipmentNotClothing":
			{
				if (CGameManager.TestChance(effect.TChance) && effect.TSelection == "Random")
				{
					// Items with code C are never chosen here.
					List<WeaponInfo> lCheck = Equipment.FindAll(e => e.mpEquipment.Code != "C");
					
					if (lCheck.Count > 0)
					{
						WeaponInfo pDestroy = lCheck[NGUITools.RandomRange(0,lCheck.Count - 1)];
						
						Equipment.Remove(pDestroy);
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemLostLunatic").Replace("%lunatic",CLocalisationManager.GetText(pDestroy.mpEquipment.Name)));
					}
					else
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NoItemLostLunatic"));
					}
				}
			}
			break;
			
			case "DisruptEquipment":
			{
				if (effect.TSelection == "All" && CGameManager.TestChance(effect.TChance))
				{
					int nTime = CGameManager.GetValue(effect.TValue);
					foreach (WeaponInfo pEquip in Equipment)
					{
						if (pEquip.mpEquipment.Electrical)
						{
							// Electrical items are disabled for twice the value; ReduceTime counts
							// this down by the time spent.
							pEquip.mnRoundsDisabled = nTime * 2;
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_MagneticField").Replace("%time", nTime.ToString()));
						}
					}
				}
			}
			break;
			
			case "ExitBuilding":
			{
				// SetActionButtons offers leaving the building while this value is negative.
				ExitRounds = CGameManager.GetValue(effect.TValue);
				mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EscapeBuildingStart").Replace("%cards", ExitRounds.ToString()));
			}
			break;
			
			case "RetraceSteps":
			{
				RetraceSteps(CGameManager.GetValue(effect.TValue));
				mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_Retrace"));
			}
			break;
			
			case "AdditionalZombie":
			{
				Debug.Log("Add Zombie 2 Called");

				int nZombies = CGameManager.GetValue(effect.TValue);
				List<WeaponInfo> lItemCheck = CGameManager.GetCards("Passive");
				
				foreach (WeaponInfo pItem in lItemCheck)
				{
					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						if (pEffect.IType == "NoWandering")
						{
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NoWanderingZombie").Replace("%items",CLocalisationManager.GetText(pItem.mpEquipment.Name)));
							nZombies = 0;
							return true;
						}
					}
				}

				if(mpCurrentCard.Class != "Enemy")
				{
					mlCurrentCombat.Clear();
				}
				
				for (int i = 0; i < nZombies; i++)
				{
					int nRandom = NGUITools.RandomRange(0,CStatsManager.Data.WanderingZombies.Count - 1);
					AddToCombat(CStatsManager.Data.WanderingZombies[nRandom]);
				}
			}
			break;
			
			case "ZombieWait":
			{
				// Queues one wandering check per zombie, each a random zombie if its chance passes
				// or null otherwise. A NoWandering item instead costs twice the count in time and
				// queues nothing. Example: value 2 with one pass and one fail gives [zombie,
				// null].
				int nZombies = CGameManager.GetValue(effect.TValue);
				mnZombieTime = nZombies;
				Debug.Log("nZombies = " + mnZombieTime);
				
				List<WeaponInfo> lItemCheck = CGameManager.GetCards("Passive");
				
				foreach (WeaponInfo pItem in lItemCheck)
				{
					foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
					{
						if (pEffect.IType == "NoWandering")
						{
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NoWanderingZombie").Replace("%items",CLocalisationManager.GetText(pItem.mpEquipment.Name)));
							ReduceTime(nZombies * 2);
							nZombies = 0;
						}
					}
				}
				
				for (int i = 0; i < nZombies; i++)
				{
					if(CGameManager.TestChance(effect.TChance))
					{
						int nRandom = NGUITools.RandomRange(0,CStatsManager.Data.WanderingZombies.Count - 1);
						mlWanderingChecks.Add(CStatsManager.Data.WanderingZombies[nRandom]);
					}
					else
					{
						mlWanderingChecks.Add(null);
					}
				}
			}
			break;
			
			case "EnableRanged":
			{
				Debug.Log("EnableRanged");
				mbRangedAvailable = true;
			}
			break;

			case "DisableRanged":
			{
				// A passive NoReflex effect keeps ranged attacks open.
				List<CardEffect> lCheck = CGameManager.GetValidEffects(Equipment, mpCurrentCombat.Type, string.Empty, "NoReflex", "Passive");
				if (lCheck.Count == 0)
				{
					mbRangedAvailable = false;
				}
			}
			break;
			
			case "ReduceRandomStat":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					// Picks HtH or Reflex among those above their minimums; if both are at their
					// minimum nothing changes.
					List<int> lStats = new List<int>();
					
					if (HtH > 7)
					{
						lStats.Add(0);
					}
					
					if (Reflex > 6)
					{
						lStats.Add(1);
					}
					
					if (lStats.Count == 0)
					{
						break;
					}
					
					int nRandom = lStats[NGUITools.RandomRange(0,lStats.Count - 1)];
					if (nRandom == 0)
					{
						HtH--;
					}
					else
					{
						Reflex--;
					}
				}
			}
			break;
			
			case "MarksmanEncounter":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					mnMarksCombat += CGameManager.GetValue(effect.TValue);
				}
			}
			break;
			
			case "HtHEncounter":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					mnHtHCombat += CGameManager.GetValue(effect.TValue);
				}

			}
			break;
			
			case "DestroyEnemy":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					// Ending the combatant changes the state, so true is returned.
					DestroyCombatCard();
					return true;
				}
			}
			break;
			
			case "DestroyPlayer":
			{
				if (CGameManager.TestChance(effect.TChance))
				{
					CGameManager.ExitGame("EndGame_Slime");
				}
			}
			break;
			
			default:
				break;
		}

		return false;
	}
	
	/// <summary>
	/// Spends one use. An item with Uses of zero is never spent. Returns true only when the item
	/// ran out and was removed, which loops over Equipment use to step back an index.
	/// </summary>
	public bool UseItem(WeaponInfo equipment)
	{
		if (equipment.mpEquipment.Uses == 0)
		{
			return false;
		}

		// Extra check for some items.
		if (equipment.mpEquipment.Name == "Item_GeigerCounter_Name")
		{
			CGameManager.InstantiateEffect("FX_GeigerCounter");
		}
		//Marsksman/Lucky will have it's own special system in an effort to give better client feedback
		else if(GameState != EGameState.GS_AttackMarksman && GameState != EGameState.GS_AttackLucky)
		{
			if(equipment.mpEquipment.EquipmentFX != null)
			{
				CGameManager.InstantiateEffect(equipment.mpEquipment.EquipmentFX);
			}
		}

		equipment.mnWeaponUses--;
		Debug.Log(equipment.mpEquipment.Name + "  " + equipment.mnWeaponUses + "/" + equipment.mpEquipment.Uses);
		// Only items flagged Discard leave equipment when empty; those also flagged Destroy are
		// recorded in the player's destroyed list.
		if (equipment.mnWeaponUses <= 0 && equipment.mpEquipment.Discard)
		{
			if (equipment.mpEquipment.Destroy)
			{
				mpPlayer.mpDestroyedEquipment.Add(equipment.mpEquipment);
			}

			Debug.Log("Discarding");
			Equipment.Remove(equipment);
			return true;
		}
		return false;
	}

	// Can the player use an item, does it have any uses and how many?
	public bool CanUseItem(WeaponInfo useEquipment)
	{
		// False only for a limited item with no uses left. Example: Uses 3 and mnWeaponUses 0
		// gives false, while Uses 0 always gives true.
		if (useEquipment.mpEquipment.Uses > 0 && useEquipment.mnWeaponUses == 0)
		{
			return false;
		}
		
		return true;
	}

	// Retrace steps item logic.
	private void RetraceSteps(int numCards)
	{
		// Asking for more cards than the discard holds moves them all. Each random discard is
		// inserted with a lower index bound of 1, behind the card in play. Example: 2 discards and
		// a request of 4 move 2.
		if(numCards > mlCurrentDiscard.Count)
		{
			numCards = mlCurrentDiscard.Count;
		}

		Debug.Log("Discard before " + mlCurrentDiscard.Count);
		for(int i = 0 ; i < numCards ; i ++)
		{
			StatsCardBase pRandomCard = mlCurrentDiscard[NGUITools.RandomRange(0, mlCurrentDiscard.Count - 1)];
			mlCurrentDiscard.Remove(pRandomCard);
			mlCurrentDeck.Insert(NGUITools.RandomRange(1, mlCurrentDeck.Count - 1), pRandomCard);
		}

		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_Retrace"));

		Debug.Log("Discard after " + mlCurrentDiscard.Count);
	}
	
	public void AddToCombat(StatsEnemy pEnemy)
	{
		mlCurrentCombat.Add(pEnemy);
		// The first combatant added while none is current becomes current.
		if (mpCurrentCombat == null)
		{
			mpCurrentCombat = mlCurrentCombat[0];
		}
	}
	
	/// <summary>
	/// Handles Continue on the current card, dispatching by the class of the combatant, or of the
	/// drawn card when none is set.
	/// </summary>
	public void ContinueCard()
	{
		BypassRounds = 0;
		string sType = mpCurrentCombat != null ? mpCurrentCombat.Class : mpCurrentCard.Class;

		switch(sType)
		{
			case "Trap":
			{
				StatsTrap pTrap = (StatsTrap)mpCurrentCard;
				// Reflex-saved traps go through the reflex test; other traps apply their effects
				// at once.
				if (pTrap.TrapSave == "Reflex")
				{
					mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ReflexTestTrap").Replace("%reflexes", mpPlayer.mnReflex.ToString()));
					GameState = EGameState.GS_StartReflex;
				}
				else
				{
					int nOldRad = Radiation;
					bool bCancel = false;

					// Apply trap effects, incuse reflez effect for certain traps
					if (pTrap.TrapEffects != null)
					{
						Debug.Log("pTrap Name" + pTrap.Name);
						switch(pTrap.Name)
						{
						case "Trap_Wire_Name":
						case "Trap_Net_Name":
						{
							CSoundManager.PlaySFX("SFX_Trap");
						}
						break;

						case "Trap_SpikedPit_Name":
						case "Trap_CaveIn_Name":
						{
							CSoundManager.PlaySFX("SFX_Cave_In");
						}
						break;

						case "Trap_MagneticField_Name":
						{
							CGameManager.InstantiateEffect("FX_Electric_Weapon");
						}
						break;

						case "Trap_WeakFloorboards_Name":
						{
							CSoundManager.PlaySFX("SFX_Floorboards");
						}
						break;
						}

						foreach (CombatEffect pEffect in pTrap.TrapEffects)
						{
							// Any effect returning true ends the combatant instead of the ambush
							// or normal ending.
							if (ApplyCombatEffect(pEffect))
							{
								bCancel = true;
							}
						}
					}

					Debug.Log("Stats card" + mpHouseCard.mpStatsCard.Name);
					switch(mpHouseCard.mpStatsCard.Name)
					{
						case "Trap_Wire_Name":
						{
							CSoundManager.PlaySFX("SFX_Trap");
							mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_WireFail").Replace("%time",mnZombieTime.ToString()));
						}
						break;
						
						case "Trap_Net_Name":
						{
							CSoundManager.PlaySFX("SFX_Trap");
						}
						break;

						case "Trap_SpikedPit_Name":
						case "Trap_CaveIn_Name":
						{
							CSoundManager.PlaySFX("SFX_Cave_In");
						}
						break;
						
						case "Trap_MagneticField_Name":
						{
							CGameManager.InstantiateEffect("FX_Electric_Weapon");
						}
						break;

						case "Trap_WeakFloorboards_Name":
						{
							CSoundManager.PlaySFX("SFX_Floorboards");
						}
						break;
					}

					if (bCancel)
					{
						DestroyCombatCard();
						return;
					}
					else
					{
						// An ambush leaves the enemies gathered in mlCurrentCombat to fight; with
						// several, the player picks one on the card screen first.
						if(pTrap.Type == "Ambush")
						{
							if(mlCurrentCombat.Count > 1)
							{
								mpCurrentCombat = null;
								CCardSelectScreen pScreen = CUIManager.GetScreen("CardSelect").GetComponent<CCardSelectScreen>();
								pScreen.CardSelect(mlCurrentCombat);
								pScreen.SetOptions(false, true, true, EGameState.GS_None);
								meTargetState = EGameState.GS_Responce;
								pScreen.SetText(CLocalisationManager.GetText("EquipmentSelect_EnemyCardTitle"), CLocalisationManager.GetText("EquipmentSelect_EnemyCardText"));
								CUIManager.SetActiveScreen("CardSelect", 0.5f, 0.5f, false, true);
								GameState = EGameState.GS_SelectEnemy;
							}
							else
							{
								mpCurrentCombat = mlCurrentCombat[0];
								Debug.Log("Single enemy ambush " + mpCurrentCombat.Name);
								mpHouseCard.SetCardData(mpCurrentCombat, mbCardIsEscapeable, true);
								GameState = EGameState.GS_Responce;
							}
						}
						else
						{
							DestroyCombatCard();
						}
					}
					
					// Extra step will say Radiation text, so want the following tutorial to appear after.
					if (nOldRad != Radiation && nOldRad == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Radiation))
					{
						meTargetState = EGameState.GS_EndCard;
						mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Radiation"));
						mpMessageBox.SetHighlightState(true);
						CGameManager.SetTutorialComplete(ETutorial.T_Radiation);
						GameState = EGameState.GS_TutorialConfirm;
					}
				}
			}
			break;
			
			case "Empty":
			case "Clear":
			{
				// Empty and clear cards can still bring a wandering zombie, which replaces the
				// card's combatant.
				if (WanderingZombie())
				{
					mlCurrentCombat.Clear();
					mpCurrentCombat = null;
					AddWanderingZombie();
					GameState = EGameState.GS_Responce;
				}
				else
				{
					DestroyCombatCard();
				}
			}
			break;
			
			case "Dump":
			{
				DestroyCombatCard();
			}
			break;

			case "FirstAid":
			{
				// The medikit is looked up by name and added if found; the card then ends.
				StatsEquipmentBase pFirstAid = CStatsManager.Equipment.Objects.Find(e => e.Name == "Item_MediKit_Name");
				if (pFirstAid != null)
				{
					Equipment.Add(new WeaponInfo(pFirstAid));
				}
				DestroyCombatCard();
			}
			break;

			case "Secret":
			{
				mdProcessRoll = DestroyCombatCard;
				GameState = EGameState.GS_AttackRoll;
				// The secret passage sets a bypass count from a roll plus one, and the card ends
				// after GS_AttackRoll's wait.
				BypassRounds = (CGameManager.DiceRoll(1, 2, 6, 0, true) + 1);
			}
			break;
			
			case "Enemy":
			{
				NewCombatRound();
			}
			break;
		}
	}

	public void ResetAllDice()
	{
		if (mpDice != null)
		{
			foreach(Transform pDice in mpDice.transform)
			{
				pDice.GetComponent<DiceRoller>().ResetDice();
			}
		}
	}

	#region Outcomes
	/// <summary>
	/// A beaten trap is avoided and ended; for an enemy, passing the reflex test only opens the
	/// marksman step.
	/// </summary>
	private void ReflexWin()
	{
		if (mpCurrentCombat.Class == "Trap")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_TrapAvoidedDefault"));
			DestroyCombatCard();
		}
		else
		{
			GameState = EGameState.GS_StartMarksman;
		}
	}
	
	private void ReflexLose()
	{
		// A failed trap save applies the trap effects and, for pits and floorboards, quotes the
		// wounds and time just lost.
		if (mpCurrentCombat.Class == "Trap")
		{
			StatsTrap pTrap = (StatsTrap)mpCurrentCombat;
			
			if (pTrap.TrapEffects != null)
			{
				foreach (CombatEffect pEffect in pTrap.TrapEffects)
				{
					ApplyCombatEffect(pEffect);
				}
			}

			string sText = null;
			switch(mpCurrentCombat.Name)
			{
				case "Trap_SpikedPit_Name":
				{
					sText = CLocalisationManager.GetText("Announcement_PitFail");
					sText = sText.Replace("%wounds",mnNoWounds.ToString());
					sText = sText.Replace("%time",mnTimeLost.ToString());
					mpMessageBox.SetText(sText);
				}
				break;
				
				case "Trap_WeakFloorboards_Name":
				{
					sText = CLocalisationManager.GetText("Announcement_WeakFloorboardsFail");
					sText = sText.Replace("%time",mnTimeLost.ToString());
					mpMessageBox.SetText(sText);
				}
				break;
			}

			DestroyCombatCard();
		}
		else
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootReflexFail"));
			mpCurrentItem = null;
			GameState = EGameState.GS_Responce;
		}
	}
	
	/// <summary>
	/// A hit scores the enemy's CombatScore, plays the weapon's effect and ends the combatant.
	/// </summary>
	private void RangedWin()
	{
		if (mpCurrentCombat.Class == "Enemy")
		{
			StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
			Score += pEnemy.CombatScore;
		}
		
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootSuccess").Replace("%targetName", CLocalisationManager.GetText(mpCurrentCombat.Name)));
		CGameManager.InstantiateEffect(mpCurrentItem.mpEquipment.EquipmentFX);
		if(mpCurrentItem.mpEquipment.Sound != string.Empty)
		{
			CSoundManager.PlaySFX(mpCurrentItem.mpEquipment.Sound);
		}
		mpCurrentItem = null;
		DestroyCombatCard();
	}
	
	private void RangedLose()
	{
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootFail").Replace("%targetName", CLocalisationManager.GetText(mpCurrentCombat.Name)));
		mpCurrentItem = null;
		GameState = EGameState.GS_Responce;
	}


	private void MeleeWin()
	{
		// Handle the "Darkness" as a special case.
		if (mpCurrentCombat.Type == "Darkness")
		{
			// The Darkness and slime are not ended by a melee win; the fight goes on, through a
			// lucky-shot offer when a ranged card fits.
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_OverPowerDarkness"));
			
			if (CGameManager.GetCards("Ranged", mpCurrentCombat.Type).Count > 0)
			{
				GameState = EGameState.GS_ResponceLucky;
				return;
			}
			else
			{
				NewCombatRound();
			}
		}
		else if (mpCurrentCombat.Type == "Slime")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_CombatAutoWin_Slime"));
			if (CGameManager.GetCards("Ranged", mpCurrentCombat.Type).Count > 0)
			{
				GameState = EGameState.GS_ResponceLucky;
				return;
			}
			else
			{
				NewCombatRound();
			}
		}
		else
		{
			if (mpCurrentCombat.Class == "Enemy")
			{
				StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
				Score += pEnemy.CombatScore;
			}
			
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_MeleeSuccess").Replace("%targetName", CLocalisationManager.GetText(mpCurrentCombat.Name)));
			
			if(mpCurrentItem == null)
			{
				CGameManager.InstantiateEffect("FX_Punch");
			}
			else
			{
				CGameManager.InstantiateEffect(mpCurrentItem.mpEquipment.EquipmentFX);
				
				if(mpCurrentItem.mpEquipment.Sound != string.Empty)
				{
					CSoundManager.PlaySFX(mpCurrentItem.mpEquipment.Sound);
				}
			}
			
			DestroyCombatCard();
		}
		mpCurrentItem = null;
	}
	
	private void MeleeLose()
	{
		StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;

		mbLuckyAvailable = true;
		// Wounds are drawn between the enemy's minimum and maximum; a true ExtraWoundsTest result
		// stops the rest of the method.
		int nWounds = NGUITools.RandomRange(pEnemy.MinimumWoundsCaused, pEnemy.MaximumWoundsCaused);
		int nPrevPoison = Poison;
		int nPrevRadiation = Radiation;
		
		// Checks, for extra wounds are done here.
		if (CGameManager.ExtraWoundsTest(nWounds))
		{
			return;
		}
		
		CGameManager.InstantiateEffect(mpCurrentCombat.CardFX);
		
		bool bUsed = false;
		if (pEnemy.HitEffects != null)
		{
			foreach (CombatEffect pEffect in pEnemy.HitEffects)
			{
				// A hit effect returning true has taken over the flow, so nothing else follows.
				if (ApplyCombatEffect(pEffect))
				{
					if (!bUsed)
					{
						bUsed = true;
					}
				}
			}
		}
		
		if (bUsed)
		{
			return;
		}

		// Do the lucky shot?
		bool bLuckyGo = false;

		if (mpCurrentCombat != null)
		{
			if (mbLuckyAvailable && CGameManager.GetCards("Ranged", mpCurrentCombat.Type).Count > 0)
			{
				bLuckyGo = true;
			}
			else
			{
				NewCombatRound();
			}
		}

		mpCurrentItem = null;

		// Tutorial Radioation
		if (nPrevRadiation != Radiation && nPrevRadiation == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Radiation))
		{
			// Do Lucky?
			meTargetState = bLuckyGo ? EGameState.GS_ResponceLucky : EGameState.GS_Responce;
			// Radiation is tested before venom, so if both first appear in one hit only the
			// radiation page shows; either page resumes at the lucky offer or GS_Responce.
			mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Radiation"));
			mpMessageBox.SetHighlightState(true);
			CGameManager.SetTutorialComplete(ETutorial.T_Radiation);
			GameState = EGameState.GS_TutorialConfirm;
		}
		// Tutorial Venom
		else if (nPrevPoison != Poison && nPrevPoison == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Venom))
		{
			// Do Lucky?
			
			meTargetState = bLuckyGo ? EGameState.GS_ResponceLucky : EGameState.GS_Responce;
			mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Venom"));
			mpMessageBox.SetHighlightState(true);
			CGameManager.SetTutorialComplete(ETutorial.T_Venom);
			GameState = EGameState.GS_TutorialConfirm;
		}
		else
		{
			if(bLuckyGo)
			{
				GameState = EGameState.GS_ResponceLucky;
			}
		}
	}
	
	private void MeleeDraw()
	{
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_MeleeDraw"));
		mbLuckyAvailable = true;
		
		// A draw also opens the lucky shot when a ranged card fits.
		if (CGameManager.GetCards("Ranged", mpCurrentCombat.Type).Count > 0)
		{
			GameState = EGameState.GS_ResponceLucky;
			return;
		}
		else
		{
			NewCombatRound();
		}
		mpCurrentItem = null;
	}
	
	private void LuckyLose()
	{
		NewCombatRound();
		mpCurrentItem = null;
	}
	
	private void LuckyWin()
	{
		if (mpCurrentCombat.Class == "Enemy")
		{
			StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
			Score += pEnemy.CombatScore;
		}

		DestroyCombatCard();
		mpCurrentItem = null;
	}

	public void HealPlayer()
	{
		// The healed amount is the die rolled in the Heal effect; Wounds clamps it to WoundsMax.
		Wounds += mnPlayerVar;
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemUsed"));
		UseItem(mpCurrentItem);
		mpCurrentItem = null;
		GameState = EGameState.GS_EndCard;
	}

	private void EscapeWin()
	{
		if (mpCurrentCombat.Class == "Enemy")
		{
			StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
			Score += pEnemy.BypassScore;
		}

		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EscapeSuccess"));
		// Escaping costs a random amount of time and loses any thrown knife.
		ReduceTime(NGUITools.RandomRange(1, 6));

		if(mbKnifeGone)
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ItemLostKnife"));
			mbKnifeGone = false;
		}
		mpKnifeThrown = null;

		DestroyCombatCard();
		// Set after DestroyCombatCard, so the card moves to its end even if other combatants
		// remained.
		GameState = EGameState.GS_EndCard;
	}
	
	private void EscapeLose()
	{
		StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EscapeFail"));
		
		// Log so we can detect when these values change.
		int nPrevPoison = Poison;
		int nPrevRadiation = Radiation;
		
		// Hit effects still land on a failed escape, and the enemy's maximum wounds go through
		// ExtraWoundsTest.
		if (pEnemy.HitEffects != null)
		{
			// Run through effects but ignore any
			foreach (CombatEffect pEffect in pEnemy.HitEffects)
			{
				ApplyCombatEffect(pEffect);
			}
		}
		
		CGameManager.ExtraWoundsTest(pEnemy.MaximumWoundsCaused);
		
		// Tutorial Venom
		if (nPrevPoison != Poison && nPrevPoison == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Venom))
		{
			meTargetState = EGameState.GS_Responce;
			mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Venom"));
			mpMessageBox.SetHighlightState(true);
			CGameManager.SetTutorialComplete(ETutorial.T_Venom);
			GameState = EGameState.GS_TutorialConfirm;
		}
		
		// Tutorial Radiation
		if (nPrevRadiation != Radiation && nPrevRadiation == 0 && CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_Radiation))
		{
			meTargetState = EGameState.GS_Responce;
			mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_Radiation"));
			mpMessageBox.SetHighlightState(true);
			CGameManager.SetTutorialComplete(ETutorial.T_Radiation);
			GameState = EGameState.GS_TutorialConfirm;
		}
		
		// A tutorial shown above goes on to GS_Responce through meTargetState.
		if (GameState != EGameState.GS_TutorialConfirm)
		{
			GameState = EGameState.GS_Responce;
		}
	}

	public void HideSuccess()
	{
		if (mpCurrentCombat.Class == "Enemy")
		{
			StatsEnemy pEnemy = (StatsEnemy)mpCurrentCombat;
			Score += pEnemy.BypassScore;
		}
		
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_HiddenUse"));
		// Hiding drops every combatant, so DestroyCombatCard finds none left to fight.
		mlCurrentCombat.Clear();
		DestroyCombatCard();
		mpHouseCard.ClearAnimation();
		GameState = EGameState.GS_EndCard;
	}

	public void HideFail()
	{
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_HideFailed"));
		mbHideAvailable = false;
		GameState = EGameState.GS_Responce;
	}

	/// <summary>
	/// Decides whether a wandering zombie appears: never while a passive card carries NoWandering,
	/// otherwise on a die of 6.
	/// </summary>
	public bool WanderingZombie()
	{
		List<WeaponInfo> lItemCheck = CGameManager.GetCards("Passive");
		
		foreach (WeaponInfo pItem in lItemCheck)
		{
			foreach (CardEffect pEffect in pItem.mpEquipment.CardEffects)
			{
				if (pEffect.IType == "NoWandering")
				{
					// The message is left out when the time is exactly 60.
					if(GameTime != 60)
					{
						mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NoWanderingZombie").Replace("%items", CLocalisationManager.GetText(pItem.mpEquipment.Name)));
					}
					return false;
				}
			}
		}

		if (CGameManager.DiceRoll(1, 1, 6, 0, false) >= 6)
		{
			return true;
		}

		mpMessageBox.SetText(CLocalisationManager.GetText("Enemy_WanderingZombieCheck_None"));
		return false;
	}
	
	public void AddWanderingZombie()
	{
		// A random zombie is added and made current; its own Escape flag governs escaping.
		StatsEnemy pWanderZombie = CStatsManager.Data.WanderingZombies[NGUITools.RandomRange(0, CStatsManager.Data.WanderingZombies.Count - 1)];
		AddToCombat(pWanderZombie);
		mpCurrentCombat = mlCurrentCombat[0];
		mpHouseCard.SetCardData(mpCurrentCombat, mpCurrentCombat.Escape, true);
		mpMessageBox.SetText(CLocalisationManager.GetText("Enemy_WanderingZombie_Text"));
		mbRangedAvailable = true;
	}
	#endregion

	/// <summary>
	/// Static like the field it sets, so it can be called without a CGame.
	/// </summary>
	public static void SetMusic(string musicTag)
	{
		NextMusic = musicTag;
	}
	
	/// <summary>
	/// Subtracts time, records the amount for messages, switches music at the 90, 60 and 30
	/// boundaries, and counts down item cooldowns.
	/// </summary>
	public void ReduceTime(int deltaTime)
	{
		mnTimeLost = deltaTime;
		
		// Log so we can detect when these values change.
		int nOldTime = GameTime;
		
		// Handle time:
		GameTime -= deltaTime;
		CSoundManager.PlaySFX("SFX_Time_Advance");
		
		// Change music:
		if (nOldTime > 90 && GameTime <= 90)
		{
			// The boundaries are tested in one else-if chain, so a call crossing two at once, say
			// 95 to 55, runs only the first; the time-out test runs only when no boundary was
			// crossed.
			SetMusic("Music_Game_02");
		}
		else if (nOldTime > 60 && GameTime <= 60)
		{
			SetMusic("Music_Game_03");
			
			if (CGameManager.mbReplayTutorial && !CGameManager.GetTutorialComplete(ETutorial.T_DayNight))
			{
				// Check for Melee skip effect.
				if (GameState == EGameState.GS_EndCard)
				{
					// The day-night tutorial resumes at GS_EndCard if it came during the end of a
					// card, otherwise at GS_SetCard.
					meTargetState = EGameState.GS_EndCard;
				}
				else
				{
					meTargetState = EGameState.GS_SetCard;
				}
				mpMessageBox.SetText(CLocalisationManager.GetText("Tutorial_DayNight"));
				GameState = EGameState.GS_TutorialConfirm;
				mpMessageBox.SetHighlightState(true);
				CGameManager.SetTutorialComplete(ETutorial.T_DayNight);
				CGameManager.InstantiateEffect("FX_Clock");
			}
			else
			{
				mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_NightFalls"));
				CGameManager.InstantiateEffect("FX_Clock");

			}
		}
		else if (nOldTime > 30 && GameTime <= 30)
		{
			SetMusic("Music_Game_04");
		}
		else if (GameTime <= 0)
		{
			CGameManager.ExitGame("EndGame_Time");
		}
		
		// Reduce all Cooldown Timers
		foreach (WeaponInfo pEquip in Equipment)
		{
			// Cooldowns drop by the time spent and stop at zero.
			pEquip.mnRoundsDisabled -= deltaTime;
			if (pEquip.mnRoundsDisabled < 0)
			{
				pEquip.mnRoundsDisabled = 0;
			}
		}
	}
	
	/// <summary>
	/// Plays the flip sound and animation, starts the house card's own animation and hides its
	/// highlight.
	/// </summary>
	public void FlipCard()
	{
		CSoundManager.PlaySFX("SFX_Card_Flip");

		mpCardAnimation.Play();
		mpHouseCard.StartAnimation();
		mpHouseCard.mpHighlight.SetActive(false);
	}
	
	/// <summary>
	/// Deals the top card of the current deck: resets per-card combat values, makes the card the
	/// only combatant, clears wandering checks and saves. GS_SetCard calls it before announcing the
	/// card.
	/// </summary>
	public void SetCard()
	{
		mpCurrentCard = mlCurrentDeck[0];
		
		// Always clear this on screen flip.
		if (mpCurrentCard.Name == "Enemy_Darkness_Name")
		{
			BypassRounds = 0;
		}

		switch (mpCurrentCard.Class)
		{
		case "Enemy":
		case "Trap":
		{
			mbCardIsEscapeable = mpCurrentCard.Escape;
		}
		break;
		
		default:
		{
			mbCardIsEscapeable = false;
		}
		break;
		}
		
		// Rewinds the flip animation so the new card shows face down.
		mpCardAnimation.gameObject.SampleAnimation(mpCardAnimation.clip, 0);
		mpUIScreen.mpEquipmentScreenButton.GetComponent<UIButton>().isEnabled = true;
		mpHouseCard.mpHighlight.SetActive(true);
		mpHouseCard.SetCardData(mpCurrentCard, mbCardIsEscapeable, false);
		mpPlayer.mCurrentCardID = mpCurrentCard.Identifier;
		
		// Reset per-card variables.
		mnRound = 0;
		HtHModifier = 0;
		mnLuckyModifier = 0;
		mnHtHCombat = 0;
		mnMarksCombat = 0;
		mbRangedAvailable = true;
		mbLuckyAvailable = false;
		mbHideAvailable = true;
		mnRoundsEscapeDisabled = 0;
		mbAutoEscape = false;
		
		if (mpPlayer.meSkill == ESkillType.ST_Hiding)
		{
			mbHideAvailable = true;
		}
		
		// Setup Encounter.
		mlCurrentCombat.Clear();
		// The drawn card is the only combatant until effects add more; the save below is taken
		// once the player record holds the card's identifier.
		mpCurrentCombat = mpCurrentCard;
		mlCurrentCombat.Add(mpCurrentCard);
		mlWanderingChecks.Clear();

		// Setup a save point.
		CGameManager.SetSaveState(mpPlayer);
	}
	
	/// <summary>
	/// Picks the encounter announcement by testing type Clear first, then class Trap, then Enemy,
	/// then anything else.
	/// </summary>
	public void SetCardMessage()
	{
		// Extra check, for clear cards, but would like to remove it from being possible by design.
		if (mpCurrentCombat.Type == "Clear")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Enemy_WanderingZombieCheck_Text"));
		}
		else if (mpCurrentCombat.Class == "Trap")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EncounterTrap"));
		}
		else if (mpCurrentCombat.Class == "Enemy")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EncounterEnemy").Replace("%name", CLocalisationManager.GetText(mpCurrentCombat.Name)));
		}
		else
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_EncounterDefault"));
		}
	}
	
	public void TrapSuccess()
	{
		mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_TrapAvoidedItem").Replace("%equipment", CLocalisationManager.GetText(mpTrapItem.mpEquipment.Name)));
		
		if(mpTrapItem.mpEquipment.EquipmentFX == "FX_Equipment")
		{
			CGameManager.InstantiateEffect("FX_Equipment");
		}
		
		if(mpTrapItem.mpEquipment.Sound != string.Empty)
		{
			CSoundManager.PlaySFX(mpTrapItem.mpEquipment.Sound);
		}
		
		// Only the direct call from GS_Item takes 1 time and flips the card; GS_Item's Update
		// spends that use. When this runs through mdProcessRoll, the state is GS_AttackRoll.
		if(GameState == EGameState.GS_Item)
		{
			ReduceTime(1);
			FlipCard();
		}
		else
		{
			UseItem(mpTrapItem);
		}
		DestroyCombatCard();
		mpTrapItem = null;
	}
	
	public void TrapFail()
	{
		// Only the locked door gets its own failure text; every other trap keeps the message
		// already shown.
		if (mpCurrentCard.Name == "Trap_LockedDoor_Name")
		{
			mpMessageBox.SetText(CLocalisationManager.GetText("Announcement_ShootFailShootObject"));
		}

		mpTrapItem = null;
		// Direct calls from GS_Item cost a time unit and return to the unturned card; after a roll
		// the fight moves to a new round.
		if (GameState == EGameState.GS_Item)
		{
			ReduceTime(1);
			GameState = EGameState.GS_PreAction;
		}
		else
		{
			NewCombatRound();
		}
	}
}
