/*
 * Runs the in-game pause menu. OnEnable applies the save-permission flag to the Save button and
 * hides the tutorial overlay during the tutorial confirmation state, and OnDisable shows the
 * overlay again under the same condition. Presses are matched by collider name, as on the other
 * screens, and lead to resuming, saving, options, help or a confirmed quit.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

//=========================================================================
//	Pause Screen Object
//=========================================================================
public class CPauseScreen : CGameScreen
{
    UIButton mpSave;

    /// <summary>
    /// Read only in OnEnable, so IsSaveEnabled must be set before the screen is shown for the Save
    /// button to reflect it.
    /// </summary>
    bool mbSaveEnabled;

    public bool IsSaveEnabled
    {
        get { return mbSaveEnabled; }
        set { mbSaveEnabled = value; }
    }

    //=========================================================================
    //     Game Screen Interface Methods...
    //=========================================================================
    public override void Initialise()
    {
        // Uses a single slash-separated path instead of chained FindChild calls.
        mpSave = transform.FindChild("GUILayer/Anchor - Center/Button_Save").GetComponent<UIButton>();
    }
    

    public void OnEnable()
    {
        CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);

        if (CGameManager.mpGame.GameState == EGameState.GS_TutorialConfirm && GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay") != null)
        {
            GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay").gameObject.SetActive(false);
        }
        mpSave.isEnabled = mbSaveEnabled;
    }

    public override void OnButtonPress()
    {
        Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            switch (hit.collider.gameObject.name)
            {
                case "Button_Back":
                    // Unpauses the game before switching back to the Game screen.
                    CGameManager.SetPaused(false);
                    CUIManager.SetActiveScreen("Game", 0.5f, 0.5f, false, false);
                    break;

                case "Button_Quit":
                    CConfirmOverlay pOverlay = CUIManager.GetOverlay("Confirm").GetComponent<CConfirmOverlay>();

                    pOverlay.Text = CLocalisationManager.GetText("Quit_WarningApp", CLocalisationManager.ETextType.EAllText);
                    // Unlike the main menu, confirming here calls CGameManager.QuitGame rather
                    // than Application.Quit.
                    pOverlay.Confirm = CGameManager.QuitGame;

                    CUIManager.ShowOverlay("Confirm");
                    break;

                case "Button_Save":

                    CUIManager.SetActiveScreen("LoadScreen", 0.05f, 0.05f, false, true);
                    // Puts the shared LoadScreen into save mode after showing it.
                    CUIManager.GetScreen("LoadScreen").GetComponent<CLoadScreen>().SetState(EDataState.DS_Save);
                    break;

                case "Button_Options":
                    CUIManager.SetActiveScreen("Options", 0.05f, 0.05f, false, true);
                    break;

                case "Button_Help":
                    CUIManager.SetActiveScreen("Help", 0.5f, 0.5f, false, false);

                    break;
            }
        }
    }

    public void OnDisable()
    {
        // Checks for a game first, then applies the same condition as OnEnable, restoring the
        // tutorial overlay that was hidden when the menu opened.
        if (CGameManager.mpGame != null && CGameManager.mpGame.GameState == EGameState.GS_TutorialConfirm && GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay") != null)
        {
            GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay").gameObject.SetActive(true);
        }
    }
};
