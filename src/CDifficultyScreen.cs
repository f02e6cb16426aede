/*
 * Difficulty picker: Initialise puts localised names on the three difficulty labels. A press on a
 * difficulty button stores the choice in CGameManager, creates the game and enters the comic
 * scene, while Cancel returns to the main menu.
 */
using UnityEngine;

public class CDifficultyScreen : CGameScreen
{
	public override void Initialise()
	{
		Transform center = base.transform.FindChild("GUILayer").FindChild("Anchor - Center");
		center.FindChild("Text_Easy").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Difficulty_Easy", CLocalisationManager.ETextType.EAllText);
		center.FindChild("Text_Medium").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Difficulty_Medium", CLocalisationManager.ETextType.EAllText);
		center.FindChild("Text_Hard").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText("Difficulty_Hard", CLocalisationManager.ETextType.EAllText);
	}

	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	public void Update()
	{
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit))
		{
			string name;
			if ((name = raycastHit.collider.gameObject.name) != null)
			{
				if (name == "Button_Easy")
				{
					Debug.Log("New Game - Easy");
					// The difficulty is stored before CreateGame runs, so that call sees the
					// chosen value.
					CGameManager.meGameDifficulty = EGameDifficulty.GD_Easy;
					CGameManager.CreateGame();
					CSceneManager.EnterComicScene();
					return;
				}
				if (name == "Button_Medium")
				{
					Debug.Log("New Game - Medium");
					CGameManager.meGameDifficulty = EGameDifficulty.GD_Medium;
					CGameManager.CreateGame();
					CSceneManager.EnterComicScene();
					return;
				}
				if (name == "Button_Hard")
				{
					Debug.Log("New Game - Hard");
					// The Hard button maps to GD_Classic.
					CGameManager.meGameDifficulty = EGameDifficulty.GD_Classic;
					CGameManager.CreateGame();
					CSceneManager.EnterComicScene();
					return;
				}
				if (name == "Button_Cancel")
				{
					// Cancel creates no game and leaves the stored difficulty as it was.
					CUIManager.SetActiveScreen("MainMenu", 0.5f, 0.5f, false, false);
				}
			}
		}
	}
}
