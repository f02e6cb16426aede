/*
 * Serves as both the load and the save slot screen, with SetState choosing the mode, title and
 * slot labels before use. Slot occupancy for slots 1 to 3 is read from PlayerPrefs keys of the
 * form slotN_SavedData, where 1 means saved. A slot button records the slot and then loads it,
 * saves into it, or asks through the Confirm overlay before overwriting. OverwriteSlot is that
 * overlay's callback and saves into the slot recorded by the last press.
 */
using UnityEngine;

public class CLoadScreen : CGameScreen 
{
	/// <summary>
	/// Slot number from 1 to 3 set by the last slot button press, or -1 after SetState.
	/// </summary>
	private int mnCurrentSlot;
	private EDataState meState;
	private UILabel[] mpSlots;
	private UILabel mpTitle;
	public override void Initialise ()
	{
		Transform pGUI = transform.FindChild("GUILayer");
		Transform pCenter = pGUI.FindChild("Anchor - Center");
		
		// Three labels, with index 0 holding slot 1.
		mpSlots = new UILabel[3];
		
		mpSlots[0] = pCenter.FindChild("Button_Save_01").FindChild("Text_Save_Slot_01").gameObject.GetComponent<UILabel>();
		mpSlots[1] = pCenter.FindChild("Button_Save_02").FindChild("Text_Save_Slot_02").gameObject.GetComponent<UILabel>();
		mpSlots[2] = pCenter.FindChild("Button_Save_03").FindChild("Text_Save_Slot_03").gameObject.GetComponent<UILabel>();
		
		mpTitle = pGUI.FindChild("Anchor - Top").FindChild("Text_load_Title").GetComponent<UILabel>();
	}
	
	public void OnEnable()
	{	
		CSoundManager.SetButtonSFXAll (CSoundManager.SFXVolume);
	}
	
	public void Update()
	{

	}
	
	public override void OnButtonPress()
	{
		Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit pRayHit;
	
		if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
		{
			switch(pRayHit.collider.gameObject.name)
			{
				// Slot buttons fall through to the load or save logic below; Back and any other
				// hit return first.
				case "Button_Save_01":
				{
					mnCurrentSlot = 1;	
				}
				break;
				case "Button_Save_02":
				{
					mnCurrentSlot = 2;	
				}
				break;
				case "Button_Save_03":
				{
					mnCurrentSlot = 3;	
				}
				break;
				case "Button_Back":
				{
					if(CGameManager.mpGame != null)
					{
						CUIManager.SetActiveScreen("Pause", 0.05f, 0.05f, false, true);
					}
					else
						CUIManager.SetActiveScreen("MainMenu", 0.2f, 0.2f, false, true);
					
					return;
				}
				default:
					return;
			}
			
			
			// For slot 2 the key is slot2_SavedData.
			string strKey = "slot" + mnCurrentSlot.ToString();
			
			if( meState == EDataState.DS_Load )
			{
				// Loading an empty slot only plays the fail sound.
				if(PlayerPrefs.GetInt(strKey+ "_SavedData",0) == 1)
				{
					CGameManager.LoadGame(mnCurrentSlot);
					
				}
				else
				{
					CSoundManager.PlaySFX ("SFX_Fail");
				}
			}
			else
			{
				Debug.Log("Save Game State");
				
				// Saving over an occupied slot waits for the Confirm overlay, which calls
				// OverwriteSlot; the label needs no change because it already names the slot.
				if(PlayerPrefs.GetInt(strKey+ "_SavedData",0) == 1)
				{
					CConfirmOverlay pOverlay = CUIManager.GetOverlay("Confirm").GetComponent<CConfirmOverlay>();
					pOverlay.Confirm = OverwriteSlot;
					pOverlay.ConfirmText = CLocalisationManager.GetText("Save_Yes", CLocalisationManager.ETextType.EAllText);
					pOverlay.CancelText = CLocalisationManager.GetText("Save_No", CLocalisationManager.ETextType.EAllText);
					pOverlay.Text = CLocalisationManager.GetText("Save_Warning", CLocalisationManager.ETextType.EAllText);
					
					CUIManager.ShowOverlay("Confirm");
				}
				else
				{
					// An empty slot is saved at once and relabelled, with its number in place of
					// %saveNumber.
					CGameManager.SaveGame(mnCurrentSlot);
					mpSlots[mnCurrentSlot - 1].text = CLocalisationManager.GetText("Save_SlotName", CLocalisationManager.ETextType.EAllText).Replace("%saveNumber", mnCurrentSlot.ToString());
				}
			}
		}
	}
	
	/// <summary>
	/// Sets load or save mode, clears the slot choice and refreshes the title and all three slot
	/// labels from PlayerPrefs.
	/// </summary>
	public void SetState( EDataState eState )
	{
		meState = eState;
		mnCurrentSlot = -1;
		
		if(eState == EDataState.DS_Load)
		{
			mpTitle.text = CLocalisationManager.GetText("Load_Title", CLocalisationManager.ETextType.EAllText);
		}
		else
		{
			mpTitle.text = CLocalisationManager.GetText("Save_Title", CLocalisationManager.ETextType.EAllText);
		}
		for(int i = 1; i <= 3; i++)
		{
			string strKey = "slot" + i.ToString();
		
			if(PlayerPrefs.GetInt(strKey + "_SavedData",0) == 0)
			{
				mpSlots[i - 1].text = CLocalisationManager.GetText("Save_Empty", CLocalisationManager.ETextType.EAllText);
			}
			else
			{
				mpSlots[i - 1].text = CLocalisationManager.GetText("Save_SlotName", CLocalisationManager.ETextType.EAllText).Replace("%saveNumber", i.ToString());
			}
		}
	}
	
	//General Methods
	public void OverwriteSlot()
	{
		CGameManager.SaveGame(mnCurrentSlot);
	}
}
