/*
 * Plays a new Easy game to its end through CGameManager.ExitGame and checks the EndGame screen.
 * The tests share one static Host through their helpers. They check outcome text, the staged
 * logins of the Twitter and Facebook sharing buttons, the Accept overlay, and achievement
 * progress, including after a restart on the same PlayerPrefs file. The base class fails a test
 * when a script exception was swallowed during it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing the result on the end screen, the Accept overlay, and the achievements. A game is
/// ended through CGameManager.ExitGame, as CGame ends it.
/// </summary>
public class EndGameTests : ScriptErrorCheck
{
	/// <summary>
	/// Set by EndGame or by the test itself before Progress uses it.
	/// </summary>
	static Host mpHost;

	/// <summary>A new Easy game, its clock at 75, ended with this outcome: the EndGame screen.</summary>
	static void EndGame(string endCase, bool fresh = true)
	{
		// With fresh false the current run and its saved achievement progress are kept.
		if (fresh)
		{
			mpHost = GameHarness.StartAtMainMenu();
		}
		foreach (string s in new[] { "Button_NewGame", "Button_Easy", "Button_SkipComic" })
		{
			mpHost.Execute("click " + s);
		}
		// With the clock at 75 the posted time is 45, which Posted fills in.
		CGameManager.mpGame.GameTime = 75;
		CGameManager.ExitGame(endCase);
		// Half a second lets the EndGame screen replace the game screen.
		mpHost.Execute("run 0.5");
		Assert.Equal(new[] { "EndGame" }, GameHarness.Shown());
	}

	static string Posted(string key)
	{
		return CLocalisationManager.GetText(key).Replace("%time", "45");
	}

	[Fact]
	public void TwitterLogsInOnTheFirstPressAndPostsTheOutcomeOnTheNextThenOkHidesTheAccept()
	{
		EndGame("EndGame_Venom");
		Assert.Equal("The venom reaches your heart. You die in the dark.", GameHarness.Label("Text_Outcome"));
		// The first press only logs in, so nothing is posted and no overlay opens.
		mpHost.Execute("click Button_Twitter");
		Assert.True(TwitterAndroid.isLoggedIn());
		Assert.Empty(TwitterAndroid.Posts);
		Assert.Equal(new[] { "EndGame" }, GameHarness.Shown());

		mpHost.Execute("click Button_Twitter");
		Assert.Equal(new[] { "The venom got me in the haunted house. Time: 45" }, TwitterAndroid.Posts);
		Assert.Equal(new[] { "EndGame", "Accept" }, GameHarness.Shown());
		Assert.Equal("Your result has been posted.", GameHarness.Label("Text_Accept"));
		// OK closes the Accept overlay and leaves only the EndGame screen.
		mpHost.Execute("click Button_OK");
		Assert.Equal(new[] { "EndGame" }, GameHarness.Shown());
	}

	[Fact]
	public void FacebookLogsInThenGetsPublishPermissionsThenPostsAndTheAcceptFollows()
	{
		EndGame("EndGame_Win");
		// Facebook needs two presses before posting: one opens a session, the next asks for
		// publish permission.
		mpHost.Execute("click Button_Facebook");
		Assert.True(FacebookAndroid.isSessionValid());
		mpHost.Execute("click Button_Facebook");
		Assert.Contains("publish_actions", FacebookAndroid.getSessionPermissions());
		Assert.Empty(Facebook.Posts);
		Assert.Equal(new[] { "EndGame" }, GameHarness.Shown());

		mpHost.Execute("click Button_Facebook");
		Assert.Equal(new[] { Posted("SocialMedia_Win") }, Facebook.Posts);
		Assert.Equal(new[] { "EndGame", "Accept" }, GameHarness.Shown());
		Assert.Equal("Your result has been posted.", GameHarness.Label("Text_Accept"));
	}

	/// <summary>Each row of the Achievements screen, opened from the main menu: "name = progress".</summary>
	static string[] Progress()
	{
		mpHost.Execute("click Button_Achievements");
		// Rows are Achievement_1 to Achievement_N, each with Text_Name and Text_Progress labels.
		string[] lProgress = Enumerable.Range(1, CAchievementManager.GetAchievementNum()).Select(i => "Achievement_" + i + "/Text_")
			.Select(s => GameHarness.Label(s + "Name") + " = " + GameHarness.Label(s + "Progress")).ToArray();
		mpHost.Execute("click Button_Back");
		return lProgress;
	}

	[Fact]
	public void AchievementsStartEmptyAndAWinShowsCompleteAlsoAfterARestart()
	{
		mpHost = GameHarness.StartAtMainMenu();
		string[] lFresh = Progress();
		Assert.Equal(8, lFresh.Length);
		Assert.Equal("Lights Out: destroy the Darkness = 0 / 1", lFresh[0]);
		Assert.All(lFresh, p => Assert.Contains(" = 0 / ", p));

		EndGame("EndGame_Win", false);
		mpHost.Execute("click Button_MainMenu");
		string[] lAfterWin = Progress();
		Assert.Equal(new[] { "Lights Out: destroy the Darkness = Complete", "Veteran: destroy the Darkness five times = 1 / 5" }, lAfterWin.Take(2));
		// The win touches only the first two achievements.
		Assert.Equal(lFresh.Skip(2), lAfterWin.Skip(2));

		// Restart keeps PrefsPath, so the progress shown is read back from the file; "key" passes
		// the splash screen.
		mpHost = GameHarness.Restart();
		mpHost.Execute("key");
		Assert.Equal(lAfterWin, Progress());
	}

	[Fact]
	public void ProgressIsCappedAtTheTargetAFinishedAchievementIsLeftAloneAndProgressIsRestored()
	{
		GameHarness.Start();
		// A count of 3 leaves the first-win achievement capped at its target of 1 while Veteran
		// counts 3.
		CAchievementManager.AchievementCallback("EndGame_Win", 3);
		CAchievementManager.AchievementCallback("EndGame_Wounds", 2);
		Func<string, int, int> Value = (name, n) => CAchievementManager.GetAchievement(name).mpRequirements[n].mnCurrentValue;
		Assert.Equal(new[] { 1, 3, 1, 0 }, new[] { Value("Achievement_FirstWin", 0), Value("Achievement_Veteran", 0), Value("Achievement_HardLessons", 0), Value("Achievement_HardLessons", 1) });
		Assert.True(CAchievementManager.GetAchievement("Achievement_FirstWin").IsCompleted);
		Assert.False(CAchievementManager.GetAchievement("Achievement_HardLessons").IsCompleted);

		CAchievementManager.AchievementCallback("EndGame_Win", 4);
		// A further 4 gives Veteran 3 + 4 = 7, capped at its target of 5.
		Assert.Equal(new[] { 1, 5 }, new[] { Value("Achievement_FirstWin", 0), Value("Achievement_Veteran", 0) });

		// A record past the target (finished under an older target) is left as it is.
		PlayerPrefs.SetInt("Achi_Achievement_FirstWin_0", 2);
		// Saving writes the changed value to the file that Restart reads.
		PlayerPrefs.Save();
		GameHarness.Restart();
		// One more win leaves the stored 2 as it is, and Veteran stays at 5, now completed.
		CAchievementManager.AchievementCallback("EndGame_Win");
		Assert.Equal(new[] { 2, 5, 1 }, new[] { Value("Achievement_FirstWin", 0), Value("Achievement_Veteran", 0), Value("Achievement_HardLessons", 0) });
		Assert.True(CAchievementManager.GetAchievement("Achievement_Veteran").IsCompleted);
	}
}
