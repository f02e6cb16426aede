using UnityEngine;

/// <summary>
/// Moves between the Menu, Comic and Game scenes, showing the Loading screen on the way.
/// </summary>
public static class CSceneManager
{
	public static void EnterMenuScene(bool bSkipSplash)
	{
		CSceneStart.mbSkipSplash = bSkipSplash;
		LoadScene("Menu");
	}

	public static void EnterComicScene()
	{
		LoadScene("Comic");
	}

	public static void EnterGameScene()
	{
		LoadScene("Game");
	}

	static void LoadScene(string name)
	{
		CUIManager.SetActiveScreen("Loading");
		Application.LoadLevel(name);
	}
}
