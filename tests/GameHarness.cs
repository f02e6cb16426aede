using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example host does, for tests: a fresh engine, a fresh PlayerPrefs file
/// and the Menu scene (on the splash screen), driven through the returned Host's typed commands.
/// </summary>
public static class GameHarness
{
	/// <summary>The PlayerPrefs file of the current run.</summary>
	public static string PrefsPath;

	/// <summary>A fresh run on a new, empty PlayerPrefs file, the generator seeded.</summary>
	public static Host Start(int seed = 1)
	{
		PrefsPath = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Path.GetRandomFileName() + ".json");
		return Restart(seed);
	}

	/// <summary>
	/// Ends the running program without saving and starts it again on the same PlayerPrefs file, as
	/// a new process would: the start class loads the settings and achievements again.
	/// </summary>
	public static Host Restart(int seed = 1)
	{
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = PrefsPath;
		EngineHost.Seed(seed);
		typeof(CSceneStart).GetField("mbFirstRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		CSceneStart.mbSkipSplash = false;
		CSceneStart.mbGameLoaded = false;
		CGameManager.mpGame = null;
		CSoundManager.MusicVolume = 1f;
		CSoundManager.SFXVolume = 1f;
		SceneBuilder.Install();
		SceneBuilder.Build("Menu");
		EngineHost.Frame();
		return new Host();
	}

	/// <summary>Starts a fresh run and goes past the splash screen to the main menu.</summary>
	public static Host StartAtMainMenu(int seed = 1)
	{
		Host pHost = Start(seed);
		pHost.Execute("key");
		return pHost;
	}

	/// <summary>
	/// A new Easy game with tutorials off, through the six character-creation steps and the Equipment
	/// screen (nothing bought), left at the step that offers Enter House.
	/// </summary>
	public static Host StartAtHouseDoor()
	{
		Host pHost = StartAtMainMenu();
		foreach (string s in new[] { "Options", "Replay", "Back", "NewGame", "Easy", "SkipComic", "1" })
		{
			pHost.Execute("click Button_" + s);
		}
		for (int i = 0; i < 6; i++)
		{
			pHost.Execute("click Button_1");
			pHost.Execute("run 2.5");
			pHost.Execute("click Button_1");
		}
		pHost.Execute("click Button_1");
		pHost.Execute("click Button_Continue");
		return pHost;
	}

	/// <summary>The names of the shown screens and overlays (active children of the 2D camera).</summary>
	public static string[] Shown()
	{
		GameObject pCamera = GameObject.Find("UI Root (2D)");
		return pCamera == null ? new string[0] : pCamera.transform.FindChild("2D Camera").Cast<Transform>()
			.Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	/// <summary>The active object at this path (as Host names them: name or a/b ending), or null.</summary>
	public static GameObject Find(string path)
	{
		return EngineHost.AllObjects.Where(g => g.activeInHierarchy && (PathOf(g) == path || PathOf(g).EndsWith("/" + path))).LastOrDefault();
	}

	/// <summary>The text of the active label at this path, or null.</summary>
	public static string Label(string path)
	{
		GameObject pObject = Find(path);
		return pObject == null ? null : pObject.GetComponent<UILabel>().text;
	}

	static string PathOf(GameObject pObject)
	{
		string sPath = pObject.name;
		for (Transform t = pObject.transform.parent; t != null; t = t.parent)
		{
			sPath = t.name + "/" + sPath;
		}
		return sPath;
	}
}

/// <summary>
/// Base of the tests that fail when a script exception was swallowed by CGame's catch or the engine's
/// frame loop during the test.
/// </summary>
public abstract class ScriptErrorCheck : IDisposable
{
	readonly TextWriter mpOldError = Console.Error;
	readonly StringWriter mpLog = new StringWriter();

	protected ScriptErrorCheck()
	{
		Console.SetError(mpLog);
	}

	public void Dispose()
	{
		Console.SetError(mpOldError);
		Assert.DoesNotContain("Exiting From Catch", mpLog.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}
}
