/*
 * Runs the main menu. Initialise caches the Continue, Load and Quit buttons under the GUILayer
 * panel, and OnEnable, which needs those references, sets each button's availability every time
 * the menu is shown. A press is resolved by casting a ray from the UI camera through the mouse
 * position and switching on the name of the collider hit, so buttons are told apart only by their
 * GameObject names. Most buttons hand control to another screen through CUIManager. Continue loads
 * a game directly, and Quit asks for confirmation through the shared Confirm overlay.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

//=========================================================================
//	Main Menu Screen Object
//=========================================================================
public class CMainMenuScreen : CGameScreen
{
    GameObject mpContinue, mpLoad, mpDLC, mpExit;

    //=========================================================================
    //     Game Screen Interface Methods...
    //=========================================================================
    public override void Initialise()
    {
        // The lookups use exact child names from the scene hierarchy. Renaming a child there makes
        // FindChild return null, and the following lookup then throws.
        Transform pPanel = transform.FindChild("GUILayer");

        mpContinue = pPanel.FindChild("Anchor - Left").FindChild("Button_Continue").gameObject;
        mpLoad = pPanel.FindChild("Anchor - Left").FindChild("Button_Load").gameObject;
        mpExit = pPanel.FindChild("Anchor - TopRight").FindChild("Button_Quit").gameObject;
        
    }
    
    public void OnEnable()
    {
        // Reapplies the stored effect volume to button sounds each time the menu is shown, so a
        // volume changed on the options screen is heard here.
        CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
        //Hide Exit button on iOS devices
        mpExit.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);

        // With saved data, the Load button is clickable and the alpha tweens on its background,
        // frame, indent and label are switched off. Without saved data, the button is disabled and
        // those four tweens are switched on. All four children must exist under these names.
        if(CGameManager.SavedDataAvailable)
        {
            mpLoad.GetComponent<UIButton>().isEnabled = true;
            mpLoad.transform.FindChild("Background_Button_3").GetComponent<TweenAlpha>().enabled = false;

            mpLoad.transform.FindChild("Frame_Button").GetComponent<TweenAlpha>().enabled = false;
            mpLoad.transform.FindChild("Frame_Indent").GetComponent<TweenAlpha>().enabled = false;
            mpLoad.transform.FindChild("Text_Load").GetComponent<TweenAlpha>().enabled = false;
        }
        else
        {
            mpLoad.GetComponent<UIButton>().isEnabled = false;
            mpLoad.transform.FindChild("Background_Button_3").GetComponent<TweenAlpha>().enabled = true;

            mpLoad.transform.FindChild("Frame_Button").GetComponent<TweenAlpha>().enabled = true;
            mpLoad.transform.FindChild("Frame_Indent").GetComponent<TweenAlpha>().enabled = true;
            mpLoad.transform.FindChild("Text_Load").GetComponent<TweenAlpha>().enabled = true;
        }
            
        // Continue follows the same rule as Load and reads the same flag, so the two buttons are
        // always available together.
        if(CGameManager.SavedDataAvailable)
        {
            mpContinue.GetComponent<UIButton>().isEnabled = true;
            mpContinue.transform.FindChild("Background_Button_3").GetComponent<TweenAlpha>().enabled = false;

            mpContinue.transform.FindChild("Frame_Button").GetComponent<TweenAlpha>().enabled = false;
            mpContinue.transform.FindChild("Frame_Indent").GetComponent<TweenAlpha>().enabled = false;
            mpContinue.transform.FindChild("Text_Continue").GetComponent<TweenAlpha>().enabled = false;
        }
        else
        {
            mpContinue.GetComponent<UIButton>().isEnabled = false;
            mpContinue.transform.FindChild("Background_Button_3").GetComponent<TweenAlpha>().enabled = true;

            mpContinue.transform.FindChild("Frame_Button").GetComponent<TweenAlpha>().enabled = true;
            mpContinue.transform.FindChild("Frame_Indent").GetComponent<TweenAlpha>().enabled = true;
            mpContinue.transform.FindChild("Text_Continue").GetComponent<TweenAlpha>().enabled = true;
        }
    }

    public void Update()
    {
    }

    public override void OnButtonPress()
    {
        // The ray uses the shared UI camera. A click that hits no collider does nothing, and a hit
        // on a collider whose name matches no case is ignored.
        Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            switch (hit.collider.gameObject.name)
            {
                case "Button_NewGame":
                    CUIManager.SetActiveScreen("Difficulty", 0.2f, 0.2f, false, false);
                    break;

                case "Button_Options":
                    CUIManager.SetActiveScreen("Options", 0.2f, 0.2f, false, false);
                    break;

                case "Button_About":
                    CUIManager.SetActiveScreen("About", 0.2f, 0.2f, false, false);
                    break;

                case "Button_Load":
                    // The screen is switched first and its mode set afterwards, putting the shared
                    // LoadScreen into load mode; the pause screen sets DS_Save on the same screen
                    // instead.
                    CUIManager.SetActiveScreen("LoadScreen", 0.2f, 0.2f, false, true);
                    CUIManager.GetScreen("LoadScreen").GetComponent<CLoadScreen>().SetState(EDataState.DS_Load);
                    break;

                case "Button_Continue":
                    // Reads the slot stored under "LastSave"; if that key was never written, -1 is
                    // passed to LoadGame.
                    int iSlot = PlayerPrefs.GetInt("LastSave",-1);

                    CGameManager.LoadGame(iSlot);
                    break;

                case "Button_Achievements":
                    CUIManager.SetActiveScreen("Achievement", 0.2f, 0.2f, false, false);
                    break;

                case "Button_Quit":
                    // The Confirm overlay is shared, so its text and action are overwritten before
                    // it is shown; confirming here calls Application.Quit.
                    CConfirmOverlay pOverlay = CUIManager.GetOverlay("Confirm").GetComponent<CConfirmOverlay>();

                    pOverlay.Text = CLocalisationManager.GetText("Quit_WarningApp", CLocalisationManager.ETextType.EAllText);
                    pOverlay.Confirm = Application.Quit;

                    CUIManager.ShowOverlay("Confirm");
                    break;
            }
        }

    }

};
