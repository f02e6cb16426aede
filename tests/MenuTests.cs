/*
 * Drives the Menu scene through the Host command strings ("run", "key", "click", "slide", "show")
 * and checks the result with GameHarness. Shown() returns the names of the visible screens in
 * order, so a test can tell a popup stacked on the main menu from a screen that replaced it. Each
 * test starts its own host. The options test also restarts, to check that settings saved by Back
 * are read again on the next start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The splash screen and the main menu's buttons, played through the Menu scene.</summary>
public class MenuTests
{
	static AudioSource MusicSource()
	{
		// Single throws unless exactly one object has this name, so a missing or duplicated sound
		// manager fails the test instead of yielding some other AudioSource.
		return EngineHost.AllObjects.Single(g => g.name == "CSoundManager").GetComponent<AudioSource>();
	}

	[Fact]
	public void SplashPlaysTitleMusicAndLeadsToMainMenuOnKeyOrAfterSixSeconds()
	{
		Host pHost = GameHarness.Start();
		Assert.Equal(new[] { "GTN" }, GameHarness.Shown());
		Assert.True(CSoundManager.IsMusicPlaying("Music_Title"));
		// The two runs bracket the six-second timeout: after 5.5 s the splash still shows, and
		// after 5.5 + 0.6 = 6.1 s the main menu has replaced it.
		pHost.Execute("run 5.5");
		Assert.Equal(new[] { "GTN" }, GameHarness.Shown());
		pHost.Execute("run 0.6");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());

		// A fresh start gives a new splash, so the key press is checked apart from the timeout.
		pHost = GameHarness.Start();
		pHost.Execute("key");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
	}

	[Fact]
	public void OptionsShowVolumesAndTogglesAndBackSavesThemForTheNextStart()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		pHost.Execute("click Button_Options");
		Assert.Equal("100", GameHarness.Label("Music/Music_Number"));
		Assert.Equal("On", GameHarness.Label("Button_Dice/Text_On"));

		// The slider value 0.756 shows as "75" (75.6 cut to a whole number), while the music
		// source keeps the raw 0.756, as the asserts below check.
		pHost.Execute("slide Music/SliderTemplate 0.756");
		pHost.Execute("slide SFX/SliderTemplate 0.3");
		pHost.Execute("click Button_Dice");
		pHost.Execute("click Button_Replay");
		Assert.Equal("75", GameHarness.Label("Music/Music_Number"));
		Assert.Equal("30", GameHarness.Label("SFX/SFX_Number"));
		Assert.Equal(0.756f, MusicSource().volume);
		Assert.Equal("Off", GameHarness.Label("Button_Dice/Text_Off"));
		// Toggling swaps the On label object for the Off one, so Text_On is no longer found at
		// all.
		Assert.Null(GameHarness.Find("Button_Dice/Text_On"));
		Assert.Equal("Off", GameHarness.Label("Button_Replay/Text_Off"));
		pHost.Execute("click Button_Back");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());

		// Restart, not Start, so the values saved by Back are expected again; "key" skips the
		// splash.
		pHost = GameHarness.Restart();
		pHost.Execute("key");
		pHost.Execute("click Button_Options");
		Assert.Equal("75", GameHarness.Label("Music/Music_Number"));
		Assert.Equal("30", GameHarness.Label("SFX/SFX_Number"));
		Assert.Equal("Off", GameHarness.Label("Button_Dice/Text_Off"));
		Assert.Equal("Off", GameHarness.Label("Button_Replay/Text_Off"));
	}

	[Fact]
	public void AboutLeadsToCreditsAndHelpAndBackReturns()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		pHost.Execute("click Button_About");
		Assert.Equal(new[] { "About" }, GameHarness.Shown());

		pHost.Execute("click Button_Credits");
		Assert.Equal(new[] { "Credits" }, GameHarness.Shown());
		// For each of the three credit blocks, the title must equal its localised text. The body
		// must start with its localised text and must contain no raw "Credits_" key.
		for (int i = 1; i <= 3; i++)
		{
			Assert.Equal(CLocalisationManager.GetText(new[] { "Credits_GW_1", "Credits_Ixrevio_1", "Credits_OriginalGame_1" }[i - 1]),
				GameHarness.Label("Text_Title_" + i));
			string sText = GameHarness.Label("Text_Credits_" + i);
			Assert.StartsWith(CLocalisationManager.GetText(new[] { "Credits_GW_2", "Credits_Ixrevio_2", "Credits_OriginalGame_2" }[i - 1]), sText);
			Assert.DoesNotContain("Credits_", sText);
		}
		pHost.Execute("click Button_Back");
		Assert.Equal(new[] { "About" }, GameHarness.Shown());

		pHost.Execute("click Button_Help");
		Assert.Equal(new[] { "Help" }, GameHarness.Shown());
		for (int i = 1; i <= 6; i++)
		{
			string sPage = GameHarness.Label("Page_" + i + "/Help_Text_" + i);
			// A help page still starting with "Help_Text" means its key was shown untranslated.
			Assert.False(string.IsNullOrEmpty(sPage) || sPage.StartsWith("Help_Text"), "page " + i);
		}
		pHost.Execute("click Button_Back");
		Assert.Equal(new[] { "About" }, GameHarness.Shown());
		pHost.Execute("click Button_Back");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
	}

	[Fact]
	public void QuitAsksFirstNoKeepsTheMenuYesQuits()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		pHost.Execute("click Button_Quit");
		// The confirmation is stacked over the main menu rather than replacing it.
		Assert.Equal(new[] { "MainMenu", "Confirm" }, GameHarness.Shown());
		Assert.Equal(CLocalisationManager.GetText("Quit_WarningApp"), GameHarness.Label("Overwrite/Text_Overwrite"));
		Assert.Equal(new[] { "Yes", "No" }, new[] { GameHarness.Label("Button_Yes/Text_Yes"), GameHarness.Label("Button_No/Text_No") });
		pHost.Execute("click Button_No");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
		Assert.False(EngineHost.QuitRequested);

		pHost.Execute("click Button_Quit");
		pHost.Execute("click Button_Yes");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void WithoutASavedGameLoadAndContinueAreDisabled()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		// The "show" output does not list Button_Load, yet Find still returns it below, so the
		// clicks go to the object directly through EngineHost.Click.
		Assert.DoesNotContain("Button_Load", pHost.Execute("show"));
		foreach (string sButton in new[] { "Button_Load", "Button_Continue" })
		{
			EngineHost.Click(GameHarness.Find(sButton));
			EngineHost.Run(0.1f);
			Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
		}
		// Neither disabled button may have created a game.
		Assert.Null(CGameManager.mpGame);
	}

	[Fact]
	public void NewGameOpensDifficultyAndCancelReturns()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		pHost.Execute("click Button_NewGame");
		Assert.Equal(new[] { "Difficulty" }, GameHarness.Shown());
		pHost.Execute("click Button_Cancel");
		Assert.Equal(new[] { "MainMenu" }, GameHarness.Shown());
	}
}
