/*
 * Plays a new game from the main menu through difficulty, comic skip, the six stat rolls of
 * character creation, the equipment screen and entering the house. The helpers build on each other
 * (NewGame, then Create, then Enter) and send clicks through one static host. Other tests call
 * CGameManager and CGame directly for dice text, effect filtering, equipment queries, deck
 * building and stat clamping, including the cases that end the game. CGameManager keeps its decks
 * and game in static fields, so each test starts the harness or calls CreateGame itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the Difficulty screen to the first house card, and the rules under it.</summary>
public class NewGameTests
{
	/// <summary>
	/// Set only by NewGame, so Do, Tap, Show and Enter need NewGame to have run first; tests that
	/// call GameHarness.Start directly never use it.
	/// </summary>
	static Host mpHost;
	/// <summary>
	/// Null until a game exists, and null again after quitting to the menu, as the pause test
	/// checks.
	/// </summary>
	static CGame Game { get { return CGameManager.mpGame; } }

	static void Do(params string[] commands)
	{
		foreach (string s in commands)
		{
			mpHost.Execute(s);
		}
	}

	static string Text(string key) { return CLocalisationManager.GetText(key); }
	static string Message { get { return GameHarness.Label("Anchor - Center/Text_General"); } }
	static string Hud(string stat) { return GameHarness.Label(stat + "/Text_Value"); }
	static string Points { get { return GameHarness.Label("Text_EquipmentSelect_Points"); } }

	static string PointsText(int points, int items)
	{
		// The placeholders are replaced as plain text, so they must appear exactly as spelled here
		// in the localised string; e.g. 15 points and 1 item fill both into the points line.
		return Text("EquipmentSelect_Points").Replace("%pointsRemaining", points.ToString()).Replace("%itemsRemaning", items.ToString());
	}

	/// <summary>The labels of the shown action buttons.</summary>
	static string[] Buttons()
	{
		// Reads the four button slots in order and drops empty labels, so a screen with only slot
		// 1 in use yields a one-element array.
		return Enumerable.Range(1, 4).Select(i => GameHarness.Label("Button_" + i + "/Text_Button")).Where(s => !string.IsNullOrEmpty(s)).ToArray();
	}

	/// <summary>
	/// The enum's integer value indexes the lookup table, which gives the localisation key for the
	/// button label.
	/// </summary>
	static string Action(EActionType action) { return Text(CGameManager.mActionNameLookup[(int)action]); }

	/// <summary>Main menu, optional Options toggles, New Game at a difficulty, Skip on the comic.</summary>
	static void NewGame(string difficulty = "Button_Easy", bool replay = true, bool dice = true, int seed = 1)
	{
		mpHost = GameHarness.StartAtMainMenu(seed);
		// Options are opened only when a toggle has to change; both Replay and Dice start On.
		if (!replay || !dice)
		{
			Do("click Button_Options");
			if (!replay) Do("click Button_Replay");
			if (!dice) Do("click Button_Dice");
			Do("click Button_Back");
		}
		Do("click Button_NewGame", "click " + difficulty, "click Button_SkipComic");
	}

	/// <summary>Character creation from the start text to the equipment step.</summary>
	static void Create()
	{
		// The first click leaves the start text. Each of the six stats then takes a click to roll,
		// 2.2 s for the die to settle, and a click to confirm.
		Do("click Button_1");
		for (int i = 0; i < 6; i++)
		{
			Do("click Button_1", "run 2.2", "click Button_1");
		}
	}

	/// <summary>
	/// E.g. "Pistol" becomes "Item_Pistol_Name", the name the equipment data uses.
	/// </summary>
	static string ItemName(string item) { return "Item_" + item + "_Name"; }

	static EquipmentCard[] Cards()
	{
		// FindObjectsOfType skips inactive objects, so this returns only the cards currently
		// shown.
		return Object.FindObjectsOfType(typeof(EquipmentCard)).Cast<EquipmentCard>().ToArray();
	}

	/// <summary>Steps the current category on until the item's card shows.</summary>
	static EquipmentCard Show(string item)
	{
		// The search is bounded at 20 page turns, so a missing item returns null rather than
		// looping forever. The 0.3 s run lets each turn finish before the cards are read again.
		for (int i = 0; i < 20; i++)
		{
			EquipmentCard pCard = Cards().FirstOrDefault(c => c.mpStatsCard.mpEquipment.Name == ItemName(item));
			if (pCard != null)
			{
				return pCard;
			}
			Do("click Button_ArrowRight", "run 0.3");
		}
		return null;
	}

	/// <summary>Opens the category and taps the item's card; the fail sound plays only when refused.</summary>
	static void Tap(string category, string item, bool refused = false)
	{
		Do("click Button_" + category);
		EquipmentCard pCard = Show(item);
		// The fail sounds already playing are counted before the tap, so the assert checks the
		// change: +1 when refused, 0 otherwise.
		int nFails = Sounding("SFX_Fail");
		EngineHost.Click(pCard.gameObject);
		EngineHost.Run(0.1f);
		Assert.Equal(nFails + (refused ? 1 : 0), Sounding("SFX_Fail"));
	}

	/// <summary>A new Easy game without tutorials, the items ("Category:Item") bought, Continue and Enter House.</summary>
	static void Enter(params string[] picks)
	{
		// replay: false switches Replay off in Options, which keeps the tutorial pages from
		// appearing.
		NewGame(replay: false);
		Create();
		// This click moves from the end of creation to the equipment screen.
		Do("click Button_1");
		foreach (string sPick in picks)
		{
			// "Gun:Pistol" splits into the category "Gun" and the item "Pistol".
			Tap(sPick.Split(':')[0], sPick.Split(':')[1]);
		}
		// Continue leaves the equipment screen, and Button_2 is the second action shown afterwards
		// (AT_InitEnd).
		Do("click Button_Continue", "click Button_2");
	}

	static int Sounding(string clip)
	{
		// Only sources that are playing the named clip count, so a sound that has finished drops
		// out of the total.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Count(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void NewGameOpensTheGameWithHudAndStartTextThenTheSixStartPagesConfirmOneByOne()
	{
		NewGame();
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(Text("CharCreation_Start"), Message);
		Assert.Equal("120", Hud("Clock"));
		Assert.Equal(new[] { Action(EActionType.AT_RollEnd) }, Buttons());
		Assert.True(CSoundManager.IsMusicPlaying("Music_Game_01"));

		Create();
		// No items are bought here. Replay is left on, so the six tutorial pages follow, one per
		// confirm.
		Do("click Button_1", "click Button_Continue", "click Button_2");
		for (int i = 1; i <= 6; i++)
		{
			Assert.Contains("TutorialOverlay", GameHarness.Shown());
			Assert.NotNull(GameHarness.Find("TutorialOverlay/Tutorial_" + i));
			Assert.Equal(Text("Tutorial_NewGame" + i + "Message"), Message);
			Assert.Equal(new[] { Action(EActionType.AT_TutorialConfirm) }, Buttons());
			Do("click Button_1");
		}
		Assert.DoesNotContain("TutorialOverlay", GameHarness.Shown());
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
		Assert.True(CGameManager.GetTutorialComplete(ETutorial.T_Start6));
		// EngineHost.Exceptions collects exceptions raised during play; none may occur along the
		// whole path.
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CharacterCreationRollsEachStatOntoTheHudAndNamesTheSkill(bool dice)
	{
		NewGame(dice: dice);
		Do("click Button_1");
		Transform pDie = GameHarness.Find("Object_DiceRoll").transform.FindChild("Dice_Ani_01/Dice");
		string[] lHud = { "Wounds", "Reflex", "Marksman", "HtH", "Endurance", "Skill" };
		for (int i = 0; i < 6; i++)
		{
			// Each stat step is a dictionary with "title", "text" and "glow" keys. They drive the
			// roll label, the message and the highlighted HUD element, and only the current step's
			// glow may be visible.
			Dictionary<string, string> pStep = Game.mpPlayer.mlStats[i];
			Assert.Equal(pStep["title"], GameHarness.Label("StatRoll/StatText"));
			Assert.Equal(Text(pStep["text"]), Message);
			Assert.NotNull(GameHarness.Find(pStep["glow"] + "/Glow"));
			Assert.True(i == 0 || GameHarness.Find(Game.mpPlayer.mlStats[i - 1]["glow"] + "/Glow") == null);
			Assert.Equal(new[] { Action(EActionType.AT_StatRoll) }, Buttons());
			// A marker rotation is set before each roll, so the assert after the click can tell
			// whether the die was turned.
			Quaternion qMark = Quaternion.Euler(10f, 20f, 30f);
			pDie.localRotation = qMark;
			Do("click Button_1");
			// With dice the die turns to its face and the value waits for it; without, it shows at once.
			Assert.Equal(dice, string.IsNullOrEmpty(Hud(lHud[i])));
			Assert.Equal(dice, !pDie.localRotation.Equals(qMark));
			Do("run 2.2");
			Assert.False(string.IsNullOrEmpty(Hud(lHud[i])));
			Assert.Equal(new[] { Action(EActionType.AT_RollEnd) }, Buttons());
			Do("click Button_1");
		}
		PlayerStats p = Game.mpPlayer;
		// Wounds show as current/max, and the skill shows as the localised name of its enum value.
		Assert.Equal(new[] { p.mnWounds + "/" + p.mnWoundsMax, p.mnReflex.ToString(), p.mnMarksman.ToString(), p.mnHtH.ToString(), p.mnEndurance.ToString(), Text(p.meSkill.ToString()) },
			lHud.Select(Hud).ToArray());
		Assert.Equal(new[] { p.meSkill }, p.mlSkills);
		Assert.Equal(Text("CharCreation_EquipmentSelect"), Message);
		// The poison readout's maximum is the rolled Endurance.
		Assert.Equal("0/" + p.mnEndurance, Hud("Poison"));
		Assert.Equal(new[] { Action(EActionType.AT_StatEquipment) }, Buttons());
	}

	[Fact]
	public void EquipmentPurchaseChargesRefusesRefundsRevealsAndReturns()
	{
		// The shuffle check further down (file order must differ from shown order) depends on this
		// seed.
		NewGame("Button_Medium", seed: 3);
		Create();
		Do("click Button_1");
		Assert.Equal("Equipment", GameHarness.Shown()[0]);
		CEquipmentScreen pScreen = GameHarness.Find("Equipment").GetComponent<CEquipmentScreen>();
		// The Laser Lance starts selected and counts as the one item in the 15-point line.
		Assert.Equal(new[] { ItemName("LaserLance") }, pScreen.SelectedEquipment.Select(e => e.Name));
		Assert.Equal(PointsText(15, 1), Points);

		// Face down on Medium: letter, code, type and cost; the category shuffled.
		EquipmentCard[] lCards = Cards();
		Assert.Equal(new[] { "A", "B" }, lCards.Select(c => c.mpItemLabel.text).OrderBy(s => s));
		Assert.All(lCards, c => Assert.Equal("H", c.transform.FindChild("Card_Equip/Front/Text/Text_Equipment_Letter").GetComponent<UILabel>().text));
		Assert.Equal(Text("EquipmentSelect_Cost").Replace("%itemCost", "2"), lCards[0].transform.FindChild("Card_Equip/Equipment_Cost/Equipment_Cost_Front/Text_Equipment_Points").GetComponent<UILabel>().text);
		// Card_Equip/Back stays inactive until the reveal is bought; after it, every card has it
		// active.
		Assert.False(lCards[0].transform.FindChild("Card_Equip/Back").gameObject.activeSelf);
		Do("click Button_Device");
		// The Device cards must be the same set as the "D" entries in the data, in a different
		// order, which shows the category was shuffled.
		List<string> lFileOrder = CStatsManager.GetEquipment.Where(e => e.Code == "D").Select(e => e.Name).ToList();
		Assert.Equal(lFileOrder.OrderBy(s => s), pScreen.mlEquipmentCards.Select(e => e.Name).OrderBy(s => s));
		Assert.NotEqual(lFileOrder, pScreen.mlEquipmentCards.Select(e => e.Name));

		// Holding a card over a second enlarges it; holding again shrinks it (each press also taps it).
		Transform pCentre = GameHarness.Find("Card_Nodes/Node_Card_Center").transform;
		// Places the centre node at a known spot: an enlarged card must sit there, and a shrunk
		// card must return to vStart.
		pCentre.localPosition = new Vector3(0f, 0f, -50f);
		EquipmentCard pHeld = Cards()[0];
		Vector3 vStart = pHeld.transform.position;
		EngineHost.Hold(pHeld.gameObject, 0.9f);
		Assert.False(pHeld.bScaled);
		EngineHost.Hold(pHeld.gameObject, 1.5f);
		Assert.True(pHeld.bScaled);
		Assert.Equal(pCentre.position, pHeld.transform.position);
		EngineHost.Hold(pHeld.gameObject, 0.5f);
		Assert.False(pHeld.bScaled);
		Assert.Equal(vStart, pHeld.transform.position);
		// The three holds and this click are four taps of the same card, and the points line is
		// back at 15 with 1 item.
		EngineHost.Click(pHeld.gameObject);
		EngineHost.Run(0.1f);
		Assert.Equal(PointsText(15, 1), Points);

		// Picks charge, a second gun or heavy weapon is refused, unpicking refunds.
		Tap("Gun", "Pistol");
		// Pistol costs 3: 15 becomes 12 and the items go from 1 to 2. Flamethrower then costs 4
		// (12 to 8), and MediKit costs 2 (8 to 6); tapping MediKit again refunds it back to 8.
		Assert.Equal(PointsText(12, 2), Points);
		Tap("Gun", "Shotgun", true);
		Tap("Heavy", "Flamethrower");
		Tap("Heavy", "GrenadeLauncher", true);
		Assert.Equal(PointsText(8, 3), Points);
		Tap("Device", "MediKit");
		Assert.Equal(PointsText(6, 4), Points);
		Tap("Device", "MediKit");
		Assert.Equal(PointsText(8, 3), Points);

		// Select shows the picks: the Laser Lance, the heavy weapon, then the gun.
		Do("click Button_Select");
		// The picks are listed as Laser Lance, heavy weapon, gun, whatever the order they were
		// tapped in.
		Assert.Equal(new[] { "LaserLance", "Flamethrower", "Pistol" }.Select(ItemName), pScreen.mlEquipmentCards.Select(e => e.Name));
		Assert.Equal(new[] { "LaserLance", "Flamethrower" }.Select(ItemName), Cards().OrderBy(c => c.mpItemLabel.text).Select(c => c.mpStatsCard.mpEquipment.Name));

		// The reveal costs 2 after a confirmation and turns the cards.
		Do("click Button_BuyReveal");
		Assert.Equal(Text("Reveal_Warning"), GameHarness.Label("Overwrite/Text_Overwrite"));
		Do("click Button_Yes");
		// The reveal takes 2 points (8 to 6) but leaves the item count at 3.
		Assert.Equal(PointsText(6, 3), Points);
		Assert.True(Game.CardsRevealed);
		Assert.Null(GameHarness.Find("Button_BuyReveal"));
		Assert.All(Cards(), c => Assert.True(c.transform.FindChild("Card_Equip/Back").gameObject.activeSelf));

		// Past the points, then (given more points) past 13 items.
		foreach (string sItem in new[] { "MediKit", "Rope", "Lockpicks" })
		{
			Tap("Device", sItem);
		}
		Tap("Device", "WireCutters", true);
		Assert.Equal(PointsText(0, 6), Points);
		// Adding 20 points directly moves the limit from points to the item count. Seven clothing
		// items bring it from 6 to 13 items and from 20 to 13 points, and Decoy is then refused at
		// 13 items.
		Game.EquipmentPoints += 20;
		foreach (string sItem in new[] { "Helmet", "BodyArmour", "HazmatSuit", "GasMask", "CombatGloves", "NightVisionGoggles", "ImplosionWaistcoat" })
		{
			Tap("Clothing", sItem);
		}
		Tap("Device", "Decoy", true);
		Assert.Equal(PointsText(13, 13), Points);
		Do("click Button_Continue");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(EGameState.GS_InitEnd, Game.GameState);
		Assert.Equal(Text("CharCreation_End"), Message);
		// Back in the game at GS_InitEnd, with both the equipment action and the init-end action
		// offered.
		Assert.Equal(new[] { Action(EActionType.AT_StatEquipment), Action(EActionType.AT_InitEnd) }, Buttons());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StartCarriesAndChargesTheItemsFitsCatsAndShowsTheFirstCard()
	{
		// Buying CATS opens a fitting step on the equipment screen that offers only the Laser
		// Lance and the Pistol, not the Remote Camera.
		Enter("Device:CATS", "Gun:Pistol", "Device:RemoteCamera");
		Assert.Equal("EquipmentSelection", GameHarness.Shown()[0]);
		Assert.Equal(Text("EquipmentSelect_CATS"), Points);
		Assert.Equal(new[] { "LaserLance", "Pistol" }.Select(ItemName), Cards().Select(c => c.mpStatsCard.mpEquipment.Name).OrderBy(s => s));
		// Tapping the Pistol fits CATS to it, and Continue confirms.
		EngineHost.Click(Show("Pistol").gameObject);
		Do("run 0.1", "click Button_Continue");

		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		// After fitting, CATS no longer appears as its own item; it survives only as the Pistol's
		// mbCats flag (compare the Cancel test, where CATS stays carried).
		Assert.Equal(new[] { "LaserLance", "Pistol", "RemoteCamera" }.Select(ItemName), Game.Equipment.Select(e => e.mpEquipment.Name).OrderBy(s => s));
		Assert.True(Game.Equipment.Single(e => e.mpEquipment.Name == ItemName("Pistol")).mbCats);
		// The Easy start of 18 points, less the 7 spent on the three items.
		Assert.Equal(18 - 7, Game.EquipmentPoints);
		Assert.Same(CGameManager.mHouseDeck1[0], Game.mpCurrentCard);
		Assert.Equal(Game.mpCurrentCard.CardBack, GameHarness.Label("Card_Back/Text/Text_Room_Name"));
		// The announcement is one of four default texts, filled with deck "One" and card 1 of 54.
		Assert.Contains(Message, Enumerable.Range(1, 4).Select(i => Text("Announcement_DefaultText" + i)
			.Replace("%deckNumber", "One").Replace("%cardCurrent", "1").Replace("%cardTotal", "54")));
		Assert.Equal(new[] { Action(EActionType.AT_Item) }, Buttons());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackOnTheCatsFittingLeavesItUnfittedAndEnterHouseShowsTheFirstRoom()
	{
		Enter("Device:CATS", "Gun:Pistol");
		StatsCardBase pFirst = CGameManager.mHouseDeck1[0];
		// Cancel skips the fitting, and Button_2 enters the house. Deck one still holds 54 cards,
		// so showing the first card did not take it out of the deck.
		Do("click Button_Cancel", "click Button_2");
		Assert.Same(pFirst, Game.mpCurrentCard);
		Assert.Equal(54, CGameManager.mHouseDeck1.Count);
		Assert.False(Game.Equipment.Single(e => e.mpEquipment.Name == ItemName("Pistol")).mbCats);
		Assert.NotNull(Game.Equipment.Find(e => e.mpEquipment.Name == ItemName("CATS")));
	}

	[Fact]
	public void PauseStopsTheClockAndItsBackOptionsHelpAndQuitWork()
	{
		NewGame();
		// The second click rolls the first stat (Wounds). Pausing before its 2.2 s settle leaves
		// the Wounds readout empty, even after 3 s at time scale 0.
		Do("click Button_1", "click Button_1", "click Button_Pause");
		Assert.Equal("Pause", GameHarness.Shown()[0]);
		Assert.Equal(0f, Time.timeScale);
		Do("run 3");
		Assert.Equal("", Hud("Wounds"));
		Do("click Button_Options");
		Assert.Equal("Options", GameHarness.Shown()[0]);
		Do("click Button_Back", "click Button_Help");
		Assert.Equal("Help", GameHarness.Shown()[0]);
		Do("click Button_Back");
		Assert.Equal("Pause", GameHarness.Shown()[0]);
		Do("click Button_Back");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(1f, Time.timeScale);
		Do("run 2.2");
		Assert.NotEqual("", Hud("Wounds"));

		Do("click Button_Pause", "click Button_Quit");
		Assert.Contains("Confirm", GameHarness.Shown());
		Assert.Equal(Text("Quit_WarningApp"), GameHarness.Label("Overwrite/Text_Overwrite"));
		Do("click Button_No");
		Assert.Equal("Pause", GameHarness.Shown()[0]);
		Assert.NotNull(Game);
		Do("click Button_Quit", "click Button_Yes");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
		Assert.Null(Game);
	}

	[Fact]
	public void HudEquipmentButtonListsWhatThePlayerCarriesAndBackReturns()
	{
		Enter("HTH:Knife", "Clothing:Helmet", "Device:MediKit");
		// The buttons are recorded so that returning from the carried-items view must restore
		// exactly the same actions.
		string[] lButtons = Buttons();
		Do("click Button_Equipment");
		Assert.Equal("EquipmentSelection", GameHarness.Shown()[0]);
		Assert.Equal(Text("EquipmentSelect_Carried"), Points);
		Assert.Null(GameHarness.Find("Button_Continue"));
		HashSet<string> lSeen = new HashSet<string>();
		// Each page shows only part of the carried items, so four page turns are collected into a
		// set.
		for (int i = 0; i < 4; i++)
		{
			lSeen.UnionWith(Cards().Select(c => c.mpStatsCard.mpEquipment.Name));
			Do("click Button_ArrowRight", "run 0.3");
		}
		Assert.Equal(new[] { "Helmet", "Knife", "LaserLance", "MediKit" }.Select(ItemName), lSeen.OrderBy(s => s));
		Do("click Button_Cancel");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
		Assert.Equal(lButtons, Buttons());
	}

	[Theory]
	[InlineData("3", 3, 3)]
	[InlineData("-1", -1, -1)]
	[InlineData("", 0, 0)]
	[InlineData("1D3", 1, 3)]
	[InlineData("1D6", 1, 6)]
	[InlineData("2D6+4", 6, 16)]
	[InlineData("1D6-1", 0, 5)]
	public void DiceTextGivesEveryValueInItsRangeAndNoOther(string text, int min, int max)
	{
		// A fixed seed and 600 draws must hit both ends of the range and every value between. E.g.
		// "2D6+4" gives 2..12 plus 4 = 6..16, which is 11 distinct values; "1D6-1" gives 0..5; ""
		// always gives 0.
		EngineHost.Seed(7);
		int[] lValues = Enumerable.Range(0, 600).Select(i => CGameManager.GetValue(text)).ToArray();
		Assert.Equal(min, lValues.Min());
		Assert.Equal(max, lValues.Max());
		Assert.Equal(max - min + 1, lValues.Distinct().Count());
	}

	static CardEffect Effect(string item, string type)
	{
		// Takes the first effect of the given type on the item's card; Single throws if the item
		// name is missing or occurs more than once.
		return CStatsManager.GetEquipment.Single(e => e.Name == ItemName(item)).CardEffects.First(e => e.IType == type);
	}

	[Theory]
	[InlineData("Pistol", "Ranged", "Zombie", "", "Ranged", "Active", true)]
	[InlineData("Pistol", "Ranged", "Darkness", "", "Ranged", "Active", false)]
	[InlineData("LaserLance", "Ranged", "Darkness", "", "Ranged", "", true)]
	[InlineData("Helmet", "DamageReduction", "Zombie", "Damage", "", "Passive", true)]
	[InlineData("Helmet", "DamageReduction", "Zombie", "Radiation", "", "Passive", false)]
	[InlineData("Helmet", "DamageReduction", "", "Damage", "", "Active", false)]
	[InlineData("HazmatSuit", "PoisonReduction", "RatPack", "Poison", "", "", true)]
	[InlineData("Knife", "StatIncrease", "Mutant", "HtH", "StatIncrease", "Active", true)]
	[InlineData("CombatGloves", "StatIncrease", "Mutant", "HtH", "StatIncrease", "Active", false)]
	public void IsValidEffectFiltersOnTypeAbilityStatAndTargets(string item, string effect, string target, string stat, string type, string ability, bool valid)
	{
		// Each row varies one or two filters: Pistol fits Zombie but not Darkness, the Helmet
		// reduces Damage but not Radiation, and the Knife's HtH bonus is Active while the Gloves'
		// is not.
		Assert.Equal(valid, CGameManager.IsValidEffect(Effect(item, effect), target, stat, type, ability));
	}

	[Fact]
	public void EquipmentQueriesOfferTheUsableCarriedItemsOfAKind()
	{
		GameHarness.Start();
		CGameManager.CreateGame();
		string[] lItems = { "Pistol", "Knife", "Helmet", "CombatGloves", "MediKit", "CATS", "Rope", "Chainsaw", "Flare", "LaserLance" };
		foreach (string sItem in lItems)
		{
			// The cards are added straight to a game made without the UI, in list order, so
			// indexes 7 and 8 below are Chainsaw and Flare.
			Game.Equipment.Add(new WeaponInfo(CStatsManager.GetEquipment.Single(e => e.Name == ItemName(sItem))));
		}
		System.Func<IEnumerable<WeaponInfo>, string[]> Names = l => l.Select(w => w.mpEquipment.Name.Replace("Item_", "").Replace("_Name", "")).ToArray();

		Assert.Equal(new[] { "Pistol", "Knife" }, Names(CGameManager.GetCards("Ranged", "Zombie")));
		Assert.Equal(new[] { "LaserLance" }, Names(CGameManager.GetCards("Ranged", "Darkness", "Active")));
		Assert.Equal(new[] { "Knife" }, Names(CGameManager.GetCards("Melee")));
		Assert.Equal(new[] { "Chainsaw", "Flare" }, Names(CGameManager.GetCards("MeleeTool", "Zombie")));
		// GetCardsFromBack matches on the room of the card back: Rope for Elevator, nothing for
		// Kitchen.
		Assert.Equal(new[] { "Rope" }, Names(CGameManager.GetCardsFromBack("Item", "Elevator")));
		Assert.Empty(CGameManager.GetCardsFromBack("Item", "Kitchen"));

		// Used up or disabled items drop out.
		Game.Equipment[7].mnWeaponUses = 0;
		Game.Equipment[8].mnRoundsDisabled = 2;
		Assert.Empty(CGameManager.GetCards("MeleeTool", "Zombie"));

		// Clear items, without those that heal (as when wounds are full).
		List<WeaponInfo> lClear = CGameManager.GetCards("Clear");
		Assert.Equal(new[] { "MediKit", "CATS" }, Names(lClear));
		// Dropping the items with a Heal effect leaves only CATS.
		Assert.Equal(new[] { "CATS" }, Names(CGameManager.RemoveCardsWithEffect(lClear, "Heal")));

		// Effects: passive HtH bonus from the gloves, active from the knife, damage from the helmet.
		Assert.Equal(new[] { Effect("CombatGloves", "StatIncrease") }, CGameManager.GetValidEffects(Game.Equipment, "Zombie", "HtH", "StatIncrease", "Passive"));
		Assert.Equal(new[] { Effect("Knife", "StatIncrease") }, CGameManager.GetValidEffects(Game.Equipment, "Zombie", "HtH", "StatIncrease", "Active"));
		Assert.Equal(new[] { Effect("Helmet", "DamageReduction") }, CGameManager.GetValidEffects(Game.Equipment, "Zombie", "Damage", "", "Passive"));
	}

	[Fact]
	public void CreateGameBuildsTwoShuffledDecksWithTheDarknessInDeckTwoAndEmptyDiscards()
	{
		GameHarness.Start(5);
		// A card is put into a discard list and the destroyed list, so the asserts can show that
		// CreateGame empties them.
		CGameManager.mHouseDeckDiscard1.Add(CStatsManager.Data.GetCard("Dump01"));
		CGameManager.mDestroyedCards.Add(CStatsManager.Data.GetCard("Dump01"));
		CGameManager.CreateGame();
		List<string> lFirst = CGameManager.mHouseDeck1.Select(c => c.Identifier).ToList();
		List<string> lSecond = CGameManager.mHouseDeck2.Select(c => c.Identifier).ToList();

		Assert.Equal(54, lFirst.Count);
		Assert.Equal(54, lSecond.Count);
		Assert.DoesNotContain("Darkness01", lFirst);
		// Darkness01 must appear exactly once, and only in deck two.
		Assert.Single(lSecond, "Darkness01");
		List<string> lFile1 = CStatsManager.Data.HouseDeck1.Select(c => c.Identifier).ToList();
		List<string> lFile2 = CStatsManager.Data.HouseDeck2.Select(c => c.Identifier).ToList();
		Assert.Equal(lFile1.OrderBy(s => s), lFirst.OrderBy(s => s));
		Assert.Equal(lFile2.OrderBy(s => s), lSecond.OrderBy(s => s));
		Assert.NotEqual(lFile1, lFirst);
		Assert.NotEqual(lFile2, lSecond);
		Assert.Empty(CGameManager.mHouseDeckDiscard1);
		Assert.Empty(CGameManager.mHouseDeckDiscard2);
		Assert.Empty(CGameManager.mDestroyedCards);

		// A second CreateGame shuffles again from the advanced random state, so the order changes.
		CGameManager.CreateGame();
		Assert.NotEqual(lFirst, CGameManager.mHouseDeck1.Select(c => c.Identifier));
	}

	[Theory]
	[InlineData("Reflex", 20, "Reflex", "12", null)]
	[InlineData("Reflex", 2, "Reflex", "6", null)]
	[InlineData("HtH", 99, "HtH", "13", null)]
	[InlineData("HtH", 0, "HtH", "7", null)]
	[InlineData("Marksman", 5, "Marksman", "3", null)]
	[InlineData("Marksman", -5, "Marksman", "-2", null)]
	[InlineData("InitialMarksman", 1, "Marksman", "-2", null)]
	[InlineData("InitialMarksman", 8, "Marksman", "3", null)]
	[InlineData("Endurance", 40, "Endurance", "30", null)]
	[InlineData("Endurance", 0, "Endurance", "1", null)]
	[InlineData("InitialWoundsMax", 25, "Wounds", "18/18", null)]
	[InlineData("InitialWoundsMax", 0, "Wounds", "1/1", null)]
	[InlineData("WoundsMax", 30, "Wounds", "10/18", null)]
	[InlineData("Wounds", 15, "Wounds", "10/10", null)]
	[InlineData("Wounds", -3, "Wounds", "0/10", "EndGame_Wounds")]
	[InlineData("Poison", -2, "Poison", "0/10", null)]
	[InlineData("Poison", 12, "Poison", "10/10", "EndGame_Venom")]
	[InlineData("Radiation", 99, "Radiation", "10/10", "EndGame_Radiation")]
	public void StatsAreClampedAsCGameSetsThemAndTheFatalOnesEndTheGame(string stat, int value, string hud, string shown, string endCase)
	{
		NewGame();
		// Wounds max and Endurance are set to 10 first, so the limits are known. Poison and
		// Radiation cap at Endurance (10), Wounds cap at the max (10), and WoundsMax 30 stops at
		// 18 while the current wounds stay 10.
		Game.InitialWoundsMax = 10;
		Game.Endurance = 10;
		Transform pHud = GameHarness.Find("UIScreen").transform;
		// Reflection sets the named CGame property, so every row goes through that property's
		// setter and its clamping. E.g. Reflex 20 shows 12 and Reflex 2 shows 6.
		typeof(CGame).GetProperty(stat).SetValue(Game, value);
		// Endurance, Poison and Radiation sit on the bottom-right anchor, and the other stats on
		// the bottom-left.
		Assert.Equal(shown, pHud.FindChild("GUILayer/Anchor - " + (new[] { "Endurance", "Poison", "Radiation" }.Contains(hud) ? "BottomRight/" : "BottomLeft/") + hud + "/Text_Value").GetComponent<UILabel>().text);
		// Only the fatal rows end the game, which clears mpGame and shows the EndGame screen with
		// that row's outcome text.
		Assert.Equal(endCase == null, Game != null);
		if (endCase != null)
		{
			Assert.Contains("EndGame", GameHarness.Shown());
			Assert.Equal(Text(endCase), GameHarness.Label("Text_Outcome"));
		}
	}
}
