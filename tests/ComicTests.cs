/*
 * Drives the game from the main menu into the motion comic through Host commands, then checks what
 * the comic does. It checks that each scene plays on both the camera's comic animation and the
 * SoundManager's, that the Next, Continue and Skip buttons appear as scenes play, and that sound
 * cues set volumes and crossfade music. Music tracks are found as objects named "Sound Fade ...".
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The motion comic between the difficulty choice and the game.</summary>
public class ComicTests
{
	/// <summary>A new Easy game from the main menu: the comic scene opens.</summary>
	static Host EnterComic(Host pHost)
	{
		pHost.Execute("click Button_NewGame");
		pHost.Execute("click Button_Easy");
		// Shown returns every active screen, so the comic must be the only one shown.
		Assert.Equal(new[] { "MotionGraphic" }, GameHarness.Shown());
		return pHost;
	}

	static bool Playing(string scene)
	{
		// A scene counts as playing only when both animations play the clip of that name, for
		// example "Scene 01".
		return GameHarness.Find("Camera/Motion Graphic").animation.IsPlaying(scene)
			&& GameHarness.Find("SoundManager").animation.IsPlaying(scene);
	}

	static GameObject[] Faders()
	{
		return EngineHost.AllObjects.Where(g => g.name.StartsWith("Sound Fade ")).ToArray();
	}

	[Fact]
	public void NextPlaysEachSceneInTurnAndContinueOnTheLastEntersTheGame()
	{
		Host pHost = EnterComic(GameHarness.StartAtMainMenu());
		for (int i = 1; i <= 5; i++)
		{
			Assert.True(Playing("Scene 0" + i), "scene " + i);
			Assert.Null(GameHarness.Find("Button_NextScene"));
			// Running one scene's length lets the scene finish, which is when the Next button
			// appears.
			pHost.Execute("run " + SceneBuilder.ComicSceneLength);
			Assert.NotNull(GameHarness.Find("Button_NextScene"));
			// On the fifth scene the button reads Continue and Skip is gone.
			Assert.Equal(i < 5 ? "Next" : "Continue", GameHarness.Label("Button_NextScene/Label"));
			Assert.Equal(i < 5, GameHarness.Find("Button_SkipComic") != null);
			pHost.Execute("click Button_NextScene");
		}
		Assert.Contains("Game", GameHarness.Shown());
	}

	[Fact]
	public void SkipWhileASceneIsPlayingEntersTheGame()
	{
		Host pHost = EnterComic(GameHarness.StartAtMainMenu());
		pHost.Execute("run " + SceneBuilder.ComicSceneLength);
		pHost.Execute("click Button_NextScene");
		// Clicking Next after the first scene starts Scene 02, so Skip is tried mid-scene.
		Assert.True(Playing("Scene 02"));
		pHost.Execute("click Button_SkipComic");
		Assert.Contains("Game", GameHarness.Shown());
		Assert.Null(GameHarness.Find("MotionGraphic"));
	}

	[Fact]
	public void CuesPlayEffectsAtTheEffectsVolumeAndCrossfadeTheMusic()
	{
		Host pHost = GameHarness.StartAtMainMenu();
		pHost.Execute("click Button_Options");
		pHost.Execute("slide Music/SliderTemplate 0.5");
		pHost.Execute("slide SFX/SliderTemplate 0.25");
		pHost.Execute("click Button_Back");
		Assert.True(CSoundManager.IsMusicPlaying("Music_Title"));
		EnterComic(pHost);
		Assert.False(CSoundManager.IsMusicPlaying("Music_Title"));

		// Scene 01: its music cue at 0 s, effects at 0.5 s and 2 s; the fade in lasts a second.
		AudioSource pSource = GameHarness.Find("SoundManager").GetComponent<AudioSource>();
		GameObject pFirst = Faders().Single();
		Assert.True(pFirst.GetComponent<AudioSource>().isPlaying);
		// The music fades in over a second, so right after entry its volume lies between silence
		// and the 0.5 music setting.
		Assert.InRange(pFirst.GetComponent<AudioSource>().volume, 0.01f, 0.49f);
		Assert.Equal(0.5f, pSource.volume);
		pHost.Execute("run 1");
		// By one second the 0.5 s effect cue has set the manager's source to the 0.25 effects
		// volume.
		Assert.Equal(0.25f, pSource.volume);
		Assert.Equal(0.5f, pFirst.GetComponent<AudioSource>().volume);

		// Scene 02's music cue fades the first track out and destroys it.
		pHost.Execute("run 2");
		pHost.Execute("click Button_NextScene");
		Assert.Equal(2, Faders().Length);
		pHost.Execute("run 1.5");
		// Assert.True with == is used because the engine's Object equality treats a destroyed
		// object as null, and Assert.Null would not.
		Assert.True(pFirst == null);
		GameObject pSecond = Faders().Single();
		Assert.Equal("Sound Fade CW_In_Game_02", pSecond.name);
		Assert.Equal(0.5f, pSecond.GetComponent<AudioSource>().volume);
	}
}
