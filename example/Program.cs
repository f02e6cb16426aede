using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds the Menu scene, then reads commands from standard input, one a
/// line, until "quit", the game quits, or the input ends. The PlayerPrefs file is the first
/// argument, else $CARD_GAME_PREFS, else ~/.card-game-prefs.json.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string sPrefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CARD_GAME_PREFS");
		if (string.IsNullOrEmpty(sPrefs))
		{
			sPrefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".card-game-prefs.json");
		}
		EngineHost.PlayerPrefsPath = sPrefs;
		SceneBuilder.Install();
		SceneBuilder.Build("Menu");
		EngineHost.Frame();

		Host pHost = new Host();
		Console.WriteLine(Host.Help);
		Console.WriteLine(pHost.Execute("show"));
		string sLine;
		while (!EngineHost.QuitRequested && (sLine = Console.ReadLine()) != null)
		{
			if (sLine.Trim().Length == 0)
			{
				continue;
			}
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + sLine);
			}
			Console.WriteLine(pHost.Execute(sLine));
		}
		if (!EngineHost.QuitRequested)
		{
			Application.Quit();
		}
		return 0;
	}
}
