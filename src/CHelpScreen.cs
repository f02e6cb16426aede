/*
 * Shows the help guide. Each time it opens, it fills six page labels with localised text and, when
 * a game is running, hides the tutorial overlay. Its back button returns to About outside a game
 * and to Pause during one.
 */
using UnityEngine;

public class CHelpScreen : CGameScreen 
{	
	public override void Initialise ()
	{
	}
	
	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll (CSoundManager.SFXVolume);
		// Page labels are found by the fixed child paths Page_N/Help_Text_N, for N from 1 to 6,
		// and each is filled from the key of the same name.
		Transform help = transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("HelpGuide_Contents");
		help.FindChild("Page_1").FindChild("Help_Text_1").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_1",CLocalisationManager.ETextType.EAllText);
		help.FindChild("Page_2").FindChild("Help_Text_2").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_2",CLocalisationManager.ETextType.EAllText);
		help.FindChild("Page_3").FindChild("Help_Text_3").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_3",CLocalisationManager.ETextType.EAllText);
		help.FindChild("Page_4").FindChild("Help_Text_4").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_4",CLocalisationManager.ETextType.EAllText);
		help.FindChild("Page_5").FindChild("Help_Text_5").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_5",CLocalisationManager.ETextType.EAllText);
		help.FindChild("Page_6").FindChild("Help_Text_6").GetComponent<UILabel>().text = CLocalisationManager.GetText("Help_Text_6",CLocalisationManager.ETextType.EAllText);
	
		// The overlay is looked up under the 2D UI root and is hidden only when it exists.
		if(CGameManager.mpGame != null ){
			if(GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay") != null){
				GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").FindChild("TutorialOverlay").gameObject.SetActive(false);
			}
		}
	}
	
	public override void OnButtonPress()
	{
		Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit pRayHit;
	
		if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
		{
			switch(pRayHit.collider.gameObject.name)
			{
				// A null CGameManager.mpGame is taken to mean no game is running, which decides
				// the screen to go back to.
				case "Button_Back":
				{
					if(CGameManager.mpGame == null)
					{
						CUIManager.SetActiveScreen("About", 0.2f, 0.2f, false, true);	
					}
					else
					{
						CUIManager.SetActiveScreen("Pause", 0.05f, 0.05f, false, true);
					}
				} 
				break;
				
				case "Button_Next":
				{
					Debug.Log("Next");
				}
				break;
				
				default:
				break;
			}
		}
	}
}
