using UnityEngine;

/// <summary>
/// Starts the Menu and Game scenes: loads the settings and the achievements once per run, sets up
/// the UI and its first screen, and in the Game scene drives the game each frame.
/// </summary>
public class CSceneStart : MonoBehaviour
{
	public EScene meScene;

	/// <summary>
	/// Set by CSceneManager.EnterMenuScene: the menu opens on MainMenu instead of the splash screen.
	/// </summary>
	public static bool mbSkipSplash;

	/// <summary>
	/// Set by CGameManager: true when the Game scene resumes a loaded game.
	/// </summary>
	public static bool mbGameLoaded;

	static bool mbFirstRun = true;

	void Start()
	{
		if (mbFirstRun)
		{
			mbFirstRun = false;
			CGameManager.LoadSettings();
			CAchievementManager.Initialise();
		}

		CUIManager.Initialise(meScene);

		if (meScene == EScene.S_Menu)
		{
			CUIManager.SetActiveScreen(mbSkipSplash ? "MainMenu" : "GTN");
		}
		else if (meScene == EScene.S_Game)
		{
			CUIManager.SetActiveScreen("Game");
			CUIManager.ShowOverlay("UIScreen");
			CGameManager.mpGame.InitialiseGame(mbGameLoaded);
		}
	}

	void Update()
	{
		if (meScene == EScene.S_Game && CGameManager.mpGame != null)
		{
			CGameManager.mpGame.Update();
		}
	}
}
