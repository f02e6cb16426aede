/*
 * Checks that saves made from the pause menu are kept in player prefs and that loading or Continue
 * brings a game back as it was, including across a restart of the program. EnterHouse clears deck
 * one and fills it with the given cards, so room counts and deck contents are known. NextRoom
 * moves the game on, SaveInto saves from the pause menu, and QuitToMenu leaves through the quit
 * dialog. Seen, SlotLabels and Ids turn screens and decks into arrays and strings, so states can
 * be compared before and after a reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Saving from the pause menu, loading and continuing from the main menu, across two runs of
/// the program, and the round trip of a game in deck two.
/// </summary>
public class SaveLoadTests : ScriptErrorCheck
{
	/// <summary>
	/// Set by EnterHouse and replaced by GameHarness.Restart, so later clicks go to the new run.
	/// </summary>
	static Host mpHost;

	static CGame Game { get { return CGameManager.mpGame; } }

	/// <summary>
	/// A new Easy game with tutorials off, through character creation, into the house with deck one
	/// arranged to hold only these cards, carrying Zombie Repellent (no wandering zombies) and a Pistol.
	/// </summary>
	static void EnterHouse(params string[] cards)
	{
		mpHost = GameHarness.StartAtHouseDoor();
		// Clearing the deck first makes the named cards all of deck one, so "room 2 of 3" follows
		// from three cards.
		CGameManager.mHouseDeck1.Clear();
		CGameManager.mHouseDeck1.AddRange(cards.Select(c => CStatsManager.Data.GetCard(c)));
		Game.Equipment.Add(new WeaponInfo(Item("ZombieRepellent")));
		Game.Equipment.Add(new WeaponInfo(Item("Pistol")));
		mpHost.Execute("click Button_2");
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
	}

	static StatsEquipmentBase Item(string name)
	{
		return CStatsManager.GetEquipment.Find(e => e.Name == "Item_" + name + "_Name");
	}

	/// <summary>Turns the card in play (an empty or first-aid room) and goes on to the next room.</summary>
	static void NextRoom()
	{
		// Turns the card, then presses Button_1 twice, with 2 seconds of run time after each click
		// so that animations finish.
		foreach (string s in new[] { "click Card_House_Parent", "click Button_1", "click Button_1" })
		{
			mpHost.Execute(s);
			mpHost.Execute("run 2");
		}
	}

	/// <summary>What the player sees of the game: the room, the message and every HUD value.</summary>
	static string[] Seen()
	{
		// Returns the room name, the message and nine HUD values, in that order; tests skip the
		// first two entries when only the HUD has to match.
		return new[] { "Text_Room_Name", "Anchor - Center/Text_General" }.Concat(
			new[] { "Wounds", "Reflex", "Marksman", "HtH", "Endurance", "Poison", "Radiation", "Clock", "Skill" }.Select(s => s + "/Text_Value"))
			.Select(GameHarness.Label).ToArray();
	}

	static string[] SlotLabels()
	{
		return Enumerable.Range(1, 3).Select(i => GameHarness.Label("Text_Save_Slot_0" + i)).ToArray();
	}

	static void SaveInto(int slot)
	{
		mpHost.Execute("click Button_Pause");
		mpHost.Execute("click Button_Save");
		mpHost.Execute("click Button_Save_0" + slot);
	}

	static void QuitToMenu()
	{
		// Backs out of the save screen, quits and confirms, ending on the main menu.
		foreach (string s in new[] { "Button_Back", "Button_Quit", "Button_Yes" })
		{
			mpHost.Execute("click " + s);
		}
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
	}

	static bool Enabled(string button)
	{
		return GameHarness.Find(button).GetComponent<UIButton>().isEnabled;
	}

	static string Ids(List<StatsCardBase> cards)
	{
		return string.Join(",", cards.Select(c => c.Identifier));
	}

	[Fact]
	public void SavingIntoAnEmptySlotNamesItAndBackReturnsToPause()
	{
		EnterHouse("Empty01", "Empty02");
		mpHost.Execute("click Button_Pause");
		mpHost.Execute("click Button_Save");
		Assert.Equal("Save Game", GameHarness.Label("Text_load_Title"));
		Assert.Equal(new[] { "Empty", "Empty", "Empty" }, SlotLabels());

		mpHost.Execute("click Button_Save_02");
		Assert.Equal(new[] { "Empty", "Save Slot 2", "Empty" }, SlotLabels());
		// A save is marked in the prefs file under a key carrying its slot number.
		Assert.Contains("\"slot2_SavedData\": 1", File.ReadAllText(GameHarness.PrefsPath));
		mpHost.Execute("click Button_Back");
		Assert.Equal("Pause", GameHarness.Shown()[0]);
	}

	[Fact]
	public void SavingIntoAUsedSlotAsksAndNoKeepsTheOldSaveWhileYesOverwritesIt()
	{
		EnterHouse("Empty01", "Empty02", "Empty03");
		SaveInto(1);
		mpHost.Execute("click Button_Back");
		mpHost.Execute("click Button_Back");
		NextRoom();

		SaveInto(1);
		Assert.Contains("Confirm", GameHarness.Shown());
		Assert.Equal("Overwrite this saved game?", GameHarness.Label("Text_Overwrite"));
		mpHost.Execute("click Button_No");
		Assert.DoesNotContain("Confirm", GameHarness.Shown());
		// Answering No keeps the earlier save, taken in the first room, so deck one still begins
		// with Empty01.
		Assert.StartsWith("Empty01,", PlayerPrefs.GetString("slot1_Deck1"));

		mpHost.Execute("click Button_Save_01");
		mpHost.Execute("click Button_Yes");
		// After overwriting, the save holds the second room's state: two cards left and Empty01
		// discarded.
		Assert.Equal("Empty02,Empty03", PlayerPrefs.GetString("slot1_Deck1"));
		Assert.Equal("Empty01", PlayerPrefs.GetString("slot1_Discard1"));
	}

	[Fact]
	public void AfterQuittingAndRestartingLoadListsTheSlotsAndResumesTheSavedGame()
	{
		EnterHouse("Empty01", "Empty02", "Empty03");
		NextRoom();
		SaveInto(2);
		string[] lSaved = Seen();
		Assert.StartsWith("Deck One, room 2 of 3", lSaved[1]);
		QuitToMenu();
		Assert.True(Enabled("Button_Load") && Enabled("Button_Continue"));

		mpHost = GameHarness.Restart();
		// The key press passes the start screen so the main menu buttons can be checked.
		mpHost.Execute("key");
		Assert.True(Enabled("Button_Load") && Enabled("Button_Continue"));
		mpHost.Execute("click Button_Load");
		Assert.Equal("Load Game", GameHarness.Label("Text_load_Title"));
		Assert.Equal(new[] { "Empty", "Save Slot 2", "Empty" }, SlotLabels());

		// An empty slot loads nothing, keeps the load screen and plays the fail sound.
		mpHost.Execute("click Button_Save_01");
		Assert.Equal(new[] { "LoadScreen" }, GameHarness.Shown());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), s => s.isPlaying && s.clip.name == "SFX_Fail");

		mpHost.Execute("click Button_Save_02");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		// The HUD values and the room name must match exactly, but the message is checked only by
		// its start.
		Assert.Equal(lSaved.Skip(2), Seen().Skip(2));
		Assert.Equal(lSaved[0], Seen()[0]);
		Assert.StartsWith("Deck One, room 2 of 3", Seen()[1]);
	}

	[Fact]
	public void ContinueResumesTheLastSlotSavedInto()
	{
		EnterHouse("Empty01", "Empty02", "Empty03");
		SaveInto(3);
		mpHost.Execute("click Button_Back");
		mpHost.Execute("click Button_Back");
		NextRoom();
		SaveInto(1);
		// Declining to overwrite slot 3 leaves slot 1 as the last slot saved into, so Continue
		// resumes the second room.
		mpHost.Execute("click Button_Save_03");
		mpHost.Execute("click Button_No");
		QuitToMenu();
		mpHost.Execute("click Button_Continue");
		Assert.Equal(new[] { "Game", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.StartsWith("Deck One, room 2 of 3", GameHarness.Label("Anchor - Center/Text_General"));
		Assert.Equal("Empty02", Game.mpCurrentCard.Identifier);
	}

	[Fact]
	public void AGameInDeckTwoWithUsedEquipmentAndDestroyedCardsComesBackAsSaved()
	{
		EnterHouse("FirstAid01", "Empty01");
		WeaponInfo pPistol = Game.Equipment.Find(e => e.mpEquipment == Item("Pistol"));
		pPistol.mnWeaponUses = 2;
		pPistol.mnClips = 1;
		// Setting used ammo, a clip, the CATS flag, a destroyed item, a score and poison gives the
		// save values other than the defaults to keep.
		pPistol.mbCats = true;
		Game.Player.mpDestroyedEquipment.Add(Item("BodyArmour"));
		Game.Score = 7;
		Game.Poison = 2;
		NextRoom();
		NextRoom();
		Assert.True(Game.Player.mbSecondDeck);
		Assert.Equal("FirstAid01", Ids(CGameManager.mDestroyedCards));
		Assert.Equal("Empty01", Ids(CGameManager.mHouseDeckDiscard1));
		SaveInto(3);
		string sPlayer = Game.Player.Serialize();
		string[] lSeen = Seen();
		// Each pile is written as a comma-joined string so it can be compared after the reload.
		string[] lDecks = { Ids(CGameManager.mHouseDeck1), Ids(CGameManager.mHouseDeck2), Ids(CGameManager.mHouseDeckDiscard1), Ids(CGameManager.mHouseDeckDiscard2), Ids(CGameManager.mDestroyedCards) };

		mpHost = GameHarness.Restart();
		mpHost.Execute("key");
		mpHost.Execute("click Button_Load");
		mpHost.Execute("click Button_Save_03");
		Assert.Equal(sPlayer, Game.Player.Serialize());
		Assert.Equal(lSeen, Seen());
		Assert.Equal(lDecks, new[] { Ids(CGameManager.mHouseDeck1), Ids(CGameManager.mHouseDeck2), Ids(CGameManager.mHouseDeckDiscard1), Ids(CGameManager.mHouseDeckDiscard2), Ids(CGameManager.mDestroyedCards) });
		// The lists restored after loading must be the manager's own deck and discard lists for
		// the deck-two state.
		Assert.Same(CGameManager.mHouseDeck2, Game.mlCurrentDeck);
		Assert.Same(CGameManager.mHouseDeckDiscard2, Game.mlCurrentDiscard);
		Assert.Same(CGameManager.mHouseDeckDiscard1, Game.mlOtherDeck);
		// Loaded equipment must point at the catalogue's own entries, not at copies with the same
		// name.
		Assert.All(Game.Equipment, e => Assert.Same(CStatsManager.GetEquipment.Find(s => s.Name == e.mpEquipment.Name), e.mpEquipment));
		Assert.Same(Item("BodyArmour"), Game.Player.mpDestroyedEquipment.Single());
		pPistol = Game.Equipment.Single(e => e.mpEquipment == Item("Pistol"));
		Assert.Equal(new object[] { 2, 1, true }, new object[] { pPistol.mnWeaponUses, pPistol.mnClips, pPistol.mbCats });
	}
}
