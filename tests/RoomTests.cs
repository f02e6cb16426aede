/*
 * Drives the game through its UI host to check house rooms, using items on a card, leaving the
 * building, the nine endings and the deck helpers. Each test calls EnterHouse first, which stacks
 * chosen cards on deck one and adds items before the house is entered. Later steps click buttons
 * or cards by their shown text, and the helpers read labels back from the screen. SeedSo fixes the
 * random generator before a step so that its dice rolls give a known outcome. Game reads the
 * current game from CGameManager on every access, so it is null once an ending has cleared it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rooms, items on a card, leaving the building and the endings, and the rules under them.</summary>
public class RoomTests
{
	/// <summary>
	/// Set by each EnterHouse and shared by all the helpers, so a helper that clicks needs
	/// EnterHouse to have run first in the same test.
	/// </summary>
	static Host mpHost;
	static CGame Game { get { return CGameManager.mpGame; } }

	/// <summary>
	/// A new Easy game with tutorials off, through character creation, into the house: the named cards on
	/// top of deck one (one copy of each taken out), the named items (without "Item_"/"_Name") carried.
	/// </summary>
	static void EnterHouse(string[] cards, params string[] items)
	{
		mpHost = GameHarness.StartAtHouseDoor();
		// The names are reversed because each one is inserted at the top, so the first name ends
		// up on top. For { "A", "B" }, B goes to index 0 and then A goes in front of it, giving A,
		// B. Removing a copy first keeps the deck size unchanged; if no copy is found, Find
		// returns null and nothing is removed.
		foreach (string sCard in cards.Reverse())
		{
			CGameManager.mHouseDeck1.Remove(CGameManager.mHouseDeck1.Find(c => c.Identifier == sCard));
			CGameManager.mHouseDeck1.Insert(0, CStatsManager.Data.GetCard(sCard));
		}
		foreach (string sItem in items)
		{
			// Each item becomes a fresh WeaponInfo, added before the house is entered so it counts
			// as carried from the first room.
			Game.Equipment.Add(new WeaponInfo(Item(sItem)));
		}
		mpHost.Execute("click Button_2");
	}

	static StatsEquipmentBase Item(string name)
	{
		// Gives null when no equipment has that name, so a misspelt item makes Carried and the
		// card lookups find nothing.
		return CStatsManager.GetEquipment.Find(e => e.Name == "Item_" + name + "_Name");
	}

	static WeaponInfo Carried(string name)
	{
		// Gives null when the item is not carried; the tests use this to check that an item was
		// used up or swapped.
		return Game.Equipment.Find(e => e.mpEquipment == Item(name));
	}

	/// <summary>The text of a key, with each token of the pairs (token, value) replaced.</summary>
	static string Text(string key, params string[] pairs)
	{
		string sText = CLocalisationManager.GetText(key);
		// Tokens are replaced in pair order, so the array needs an even length. Text("K", "%a",
		// "1") swaps every "%a" in K's text for "1".
		for (int i = 0; i < pairs.Length; i += 2)
		{
			sText = sText.Replace(pairs[i], pairs[i + 1]);
		}
		return sText;
	}

	static string Message { get { return GameHarness.Label("Anchor - Center/Text_General"); } }

	/// <summary>
	/// int.Parse throws if the clock label is not a plain number.
	/// </summary>
	static int Clock { get { return int.Parse(GameHarness.Label("Clock/Text_Value")); } }

	static string[] Buttons()
	{
		// Empty labels are dropped, so the array holds only the shown buttons, in button order.
		return Enumerable.Range(1, 4).Select(i => GameHarness.Label("Button_" + i + "/Text_Button")).Where(s => !string.IsNullOrEmpty(s)).ToArray();
	}

	/// <summary>
	/// "Continue" looks up "Action_Continue", while "PlayerAction_MarksmanCheckRoll" contains '_'
	/// and is used as it stands.
	/// </summary>
	static string[] Labels(params string[] keys) { return keys.Select(k => Text(k.Contains("_") ? k : "Action_" + k)).ToArray(); }

	/// <summary>Clicks the action button showing this text ("Action_" + key unless the key has a '_').</summary>
	static void Act(string key)
	{
		// The button number is the position among the non-empty labels plus one. This lines up
		// with the real button only while the shown buttons fill Button_1 upward without gaps.
		int n = Array.IndexOf(Buttons(), Labels(key)[0]);
		Assert.True(n >= 0, "No button " + key + " among " + string.Join(", ", Buttons()));
		mpHost.Execute("click Button_" + (n + 1));
	}

	static void Turn() { mpHost.Execute("click Card_House_Parent"); }

	/// <summary>Seeds the generator with the first seed whose next draws pass the test.</summary>
	static void SeedSo(Func<bool> test)
	{
		int s = 1;
		// Each candidate seed is set before the test runs, and the test uses up draws. Seeding s
		// again afterwards rewinds the generator, so the game's next draws are the very ones the
		// test checked. If no seed passes, the loop never ends.
		for (EngineHost.Seed(s); !test(); EngineHost.Seed(++s))
		{
		}
		EngineHost.Seed(s);
	}

	/// <summary>
	/// Range with int bounds excludes the upper bound, so this gives 1 to 6.
	/// </summary>
	static int D6() { return UnityEngine.Random.Range(1, 7); }

	static List<EquipmentCard> Cards()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(EquipmentCard)).Cast<EquipmentCard>().Where(c => c.gameObject.activeInHierarchy).ToList();
	}

	/// <summary>The items the shown equipment screen offers, browsed with its arrows.</summary>
	static string[] Offered()
	{
		HashSet<string> lNames = new HashSet<string>();
		// Pages through at most 14 screens. The set merges names seen on more than one page, and
		// the loop stops early once the right arrow is gone.
		for (int i = 0; i < 14; i++)
		{
			Cards().ForEach(c => lNames.Add(c.mpStatsCard.mpEquipment.Name.Replace("Item_", "").Replace("_Name", "")));
			if (GameHarness.Find("Button_ArrowRight") == null)
			{
				break;
			}
			mpHost.Execute("click Button_ArrowRight");
		}
		return lNames.OrderBy(n => n).ToArray();
	}

	/// <summary>Picks the shown equipment card of that item, browsing with the arrows, and continues.</summary>
	static void Choose(string item)
	{
		Tap(item);
		mpHost.Execute("click Button_Continue");
	}

	/// <summary>Taps the shown equipment card of that item, browsing with the arrows.</summary>
	static void Tap(string item)
	{
		// Clicks right until that item's card is shown, up to 30 times. First then throws if the
		// card never appeared.
		for (int i = 0; !Cards().Exists(c => c.mpStatsCard.mpEquipment == Item(item)) && i < 30; i++)
		{
			mpHost.Execute("click Button_ArrowRight");
		}
		EngineHost.Click(Cards().First(c => c.mpStatsCard.mpEquipment == Item(item)).gameObject);
	}

	[Fact]
	public void RoomsEmptyFirstAidDumpsSecretPassageAndClearWithItsWanderingZombie()
	{
		EnterHouse(new[] { "Empty01", "FirstAid01", "Dump01", "Dump03", "Dump02", "Secret01", "Zombie01", "Clear01" }, "Pistol");
		int nPoints = Game.EquipmentPoints;
		// A six on the wandering-zombie check brings the zombie, as the last room of this test
		// shows, so any lower roll keeps this room quiet.
		SeedSo(() => D6() < 6);
		Turn();
		Assert.Equal(Labels("Continue"), Buttons());
		Act("Continue");
		Assert.Equal(Text("Enemy_WanderingZombieCheck_None"), Message);
		Assert.Equal(Labels("EndTurn", "Wait"), Buttons());
		Act("EndTurn");

		Turn();
		Act("Continue");
		Assert.NotNull(Carried("MediKit"));
		Act("EndTurn");
		// The first-aid card is destroyed when the turn ends, not when it is turned.
		Assert.Equal("FirstAid01", CGameManager.mDestroyedCards.Single().Identifier);

		Turn();
		Assert.Equal(Labels("DumpItem", "DumpClip"), Buttons());
		Act("DumpItem");
		Assert.Equal(new[] { "Equipment", "UIScreen", "MessageBox" }, GameHarness.Shown());
		// The MediKit from the first-aid room is carried, and the dump does not offer it.
		Assert.DoesNotContain("MediKit", Offered());
		Choose("Rope");
		Assert.NotNull(Carried("Rope"));
		// Taking an item at a dump leaves equipment points unchanged.
		Assert.Equal(nPoints, Game.EquipmentPoints);
		Assert.Equal(Labels("EndTurn", "Wait"), Buttons());
		Act("EndTurn");

		// Emptying the Pistol lets the refill at the next dump have a visible effect; the test
		// then expects 6 uses after the refill.
		Carried("Pistol").mnWeaponUses = 1;
		Turn();
		Assert.Equal(Labels("DumpClip", "DumpRefil"), Buttons());
		Act("DumpClip");
		Choose("Pistol");
		Assert.Equal(1, Carried("Pistol").mnClips);
		Act("EndTurn");

		Turn();
		Assert.Equal(Labels("DumpItem", "DumpClip", "DumpRefil"), Buttons());
		Act("DumpRefil");
		Choose("Pistol");
		Assert.Equal(6, Carried("Pistol").mnWeaponUses);
		Act("EndTurn");

		Turn();
		// The seeded roll of 4 is expected to leave 5 bypass rounds. Using the passage skips
		// Zombie01, takes two rounds and leaves the clock unchanged.
		SeedSo(() => D6() + D6() == 4);
		Act("Continue");
		mpHost.Execute("run 2.5");
		Assert.Equal(5, Game.BypassRounds);
		Act("EndTurn");
		int nClock = Clock;
		Assert.Equal(Labels("Bypass"), Buttons());
		Assert.Equal(Text("Announcement_DefaultTextSecretPassage", "%deckNumber", "One", "%cardCurrent", "3", "%cardTotal", "50"), Message);
		Act("Bypass");
		Assert.Equal("Clear01", Game.mpCurrentCard.Identifier);
		Assert.Equal(new[] { 3, nClock }, new[] { Game.BypassRounds, Clock });

		Turn();
		Assert.Equal(Text("Enemy_WanderingZombieCheck_Text"), Message);
		// A six on the check brings a wandering zombie into combat in the Clear01 room.
		SeedSo(() => D6() == 6);
		Act("Continue");
		Assert.Equal(Text("Enemy_WanderingZombie_Text"), Message);
		Assert.Equal("Enemy_WanderingZombie_Name", Game.mpCurrentCombat.Name);
		Assert.Equal(Labels("Ranged", "Melee"), Buttons());
	}

	[Fact]
	public void ItemsOnACardPeekSkipDestroyAndAvoidThenHealReloadAndWait()
	{
		EnterHouse(new[] { "Zombie01", "Empty01", "Empty02", "Rats01", "Rad01" }, "RemoteCamera", "Blueprints", "RatPoison", "GeigerCounter", "MediKit", "Pistol");
		Assert.Equal(Labels("Item"), Buttons());
		Act("Item");
		// Only the items that act on the upcoming cards are offered in this room.
		Assert.Equal(new[] { "Blueprints", "RemoteCamera" }, Offered());
		Choose("RemoteCamera");
		Assert.Equal(new[] { "CardSelect", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(Text("EquipmentSelect_CameraHouseCardTitle"), GameHarness.Label("Anchor - Center/Text_Title"));
		Assert.Equal(new[] { "Zombie01", "Empty01", "Empty02" }, Enumerable.Range(1, 3)
			.Select(i => GameHarness.Find("Card_Select_" + i).GetComponent<HouseCard>().mpStatsCard.Identifier));
		mpHost.Execute("click Button_Continue");
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
		// Peeking with the camera uses one charge and leaves the room in pre-action.
		Assert.Equal(2, Carried("RemoteCamera").mnWeaponUses);

		Act("Item");
		Choose("Blueprints");
		// Blueprints skip the three cards behind the one in play and are used up, so Rats01 comes
		// next.
		Assert.Equal(Text("Announcement_CardsSkipped", "%item", "Blueprints", "%numberCards", "3"), Message);
		Assert.Null(Carried("Blueprints"));
		Act("EndTurn");
		Assert.Equal("Rats01", Game.mpCurrentCard.Identifier);

		Act("Item");
		Choose("RatPoison");
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);
		// Rat poison ends the rats card and scores one point.
		Assert.Equal(1, Game.Score);
		Act("EndTurn");

		int nClock = Clock;
		Act("Item");
		Choose("GeigerCounter");
		Assert.Equal(Text("Announcement_TrapAvoidedItem", "%equipment", "Geiger Counter"), Message);
		// The Geiger counter avoids the radiation trap: one use is spent, radiation stays 0 and
		// the clock drops by 2.
		Assert.Equal(new[] { 3, 0, nClock - 2 }, new[] { Carried("GeigerCounter").mnWeaponUses, Game.Radiation, Clock });
		nClock = Clock;

		// Taking wounds, emptying the Pistol and leaving one clip make ClearItem and ReloadWeapon
		// available. The state is forced to GS_EndCard, and the short run lets the buttons
		// refresh.
		Game.Wounds -= 4;
		Carried("Pistol").mnWeaponUses = 1;
		Carried("Pistol").mnClips = 1;
		Game.GameState = EGameState.GS_EndCard;
		mpHost.Execute("run 0.2");
		Assert.Equal(Labels("EndTurn", "ClearItem", "ReloadWeapon", "Wait"), Buttons());
		// The first seeded draw stays under 6 and the second is 3. The MediKit is then expected to
		// leave the player one wound below the maximum, with one use left, at one clock step.
		SeedSo(() => D6() < 6 && D6() == 3);
		Act("ClearItem");
		Choose("MediKit");
		mpHost.Execute("run 2.5");
		Assert.Equal(new[] { Game.WoundsMax - 1, 1, nClock - 1 }, new[] { Game.Wounds, Carried("MediKit").mnWeaponUses, Clock });

		SeedSo(() => D6() < 6);
		Act("ReloadWeapon");
		Choose("Pistol");
		// Reloading spends the clip, refills the Pistol to 6 and costs one more clock step.
		// ReloadWeapon then goes because no clip is left.
		Assert.Equal(new[] { 6, 0, nClock - 2 }, new[] { Carried("Pistol").mnWeaponUses, Carried("Pistol").mnClips, Clock });
		Assert.Equal(Labels("EndTurn", "ClearItem", "Wait"), Buttons());

		SeedSo(() => D6() < 6);
		Act("Wait");
		// Waiting costs a further clock step and counts one wait.
		Assert.Equal(new[] { nClock - 3, 1 }, new[] { Clock, Game.mnWaitTime });
		Assert.Equal(Text("Enemy_WanderingZombieCheck_None"), Message);
	}

	[Fact]
	public void LeavingAtAChasmAndBuyingEquipmentClipAndRefillWithThePointsLeft()
	{
		EnterHouse(new[] { "Chasm01", "Zombie01" }, "Pistol", "GeigerCounter");
		Carried("Pistol").mnWeaponUses = 2;
		Carried("GeigerCounter").mnWeaponUses = 2;
		int nPoints = Game.EquipmentPoints;
		Turn();
		Assert.Equal(Text("Announcement_ChasmFail"), Message);
		Act("ExitBuilding");
		// A failed chasm leaves the building and offers buying equipment, a clip or a refill, or
		// going back in.
		Assert.Equal(Labels("GameEquipment", "ExitClip", "ExitRefill", "InitEnd"), Buttons());

		Act("GameEquipment");
		Assert.Equal(new[] { "Equipment", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Choose("Knife");
		Act("ExitClip");
		Choose("Pistol");
		Act("ExitRefill");
		Tap("GeigerCounter");
		mpHost.Execute("click Button_Device");
		Assert.Single(Cards());
		Assert.NotNull(GameHarness.Find("Frame_Glow"));
		mpHost.Execute("click Button_Continue");
		// The clip and the refill together cost 4 points at once, while the Knife is paid for only
		// at InitEnd, so the total drop is 6.
		Assert.Equal(new[] { 1, 4, nPoints - 4 }, new[] { Carried("Pistol").mnClips, Carried("GeigerCounter").mnWeaponUses, Game.EquipmentPoints });
		Assert.Equal(Labels("GameEquipment", "ExitClip", "ExitRefill", "InitEnd"), Buttons());

		Act("InitEnd");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.NotNull(Carried("Knife"));
		Assert.Equal(nPoints - 6, Game.EquipmentPoints);
		Assert.Equal("Zombie01", Game.mpCurrentCard.Identifier);
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
	}

	[Fact]
	public void OutsideOnlyWhatIsBoughtThereIsCarriedInAndPaidFor()
	{
		EnterHouse(new[] { "Dump01", "Chasm01" });
		int nPoints = Game.EquipmentPoints;
		Turn();
		Act("DumpItem");
		Choose("CATS");
		Act("EndTurn");
		Turn();
		Act("ExitBuilding");
		Act("GameEquipment");
		// An item taken at a dump does not use the points or the two-item allowance outside.
		Assert.Equal(Text("EquipmentSelect_Points", "%pointsRemaining", nPoints.ToString(), "%itemsRemaning", "2"), GameHarness.Label("Text_EquipmentSelect_Points"));
		Choose("Knife");
		Act("InitEnd");
		// LaserLance is in this list although no item was passed to EnterHouse.
		Assert.Equal(new[] { "CATS", "Knife", "LaserLance" }.Select(Item), Game.Equipment.Select(e => e.mpEquipment).OrderBy(e => e.Name));
		Assert.Equal(nPoints - 2, Game.EquipmentPoints);
	}

	[Fact]
	public void AtAGunDumpTappingAnotherGunTakesThatOneInstead()
	{
		EnterHouse(new[] { "Dump03" });
		Turn();
		Act("DumpItem");
		// Tapping a second gun before continuing replaces the first choice.
		Tap("Pistol");
		Choose("Shotgun");
		Assert.NotNull(Carried("Shotgun"));
		Assert.Null(Carried("Pistol"));
	}

	[Fact]
	public void AfterADumpPickAWanderingZombieIsTheCardInPlay()
	{
		EnterHouse(new[] { "Dump01" });
		Turn();
		Act("DumpItem");
		Choose("CATS");
		SeedSo(() => D6() == 6);
		Act("Wait");
		Assert.Equal("Enemy_WanderingZombie_Name", Game.mpCurrentCombat.Name);
		// After the dump the only combat is the wandering zombie, and the card shows its name.
		Assert.Single(Game.mlCurrentCombat);
		Assert.Equal(Text("Enemy_WanderingZombie_Name"), GameHarness.Label("Text/Text_Monster_Name"));
	}

	[Theory]
	[InlineData("Win", "endgame_02_win", 50)]
	[InlineData("Draw", "endgame_04_implosion", 10)]
	[InlineData("Implosion", "endgame_04_implosion", 0)]
	[InlineData("Venom", "endgame_03_venom", 0)]
	[InlineData("Radiation", "endgame_01_radiation", 0)]
	[InlineData("Wounds", "endgame_06_wounds", 0)]
	[InlineData("Slime", "endgame_08_slime", 0)]
	[InlineData("NoWeapon", "endgame_07_no_weapon", 0)]
	[InlineData("Time", "endgame_05_time", 0)]
	public void EachEndingShowsItsOutcomeArtScoreAndMusicAndLeadsBackToTheMainMenu(string end, string art, int score)
	{
		switch (end)
		{
			case "Win":
				EnterHouse(new[] { "Darkness01" }, "TargetingVisor");
				Turn();
				Act("Ranged");
				Choose("LaserLance");
				// The visor's ranged attack is seeded to a total of 5 or more, which wins the game
				// with a score of 50.
				SeedSo(() => D6() + D6() >= 5);
				Act("PlayerAction_MarksmanCheckRoll");
				mpHost.Execute("run 2.5");
				break;
			case "Draw":
			case "Implosion":
				// The waistcoat ends the game as a draw worth 10 in the darkness room and as a
				// loss anywhere else.
				EnterHouse(new[] { end == "Draw" ? "Darkness01" : "Empty01" }, "ImplosionWaistcoat");
				Act("Item");
				Choose("ImplosionWaistcoat");
				break;
			case "Venom":
			case "Wounds":
				EnterHouse(new[] { end == "Venom" ? "Zombie03" : "Agent08" });
				// With endurance and wounds at 1, one seeded hit of 4 or more from the venom
				// zombie or the agent ends the game.
				Game.Endurance = 1;
				Game.Wounds = 1;
				SeedSo(() => D6() >= 4);
				Turn();
				break;
			case "Radiation":
				EnterHouse(new[] { "Rad01" });
				Game.Endurance = 1;
				Turn();
				Act("Continue");
				break;
			case "Slime":
				EnterHouse(new[] { "Slime01" });
				Turn();
				SeedSo(() => D6() + D6() == 12);
				Act("Melee");
				mpHost.Execute("run 2.5");
				// The predicate takes its draws in the same order as the melee round: two dice,
				// one NGUITools range, then two more dice.
				SeedSo(() => D6() + D6() < 5 && NGUITools.RandomRange(1, 2) > 0 && D6() > 1 && D6() == 6);
				Act("StartMelee");
				mpHost.Execute("run 2.5");
				break;
			case "NoWeapon":
				EnterHouse(new[] { "Darkness01" });
				// With no equipment, facing the darkness ends the game.
				Game.Equipment.Clear();
				Turn();
				break;
			case "Time":
				EnterHouse(new[] { "Empty01" });
				// With one unit of time left, turning any card runs the clock out.
				Game.GameTime = 1;
				Turn();
				break;
		}
		// An ending clears the current game.
		Assert.Null(Game);
		Assert.Equal(new[] { "EndGame" }, GameHarness.Shown());
		Assert.Equal(Text("EndGame_" + end), GameHarness.Label("Text_Outcome"));
		Assert.Equal(Text("EndGame_Score", "%attemptScore", score.ToString()), GameHarness.Label("Text_Score"));
		Assert.Equal(art, GameHarness.Find("Endgame_Art").GetComponent<UITexture>().mainTexture.name);
		Assert.True(CSoundManager.IsMusicPlaying(score > 0 ? "Music_Win" : "Music_Lose"));
		// A winning score offers Replay; any other ending offers MainMenu, and both return to the
		// main menu.
		mpHost.Execute("click Button_" + (score > 0 ? "Replay" : "MainMenu"));
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
	}

	[Theory]
	[InlineData("Empty01", "Blueprints MotionTracker RemoteCamera")]
	[InlineData("Door01", "Blueprints RemoteCamera")]
	[InlineData("Darkness01", "RemoteCamera")]
	public void SkipItemsAreNotOfferedBeforeTheDarknessNorNonTrapSkipsBeforeATrap(string card, string offered)
	{
		EnterHouse(new[] { card }, "Blueprints", "MotionTracker", "RemoteCamera");
		Act("Item");
		Assert.Equal(offered.Split(' '), Offered());
	}

	/// <summary>Skips pass the card in play and those behind it to the discard (0: the Decoy, which sends its card to deck two).</summary>
	[Theory]
	[InlineData("Blueprints", "Empty01 Zombie01 Empty02 Rats01", 3, "Rats01")]
	[InlineData("Blueprints", "Empty01 Zombie01 Darkness01 Rats01", 2, "Darkness01")]
	[InlineData("MotionTracker", "Empty01 Door01", 1, "Door01")]
	[InlineData("Blueprints", "Empty01 Zombie01", 2, "")]
	[InlineData("Decoy", "Zombie01 Empty02", 0, "Empty02")]
	public void SkipAndDecoyItemsMoveTheDeck(string item, string cards, int skipped, string next)
	{
		EnterHouse(cards.Split(' '), item);
		if (next == "")
		{
			// Cutting deck one to two cards makes the skip run past its end, so the next card
			// comes from the top of deck two.
			CGameManager.mHouseDeck1.RemoveRange(2, CGameManager.mHouseDeck1.Count - 2);
			next = CGameManager.mHouseDeck2[0].Identifier;
		}
		Act("Item");
		Choose(item);
		Assert.Equal(skipped > 0 ? Text("Announcement_CardsSkipped", "%item", Text(Item(item).Name), "%numberCards", skipped.ToString())
			: Text("Announcement_ItemUsedNamed", "%items", "Decoy"), Message);
		// A used-up item is no longer carried, so it counts as 0 uses.
		Assert.Equal(Item(item).Uses - 1, Carried(item) == null ? 0 : Carried(item).mnWeaponUses);
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);
		// A skip leaves deck two at 54 cards, while the Decoy adds the card in play to it, giving
		// 55.
		Assert.Equal(skipped > 0 ? 54 : 55, CGameManager.mHouseDeck2.Count);
		Act("EndTurn");
		Assert.Equal(next, Game.mpCurrentCard.Identifier);
		if (skipped > 0)
		{
			Assert.Equal(skipped, CGameManager.mHouseDeckDiscard1.Count);
		}
	}

	[Theory]
	[InlineData(3, 3)]
	[InlineData(0, 0)]
	[InlineData(60, 54)]
	public void GetHouseCardsGivesTheNextCardsOfTheLiveDeckTheCardInPlayFirst(int count, int expected)
	{
		EnterHouse(new[] { "Empty01", "Zombie01" });
		// The count is capped at the 54 cards of the live deck, and taking cards leaves the deck
		// unchanged.
		List<StatsCardBase> lCards = CGameManager.GetHouseCards(count);
		Assert.Equal(Game.mlCurrentDeck.Take(expected), lCards);
		Assert.Equal(54, Game.mlCurrentDeck.Count);
		Assert.Equal(expected > 0 ? "Empty01" : null, lCards.Select(c => c.Identifier).FirstOrDefault());
	}

	[Fact]
	public void EndTurnDiscardsOrDestroysTheCardCountsDownToLeavingAndGoesOnToDeckTwo()
	{
		EnterHouse(new[] { "Gas01", "Empty01", "Empty02", "FirstAid01" });
		// Keeping only four cards makes the escape countdown reach the end of deck one.
		CGameManager.mHouseDeck1.RemoveRange(4, CGameManager.mHouseDeck1.Count - 4);
		// With no LaserLance uses, the gas room starts the countdown to leaving the building,
		// three cards from the end.
		Carried("LaserLance").mnWeaponUses = 0;
		Turn();
		Act("Continue");
		Assert.Equal(Text("Announcement_EscapeBuildingStart", "%cards", "3"), Message);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(Labels("EndTurn", "Wait"), Buttons());
			Act("EndTurn");
			// The exit rounds go 2, 1 and then -1, and after that ExitBuilding is offered.
			Assert.Equal(new[] { 2, 1, -1 }[i], Game.ExitRounds);
			SeedSo(() => D6() < 6);
			Turn();
			Act("Continue");
		}
		Assert.Equal(new[] { "Gas01", "Empty01", "Empty02" }, CGameManager.mHouseDeckDiscard1.Select(c => c.Identifier));
		Assert.Equal(Labels("EndTurn", "ExitBuilding", "Wait"), Buttons());

		Act("EndTurn");
		Assert.Equal("FirstAid01", CGameManager.mDestroyedCards.Single().Identifier);
		Assert.Equal(3, CGameManager.mHouseDeckDiscard1.Count);
		// Ending the last turn destroys the first-aid card and switches play to deck two, with
		// deck one's discard as the other deck.
		Assert.True(Game.mpPlayer.mbSecondDeck);
		Assert.Same(CGameManager.mHouseDeck2, Game.mlCurrentDeck);
		Assert.Same(CGameManager.mHouseDeckDiscard1, Game.mlOtherDeck);
		Assert.Equal(Text("Announcement_Halfway"), Message);
	}

	[Fact]
	public void ZombieRepellentKeepsTheWanderingZombieAway()
	{
		EnterHouse(new[] { "Clear01" }, "ZombieRepellent");
		Turn();
		SeedSo(() => D6() == 6);
		Act("Continue");
		Assert.Equal(Text("Announcement_NoWanderingZombie", "%items", "Zombie Repellent"), Message);
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);
	}
}
