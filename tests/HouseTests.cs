using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Turning cards, enemies and traps, played through the Game scene, and the dice rules
/// under them. Cards are put on top of deck one and dice are fixed by seeding the generator just before a roll.
/// </summary>
public class HouseTests : ScriptErrorCheck
{
	static Host mpHost;

	static CGame Game { get { return CGameManager.mpGame; } }

	/// <summary>
	/// A new Easy game with tutorials off, through character creation, into the house with these cards on
	/// top of deck one and these items carried (names without "Item_" and "_Name").
	/// </summary>
	static void EnterHouse(string[] cards, string[] items = null, ESkillType skill = ESkillType.ST_Medicine)
	{
		mpHost = GameHarness.StartAtHouseDoor();
		// Each card is moved up from the deck (or added, once the deck has no more of it).
		for (int i = cards.Length - 1, nTop = 0; i >= 0; i--, nTop++)
		{
			int n = CGameManager.mHouseDeck1.FindLastIndex(c => c.Identifier == cards[i]);
			if (n >= nTop)
			{
				CGameManager.mHouseDeck1.RemoveAt(n);
			}
			CGameManager.mHouseDeck1.Insert(0, CStatsManager.Data.GetCard(cards[i]));
		}
		foreach (string sItem in items ?? new string[0])
		{
			Game.Equipment.Add(new WeaponInfo(Item(sItem)));
		}
		Game.Skill = skill;
		mpHost.Execute("click Button_2");
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
	}

	static StatsEquipmentBase Item(string name)
	{
		return CStatsManager.GetEquipment.Find(e => e.Name == "Item_" + name + "_Name");
	}

	static string Text(string key)
	{
		return CLocalisationManager.GetText(key);
	}

	static string Message { get { return GameHarness.Label("Anchor - Center/Text_General"); } }

	static string Hud(string stat)
	{
		return GameHarness.Label(stat + "/Text_Value");
	}

	/// <summary>The name on the house card in play (an enemy's or a trap's).</summary>
	static string CardName
	{
		get
		{
			return GameHarness.Label("Card_House_Parent/HouseCard/Room_Card/Card_Monster/Text/Text_Monster_Name")
				?? GameHarness.Label("Card_House_Parent/HouseCard/Room_Card/Card_Trap/Text/Text_Trap_Name");
		}
	}

	/// <summary>The labels of the action buttons shown.</summary>
	static string[] Buttons()
	{
		return Enumerable.Range(1, 4).Select(i => GameHarness.Label("Button_" + i + "/Text_Button")).Where(s => !string.IsNullOrEmpty(s)).ToArray();
	}

	static string[] Labels(params string[] keys)
	{
		return keys.Select(Text).ToArray();
	}

	/// <summary>Clicks the action button showing this text key's text, then lets the dice timer run out.</summary>
	static void Act(string key, bool wait = true)
	{
		int n = Array.IndexOf(Enumerable.Range(1, 4).Select(i => GameHarness.Label("Button_" + i + "/Text_Button")).ToArray(), Text(key));
		Assert.True(n >= 0, "no button " + key + " among " + string.Join(", ", Buttons()));
		mpHost.Execute("click Button_" + (n + 1));
		if (wait)
		{
			mpHost.Execute("run 2.5");
		}
	}

	static void TurnCard()
	{
		mpHost.Execute("click Card_House_Parent");
	}

	/// <summary>Picks the shown carried item in the EquipmentSelection screen and continues.</summary>
	static void Choose(string item)
	{
		Assert.Equal(new[] { "EquipmentSelection", "UIScreen", "MessageBox" }, GameHarness.Shown());
		EngineHost.Click(Cards().First(c => c.mpStatsCard.mpEquipment == Item(item)).gameObject);
		mpHost.Execute("click Button_Continue");
		mpHost.Execute("run 2.5");
	}

	static EquipmentCard[] Cards()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(EquipmentCard)).Cast<EquipmentCard>().Where(c => c.gameObject.activeInHierarchy).ToArray();
	}

	/// <summary>The uses shown on the item's card among the carried equipment (HUD button), or null when not carried.</summary>
	static string ShownUses(string item)
	{
		mpHost.Execute("click Button_Equipment");
		string sUses = null;
		for (int i = 0; i <= Game.Equipment.Count && sUses == null; i++, mpHost.Execute("click Button_ArrowRight"), mpHost.Execute("run 1"))
		{
			EquipmentCard pCard = Cards().FirstOrDefault(c => c.mpStatsCard.mpEquipment == Item(item));
			sUses = pCard == null ? null : pCard.transform.FindChild("Card_Equip/Back/Text_Equipment_Uses").GetComponent<UILabel>().text;
		}
		mpHost.Execute("click Button_Cancel");
		return sUses;
	}

	/// <summary>Clicks the nth card shown in CardSelect and continues.</summary>
	static void PickCard(int n)
	{
		EngineHost.Click(GameHarness.Find("Card_Select_" + n));
		mpHost.Execute("click Button_Continue");
	}

	/// <summary>Seeds the generator with the first seed whose next draws pass the test.</summary>
	static void SeedSo(Func<bool> test)
	{
		for (int s = 1; ; s++)
		{
			EngineHost.Seed(s);
			if (test())
			{
				EngineHost.Seed(s);
				return;
			}
		}
	}

	static void ThrowKnifeAndMiss()
	{
		Act("Action_Ranged", false);
		Choose("Knife");
		SeedSo(() => D6() + D6() <= Game.Reflex && D6() + D6() == 2);
		Act("Action_StartReflex");
		Act("PlayerAction_MarksmanCheckRoll");
		Assert.Equal(Text("Announcement_ShootFail").Replace("%targetName", CardName), Message);
	}

	/// <summary>
	/// Fights the current enemy (with the weapon, if one is chosen): the enemy rolls 12, and the player's two
	/// dice less the roll that ties give a result the test accepts (above 0 wins, 0 draws, below 0 loses),
	/// then the draws that follow pass the next test.
	/// </summary>
	static void Fight(string weapon, Func<int, bool> result, Func<bool> then = null)
	{
		SeedSo(() => D6() + D6() == 12);
		Act("Action_Melee", weapon == null);
		if (weapon != null)
		{
			Choose(weapon);
		}
		int nTie = Game.mnEnemyVar - Game.mnPlayerVar;
		SeedSo(() => result(D6() + D6() - nTie) && (then == null || then()));
		Act("Action_StartMelee");
	}

	static int D6()
	{
		return UnityEngine.Random.Range(1, 7);
	}

	[Fact]
	public void TurningACardCostsTimeAndTheClockChangesTheMusicAndBringsNight()
	{
		EnterHouse(new[] { "Empty01", "Zombie01" }, new[] { "ZombieRepellent" });
		Assert.Equal("120", Hud("Clock"));
		Assert.True(CSoundManager.IsMusicPlaying("Music_Game_01"));
		TurnCard();
		Assert.Equal("119", Hud("Clock"));
		Assert.Equal(Text("Announcement_EncounterDefault"), Message);
		Act("Action_Continue");

		// Waiting spends one unit at a time; the repellent keeps wandering zombies away.
		string[] lBands = { "Music_Game_02", "Music_Game_03", "Music_Game_04" };
		for (int nBand = 0, nTime = 119; nBand < 3; nBand++)
		{
			Assert.False(CSoundManager.IsMusicPlaying(lBands[nBand]));
			while (nTime > 90 - 30 * nBand)
			{
				Act("Action_Wait", false);
				Assert.Equal((--nTime).ToString(), Hud("Clock"));
			}
			if (nTime == 60)
			{
				Assert.Equal(Text("Announcement_NightFalls"), Message);
			}
			mpHost.Execute("run 2.5");
			Assert.True(CSoundManager.IsMusicPlaying(lBands[nBand]), lBands[nBand]);
		}

		// At night hand to hand fights at one less.
		Act("Action_EndTurn", false);
		TurnCard();
		Assert.Equal("29", Hud("Clock"));
		Act("Action_Melee");
		Assert.Equal("-1", GameHarness.Label("HtH/Text_Modifier"));
	}

	[Fact]
	public void ShootingTestsReflexThenRollsToHitAndSpendsTheShotAndAThrownKnifeComesBack()
	{
		EnterHouse(new[] { "Zombie01", "Zombie02", "Slime01" }, new[] { "Pistol", "Knife", "GrenadeLauncher" });
		TurnCard();
		Assert.Equal(Labels("Action_Ranged", "Action_Melee"), Buttons());
		Act("Action_Ranged", false);
		Choose("Pistol");
		Assert.Equal(Text("Announcement_ShootReflex").Replace("%reflexes", Game.Reflex.ToString()), Message);
		SeedSo(() => D6() + D6() <= Game.Reflex);
		Act("Action_StartReflex");
		int nNeed = 7 - Game.Marksman;
		Assert.Equal(Text("Announcement_ShootRequires").Replace("%requiredScore", nNeed.ToString()), Message);
		SeedSo(() => D6() + D6() >= nNeed);
		Act("PlayerAction_MarksmanCheckRoll");
		Assert.Equal(Text("Announcement_ShootSuccess").Replace("%targetName", Text("Enemy_Zombie_Name")), Message);
		Assert.Equal(2, Game.Score);
		Assert.Equal("5", ShownUses("Pistol"));

		// A thrown knife that hits is picked up again.
		Act("Action_EndTurn", false);
		TurnCard();
		Act("Action_Ranged", false);
		Choose("Knife");
		SeedSo(() => D6() + D6() <= Game.Reflex && D6() + D6() >= 9 - Game.Marksman);
		Act("Action_StartReflex");
		Act("PlayerAction_MarksmanCheckRoll");
		Assert.Equal(Text("Announcement_ShootSuccess").Replace("%targetName", Text("Enemy_RottingZombie_Name")), Message);
		Assert.NotNull(ShownUses("Knife"));

		// The Slime is shot without a reflex test, and an easy shot needs no roll.
		Act("Action_EndTurn", false);
		TurnCard();
		Game.Marksman = 2;
		Act("Action_Ranged", false);
		Choose("GrenadeLauncher");
		Assert.Equal(Text("Announcement_ShootAutoWin"), Message);
		Act("PlayerAction_MarksmanCheck");
		Assert.Equal(Text("Announcement_ShootSuccess").Replace("%targetName", Text("Enemy_Slime_Name")), Message);
		Assert.Equal("1", ShownUses("GrenadeLauncher"));
	}

	[Fact]
	public void MeleeRoundsWoundPoisonAndIrradiateThenTheLuckyShotOrEscapeAndAThrownKnifeIsLostOnEscape()
	{
		EnterHouse(new[] { "Zombie01", "Mutant01", "Mutant01" }, new[] { "Pistol", "Knife" });
		TurnCard();
		ThrowKnifeAndMiss();
		// Lost round: the bite wounds and poisons (extra-wounds die 2 to 5: the wounds as rolled).
		Fight(null, r => r < 0, () => UnityEngine.Random.Range(1, 3) == 2 && D6() == 3);
		Assert.Equal(Text("ExtraWound_Roll1"), Message);
		Assert.Equal((Game.WoundsMax - 2) + "/" + Game.WoundsMax, Hud("Wounds"));
		Assert.NotEqual("0/" + Game.Endurance, Hud("Poison"));
		Assert.Equal(Labels("Action_Continue", "Action_Lucky"), Buttons());
		Act("Action_Lucky", false);
		Choose("Pistol");
		Assert.Equal(Text("Announcement_LuckyShotOutcomes2"), Message);
		SeedSo(() => D6() == 6);
		Act("Action_StartLucky");
		Assert.Equal(Text("LuckyShot_Roll5"), Message);
		Assert.NotNull(ShownUses("Knife"));

		// A drawn round offers the lucky shot; from the next round on you may escape.
		Act("Action_EndTurn", false);
		TurnCard();
		Fight("Knife", r => r == 0);
		Assert.Equal(Text("Announcement_MeleeDraw"), Message);
		Assert.Equal(Labels("Action_Continue", "Action_Lucky"), Buttons());
		Act("Action_Continue", false);
		Assert.Equal(Labels("Action_Melee", "Action_Escape"), Buttons());
		string sClock = Hud("Clock");
		SeedSo(() => D6() + D6() <= Game.Reflex && UnityEngine.Random.Range(1, 7) == 4);
		Act("Action_Escape");
		Assert.Equal(Text("Announcement_EscapeSuccess"), Message);
		Assert.Equal((int.Parse(sClock) - 4).ToString(), Hud("Clock"));

		// A lost round irradiates; escaping leaves the thrown knife behind.
		Act("Action_EndTurn", false);
		TurnCard();
		ThrowKnifeAndMiss();
		Fight(null, r => r < 0, () => UnityEngine.Random.Range(1, 4) == 1 && D6() == 3 && D6() >= 4 && D6() < 5);
		Assert.Equal("1/" + Game.Endurance, Hud("Radiation"));
		Act("Action_Continue", false);
		// A failed escape costs a blow (extra-wounds die 6: one more) and the fight goes on.
		string sWounds = Hud("Wounds");
		SeedSo(() => D6() + D6() > Game.Reflex && D6() >= 4 && D6() < 5 && D6() == 6);
		Act("Action_Escape");
		Assert.Equal(Text("ExtraWound_Roll3"), Message);
		Assert.Equal(int.Parse(sWounds.Split('/')[0]) - 4, int.Parse(Hud("Wounds").Split('/')[0]));
		Assert.Equal(Labels("Action_Melee", "Action_Escape"), Buttons());
		SeedSo(() => D6() + D6() <= Game.Reflex);
		Act("Action_Escape");
		Assert.Equal(Text("Announcement_ItemLostKnife"), Message);
		Assert.Null(ShownUses("Knife"));
	}

	[Fact]
	public void HidingSkillAndWanderingZombiesFromAnEmptyRoomOrWaiting()
	{
		EnterHouse(new[] { "Empty01", "Zombie01" }, null, ESkillType.ST_Hiding);
		TurnCard();
		SeedSo(() => D6() == 6);
		Act("Action_Continue", false);
		Assert.Equal(Text("Enemy_WanderingZombie_Text"), Message);
		Assert.Equal(Text("Enemy_WanderingZombie_Name"), CardName);
		Assert.Equal(Labels("Action_Melee", "Action_Hide"), Buttons());
		SeedSo(() => D6() >= 3);
		Act("Action_Hide");
		Assert.Equal(Text("Announcement_HiddenUse"), Message);
		Assert.Equal(1, Game.Score);
		Assert.Equal(Labels("Action_EndTurn", "Action_Wait"), Buttons());

		SeedSo(() => D6() == 6);
		Act("Action_Wait", false);
		Assert.Equal("118", Hud("Clock"));
		Assert.Equal(Text("Enemy_WanderingZombie_Text"), Message);
		SeedSo(() => D6() < 3);
		Act("Action_Hide");
		Assert.Equal(Text("Announcement_HideFailed"), Message);
		Assert.Equal(Labels("Action_Melee"), Buttons());
		Fight(null, r => r > 0);
		Assert.Equal(Text("Announcement_MeleeSuccess").Replace("%targetName", Text("Enemy_WanderingZombie_Name")), Message);
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);
	}

	[Fact]
	public void AnAmbushBringsSeveralEnemiesChosenOneAtATimeInCardSelectAndMeleeToolsDestroyThem()
	{
		EnterHouse(new[] { "Ambush01", "Empty01" }, new[] { "Grenade", "Grenade" });
		TurnCard();
		Assert.Equal(Text("Trap_Ambush_Name"), CardName);
		SeedSo(() => UnityEngine.Random.Range(1, 4) == 2);
		Act("Action_Continue", false);
		Assert.Equal(new[] { "CardSelect", "UIScreen", "MessageBox" }, GameHarness.Shown());
		Assert.Equal(Text("EquipmentSelect_EnemyCardTitle"), GameHarness.Label("Anchor - Center/Text_Title"));
		Assert.NotNull(GameHarness.Find("Card_Select_2"));
		PickCard(2);
		Assert.Equal(Text("Enemy_WanderingZombie_Name"), CardName);
		Assert.Equal(Labels("Action_Melee", "Action_MeleeTool"), Buttons());
		Act("Action_MeleeTool", false);
		SeedSo(() => D6() >= 2 && D6() < 5);
		Choose("Grenade");
		Assert.Equal("118", Hud("Clock"));
		Assert.Equal(Labels("Action_SelectEnemy"), Buttons());

		Act("Action_SelectEnemy", false);
		Assert.Null(GameHarness.Find("Card_Select_2"));
		PickCard(1);
		Act("Action_MeleeTool", false);
		SeedSo(() => D6() >= 2 && D6() < 5);
		Choose("Grenade");
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);
		Assert.Equal(2, Game.Score);
		Assert.Null(ShownUses("Grenade"));
	}

	[Fact]
	public void TrapsReflexSavesToolsTheChasmAndTheLockedDoor()
	{
		EnterHouse(new[] { "Pit01", "Floor01", "Wire01", "Chasm01", "Door01", "Door01" }, new[] { "WireCutters", "Rope", "Pistol" }, ESkillType.ST_Climbing);
		TurnCard();
		Act("Action_Continue", false);
		Assert.Equal(Text("Announcement_ReflexTestTrap").Replace("%reflexes", (Game.Reflex - 1).ToString()), Message);
		SeedSo(() => D6() + D6() > Game.Reflex - 1 && UnityEngine.Random.Range(1, 4) == 2);
		Act("Action_StartReflex");
		Assert.Equal(Text("Announcement_PitFail").Replace("%wounds", "2").Replace("%time", "2"), Message);
		Assert.Equal("117", Hud("Clock"));
		// The next trap shows its art, as the other cards do.
		GameObject pArt = new GameObject("Trap_WeakFloorboards");
		new GameObject("Texture").transform.parent = pArt.transform;
		pArt.transform.FindChild("Texture").gameObject.AddComponent<Animation>();
		EngineHost.RegisterPrefab("Prefabs/Monsters/Trap_WeakFloorboards", pArt);
		Act("Action_EndTurn", false);
		Assert.NotNull(GameHarness.Find("Card_Trap/Art/Art_Parent/Trap_WeakFloorboards(Clone)"));
		TurnCard();
		Act("Action_Continue", false);
		SeedSo(() => D6() + D6() <= Game.Reflex);
		Act("Action_StartReflex");
		Assert.Equal(Text("Announcement_TrapAvoidedDefault"), Message);

		Act("Action_EndTurn", false);
		TurnCard();
		Assert.Equal(Labels("Action_Continue", "Action_TrapTool"), Buttons());
		Act("Action_TrapTool", false);
		Choose("WireCutters");
		Assert.Equal(Text("Announcement_TrapAvoidedItem").Replace("%equipment", Text("Item_WireCutters_Name")), Message);

		// The chasm: a rope or the climbing skill gets you across.
		Act("Action_EndTurn", false);
		TurnCard();
		Assert.Equal(Labels("Action_TrapTool", "Action_Climb"), Buttons());
		Act("Action_Climb", false);
		Assert.Equal(Text("Announcement_TrapAvoidedDefault"), Message);
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);

		// The locked door: shoot the lock without a reflex test, or retrace your steps.
		Act("Action_EndTurn", false);
		TurnCard();
		Assert.Equal(Labels("Action_Retrace", "Action_Ranged"), Buttons());
		Act("Action_Ranged", false);
		Choose("Pistol");
		Assert.Equal(Text("Announcement_ShootRequiresDoor").Replace("%requiredScore", (9 - Game.Marksman).ToString()), Message);
		SeedSo(() => D6() + D6() >= 9 - Game.Marksman);
		Act("PlayerAction_MarksmanCheckRoll");
		Assert.Equal(Text("Announcement_ShootSuccess").Replace("%targetName", Text("Trap_LockedDoor_Name")), Message);
		Act("Action_EndTurn", false);
		TurnCard();
		Act("Action_Retrace", false);
		Assert.Equal(Text("Announcement_Retrace"), Message);
		Assert.Equal(EGameState.GS_EndCard, Game.GameState);

		// Without a rope or the skill, the chasm sends you out of the building and back in past it.
		EnterHouse(new[] { "Chasm01", "Empty01" });
		TurnCard();
		Assert.Equal(Text("Announcement_ChasmFail"), Message);
		Act("Action_ExitBuilding", false);
		Act("Action_InitEnd", false);
		Assert.Equal(EGameState.GS_PreAction, Game.GameState);
		Assert.Equal("Empty01", Game.mpCurrentCard.Identifier);
	}

	[Theory]
	[InlineData(null, 1, true)]
	[InlineData("", 1, true)]
	[InlineData("4+", 4, true)]
	[InlineData("4+", 3, false)]
	[InlineData("6+", 5, false)]
	public void TestChanceHoldsOnTheDieOrAlwaysWhenEmpty(string chance, int die, bool holds)
	{
		EngineHost.Reset();
		SeedSo(() => D6() == die);
		Assert.Equal(holds, CGameManager.TestChance(chance));
	}

	[Theory]
	[InlineData("Reflex", 0, 8, true)]
	[InlineData("Reflex", 1, 8, false)]
	[InlineData("Shoot", 2, 5, true)]
	[InlineData("Shoot", 1, 5, false)]
	[InlineData("Hide", 0, 3, true)]
	[InlineData("Hide", 0, 2, false)]
	[InlineData("Escape", 0, 8, true)]
	[InlineData("Escape", 0, 9, false)]
	public void DiceTestsCompareTheRollWithTheirThreshold(string rule, int modifier, int roll, bool passed)
	{
		// Reflex 8; the shot needs 7.
		EngineHost.Reset();
		CGameManager.mpGame = new CGame { mpPlayer = new PlayerStats { mnReflex = 8 } };
		SeedSo(() => (rule == "Hide" ? D6() : D6() + D6()) == roll);
		bool bPassed = rule == "Reflex" ? CGameManager.ReflexTest(modifier)
			: rule == "Shoot" ? CGameManager.ShootTest(modifier, 7, false)
			: rule == "Hide" ? CGameManager.HideSuccess()
			: CGameManager.HasEscaped(null);
		CGameManager.mpGame = null;
		Assert.Equal(passed, bPassed);
	}

	[Theory]
	[InlineData(1, 0, "ExtraWound_Roll2")]
	[InlineData(4, 2, "ExtraWound_Roll1")]
	[InlineData(6, 3, "ExtraWound_Roll3")]
	[InlineData(4, 99, null)]
	public void ExtraWoundsDieMissesDealsTheWoundsOrOneMoreAndReportsTheEnd(int die, int lost, string key)
	{
		EnterHouse(new[] { "Empty01" });
		TurnCard();
		int nMax = Game.WoundsMax;
		SeedSo(() => D6() == die);
		bool bEnded = CGameManager.ExtraWoundsTest(lost == 99 ? nMax : 2);
		Assert.Equal(key == null, bEnded);
		if (key == null)
		{
			Assert.Contains("EndGame", GameHarness.Shown());
			return;
		}
		Assert.Equal(Text(key), Message);
		Assert.Equal((nMax - lost) + "/" + nMax, Hud("Wounds"));
	}

	[Theory]
	[InlineData("Zombie", 7)]
	[InlineData("ChaosAgent", 8)]
	[InlineData("Door", 9)]
	[InlineData("MeatMachine", 10)]
	[InlineData("Mutant", 8)]
	[InlineData("Slime", 8)]
	[InlineData("Darkness", 8)]
	[InlineData("RatPack", 9)]
	[InlineData("ContaminatedRatPack", 9)]
	[InlineData("Pit", 13)]
	public void HitValuesComeFromTheWeaponsColumnForTheTargetType(string type, int hit)
	{
		Assert.Equal(hit, CGameManager.GetHitValueFromType(type, (StatsWeapon)Item("Pistol")));
	}
}
