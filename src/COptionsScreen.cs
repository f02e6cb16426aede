/*
 * Shows and edits settings. Initialise finds the dice and tutorial toggles and the two volume
 * sliders, and wires each slider to a handler. OnEnable copies the current values from
 * CSoundManager and CGameManager into those controls. Dragging a slider updates the percentage
 * label, the stored volume and the live volume at once. Toggle presses flip a CGameManager flag
 * and swap the On/Off labels, and Back calls SaveSettings before returning to the main menu when
 * no game is running, or to the pause screen otherwise.
 */
using UnityEngine;

public class COptionsScreen : CGameScreen 
{
    Transform mpDiceEnabledButton;
    Transform mpTutorialReplayButton;

    UISlider mpMusicSlider;
    UISlider mpSFXSlider;

    UILabel mpMusicText;
    UILabel mpSFXText;

    //=========================================================================
    //     Game Screen Interface Methods...
    //=========================================================================
	public override void Initialise() 
	{
        mpDiceEnabledButton = transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("Dice_Animations").FindChild("Button_Dice");
        mpTutorialReplayButton = transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("Replay_Tutorial").FindChild("Button_Replay");

        Transform pMusicGroup = transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("Music");

        mpMusicSlider = pMusicGroup.FindChild("SliderTemplate").gameObject.GetComponent<UISlider>();
        // Assigning the delegate replaces any handler already on the slider, so only this screen's
        // handler reacts to its changes.
        mpMusicSlider.onValueChange = MusicSliderChange;
        mpMusicText = pMusicGroup.FindChild("Music_Number").gameObject.GetComponent<UILabel>();

        Transform pSFXGroup = transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("SFX");

        mpSFXSlider = pSFXGroup.FindChild("SliderTemplate").gameObject.GetComponent<UISlider>();
        mpSFXSlider.onValueChange = SFXSliderChange;
        mpSFXText = pSFXGroup.FindChild("SFX_Number").gameObject.GetComponent<UILabel>();
	}

    public void OnEnable()
    {
        
        // Inside a running game, the tutorial overlay is hidden while options are open; the
        // overlay lookup is repeated because it is not cached.
        if (CGameManager.mpGame != null && GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay") != null)
        {
            GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay").gameObject.SetActive(false);
        }

        CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);

        // Sliders and labels are refreshed on every show so they reflect volumes changed
        // elsewhere. Labels show the value as a whole percentage, e.g. 0.756 becomes 75.
        mpSFXSlider.sliderValue = CSoundManager.SFXVolume;
        mpSFXText.text = (Mathf.Floor(CSoundManager.SFXVolume * 100)).ToString();

        mpMusicSlider.sliderValue = CSoundManager.MusicVolume;
        mpMusicText.text = (Mathf.Floor(CSoundManager.MusicVolume * 100)).ToString();

        // The On/Off labels and the checkbox are set from the flag each time, since the flag can
        // change while this screen is hidden.
        if (CGameManager.mbDiceEnabled)
        {
            mpDiceEnabledButton.FindChild("Text_Off").gameObject.SetActive(false);
            mpDiceEnabledButton.FindChild("Text_On").gameObject.SetActive(true);
            mpDiceEnabledButton.GetComponent<UICheckbox>().isChecked = true;
        }
        else
        {
            mpDiceEnabledButton.FindChild("Text_Off").gameObject.SetActive(true);
            mpDiceEnabledButton.FindChild("Text_On").gameObject.SetActive(false);
            mpDiceEnabledButton.GetComponent<UICheckbox>().isChecked = false;
        }

        if (CGameManager.mbReplayTutorial)
        {
            mpTutorialReplayButton.FindChild("Text_Off").gameObject.SetActive(false);
            mpTutorialReplayButton.FindChild("Text_On").gameObject.SetActive(true);
            mpTutorialReplayButton.GetComponent<UICheckbox>().isChecked = true;
        }
        else
        {
            mpTutorialReplayButton.FindChild("Text_Off").gameObject.SetActive(true);
            mpTutorialReplayButton.FindChild("Text_On").gameObject.SetActive(false);
            mpTutorialReplayButton.GetComponent<UICheckbox>().isChecked = false;
        }
    }

    /// <summary>
    /// The value comes from the slider, e.g. 0.5 shows "50". Storing the volume and applying it to
    /// every music source are separate calls, and both are needed so the stored value and the
    /// playing music agree.
    /// </summary>
    public void MusicSliderChange(float nValue)
    {
        mpMusicText.text = (Mathf.Floor(nValue * 100)).ToString();
        CSoundManager.MusicVolume = nValue;
        CSoundManager.SetVolumeMusicAll(nValue);
    }

    /// <summary>
    /// Same three steps as the music handler, applied to sound effects.
    /// </summary>
    public void SFXSliderChange(float nValue)
    {
        mpSFXText.text = (Mathf.Floor(nValue * 100)).ToString();
        CSoundManager.SFXVolume = nValue;
        CSoundManager.SetVolumeSFXAll(nValue);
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
                    // Settings are saved before leaving so the toggles and volumes changed here
                    // persist.
                    CGameManager.SaveSettings();

                    if (CGameManager.mpGame == null)
                        CUIManager.SetActiveScreen("MainMenu");
                    else
                        CUIManager.SetActiveScreen("Pause");
                    break;
                    
                case "Button_Dice":
                    // Only the flag and the labels change here; this branch does not set the
                    // checkbox component itself.
                    if (CGameManager.mbDiceEnabled)
                    {
                        CGameManager.mbDiceEnabled = false;
                        Debug.Log("Dice Enabled = " + CGameManager.mbDiceEnabled);

               
                        mpDiceEnabledButton.FindChild("Text_Off").gameObject.SetActive(true);
                        mpDiceEnabledButton.FindChild("Text_On").gameObject.SetActive(false);
                    }
                    else
                    {
                        CGameManager.mbDiceEnabled = true;
                        Debug.Log("Dice Enabled = " + CGameManager.mbDiceEnabled);

                        mpDiceEnabledButton.FindChild("Text_Off").gameObject.SetActive(false);
                        mpDiceEnabledButton.FindChild("Text_On").gameObject.SetActive(true);
                    }
                    break;

                // Same toggle pattern as the dice button, applied to the tutorial-replay flag.
                case "Button_Replay":
                    if (CGameManager.mbReplayTutorial)
                    {
                        CGameManager.mbReplayTutorial = false;
                        Debug.Log("Tutorial Enabled = " + CGameManager.mbReplayTutorial);

                        mpTutorialReplayButton.FindChild("Text_Off").gameObject.SetActive(true);
                        mpTutorialReplayButton.FindChild("Text_On").gameObject.SetActive(false);
                    }
                    else
                    {
                        CGameManager.mbReplayTutorial = true;
                        Debug.Log("Tutorial Enabled = " + CGameManager.mbReplayTutorial);

                        mpTutorialReplayButton.FindChild("Text_Off").gameObject.SetActive(false);
                        mpTutorialReplayButton.FindChild("Text_On").gameObject.SetActive(true);
                    }
                    break;
            }
        }
    }
}
