/*
 * Shows a filtered, scrollable set of equipment cards and lets the player pick one. A caller
 * passes the item list through CardSelect and sets up the buttons through SetOptions before
 * OnEntry. OnEntry resets the category filter to all six codes, and AddCardData builds cards from
 * the items whose code passes the filter. With two or more items, two cards sit on the middle
 * nodes. The arrow buttons slide them along, creating a card on an outer node and sending the card
 * pushed out to be destroyed. Update handles click-to-select and press-and-hold enlargement,
 * OnButtonPress handles the filter, arrow, cancel and continue buttons, and ReleaseCardData
 * removes cards before each rebuild or exit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class CEquipmentSelectionScreen : CGameScreen 
{
	/// <summary>
	/// Count of card nodes; the carousel shows mnNodeNumber - 2 cards, and the first and last nodes
	/// serve only as start and end points of slides.
	/// </summary>
	private int mnNodeNumber = 4;
	
	/// <summary>
	/// World position of a card from before it was enlarged, so a later hold over that card can
	/// send it back there.
	/// </summary>
	private Vector3 mpCardStartPosition;
	
	private Transform mpCenterNode;
	private Transform[] mpNodes;
	private GameObject[] mpCards;
	
	private GameObject mpLeftArrow;
	private GameObject mpRightArrow;
	
	private GameObject mpCancel;
	private GameObject mpContinue;
	
	/// <summary>
	/// Index into mlEquipmentAllowed of the item on node 1; the item on node 2 is the next one,
	/// wrapping to 0 at the end of the list.
	/// </summary>
	private int mnIndex;
	
	/// <summary>
	/// Seconds the button has been held over a card during the current press; once it is past 1
	/// second the card enlarges.
	/// </summary>
	private float mfEnlargeTimer;
	
	/// <summary>
	/// Equipment codes that pass the filter: all six after AllowAllCodes, or a single code after a
	/// category button.
	/// </summary>
	private List<string> mlAllowedCodes;
	/// <summary>
	/// Subset of mlEquipmentCards kept by AddCardData; every card and index on screen refers to
	/// this list.
	/// </summary>
	private List<WeaponInfo> mlEquipmentAllowed;
	private List<WeaponInfo> mlEquipmentCards;
	
	/// <summary>
	/// mpSelected is the glowing card object, while mpSelectedStats identifies the chosen item, so
	/// the selection survives cards being destroyed and recreated.
	/// </summary>
	private EquipmentCard mpSelected;
	private WeaponInfo mpSelectedStats;
	
	private UILabel mpTextInfo;
	
	/// <summary>
	/// When true, Continue stays disabled until an item is selected.
	/// </summary>
	private bool mbRequiresSelect;
	
	private bool mbShowCancel;
	private bool mbShowContinue;
	
	/// <summary>
	/// When true, the category buttons no longer change the filter.
	/// </summary>
	private bool mbLockToggle;
	
	/// <summary>
	/// Category buttons; each letter is the code its button filters on.
	/// </summary>
	private GameObject mpC;
	private GameObject mpD;
	private GameObject mpG;
	private GameObject mpH;
	private GameObject mpW;
	private GameObject mpS;
	/// <summary>
	/// Shows or hides Continue, and in both cases leaves it disabled until something enables it.
	/// </summary>
	public bool ConfirmEnable {set{mpContinue.SetActive(value); mpContinue.GetComponent<UIButton>().isEnabled = false;}}
	public bool BackEnable {set{mpCancel.SetActive(value);}}
	public string TextInfo{set{mpTextInfo.text = value;}}
	/// <summary>
	/// Game state that is set when Cancel is pressed.
	/// </summary>
	private EGameState meCancelState;
	
	/// <summary>
	/// Card under the pointer during the current press; it is cleared on release.
	/// </summary>
	private EquipmentCard pSelected;
	/// <summary>
	/// Limits each press to at most one enlarge or shrink; it is reset on release.
	/// </summary>
	private bool bScalePlayed = false;
			
	/// <summary>
	/// Looks up buttons, labels and nodes by fixed child names, so renaming them in the hierarchy
	/// breaks these lookups. Nodes are found as Node_Card_01 to Node_Card_04, and mpCards gets one
	/// slot per inner node, which here is 2.
	/// </summary>
	public override void Initialise ()
	{
		Transform pCards = transform.FindChild("EquipmentCards");
		
		mpLeftArrow = pCards.FindChild("Anchor - Left").FindChild("Button_ArrowLeft").gameObject;
		mpRightArrow = pCards.FindChild("Anchor - Right").FindChild("Button_ArrowRight").gameObject;
		
		mpCancel = pCards.FindChild("Anchor - BottomLeft").FindChild("Button_Cancel").gameObject;
		mpContinue = pCards.FindChild("Anchor - BottomRight").FindChild("Button_Continue").gameObject;
		
		pCards = pCards.FindChild("Anchor - Center");
		
		mpC = pCards.FindChild("Button_Clothing").gameObject;
		mpD = pCards.FindChild("Button_Device").gameObject;
		mpG = pCards.FindChild("Button_Gun").gameObject;
		mpH = pCards.FindChild("Button_HTH").gameObject;
		mpW = pCards.FindChild("Button_Heavy").gameObject;
		mpS = pCards.FindChild("Button_Special").gameObject;
		
		pCards.FindChild("Text_EquipmentSelect_PointsInformation").GetComponent<UILabel>().text = string.Empty;
		mpTextInfo = pCards.FindChild("Text_EquipmentSelect_Points").GetComponent<UILabel>();
		
		pCards = pCards.FindChild("Card_Nodes");
		
		mlEquipmentCards = new List<WeaponInfo>();
		mlEquipmentAllowed = new List<WeaponInfo>();
		mlAllowedCodes = new List<string>();
		
		mpNodes = new Transform[mnNodeNumber];
		
		for( int i = 0; i < mpNodes.Length; i++ )
			mpNodes[i] = pCards.FindChild("Node_Card_0" + (i+1).ToString() );
		
		mpCenterNode = pCards.FindChild ("Node_Card_Center");
		
		mnIndex = 0;
		
		mpCards = new GameObject[ mpNodes.Length - 2 ];
		
		mbLockToggle = false;
		
		meCancelState = EGameState.GS_None;
	}
	
	/// <summary>
	/// Runs on every show: applies the current SFX volume to the buttons and reactivates all six
	/// category buttons.
	/// </summary>
	public void OnEnable()
	{	
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
		
		mpC.SetActive(true);
		mpD.SetActive(true);
		mpG.SetActive(true);
		mpH.SetActive(true);
		mpW.SetActive(true);
		mpS.SetActive(true);
	}
	
	/// <summary>
	/// Clears any selection, resets the filter to every code, relabels the category buttons from
	/// localised text and builds cards from the list given to CardSelect. It does not remove
	/// existing cards, so callers release them first, as the Continue path does.
	/// </summary>
	public override void OnEntry ()
	{
		mpSelected = null;
		mpSelectedStats = null;
		
		AllowAllCodes();
		
		mpC.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleClothingCode", CLocalisationManager.ETextType.EAllText);
		mpC.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleClothingName", CLocalisationManager.ETextType.EAllText);
		
		mpD.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleDevicesCode", CLocalisationManager.ETextType.EAllText);
		mpD.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleDevicesName", CLocalisationManager.ETextType.EAllText);
		
		mpG.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleGunCode", CLocalisationManager.ETextType.EAllText);
		mpG.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleGunName", CLocalisationManager.ETextType.EAllText);
		
		mpH.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleHtHCode", CLocalisationManager.ETextType.EAllText);
		mpH.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleHtHName", CLocalisationManager.ETextType.EAllText);
		
		mpW.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleHeavyWeaponCode", CLocalisationManager.ETextType.EAllText);
		mpW.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleHeavyWeaponName", CLocalisationManager.ETextType.EAllText);
		
		mpS.transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleSpecialCode", CLocalisationManager.ETextType.EAllText);
		mpS.transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text = CLocalisationManager.GetText("EquipmentSelect_ToggleSpecialName", CLocalisationManager.ETextType.EAllText);
		
		// The selection was just cleared, so Continue goes back to disabled when a selection is
		// required.
		if(mbRequiresSelect)
		{
			mpContinue.GetComponent<UIButton>().isEnabled = false;
		}
		
		AddCardData();
	}
	
	/// <summary>
	/// Sets how the next showing behaves; selectContinue leaves Continue disabled until a card is
	/// picked. With lockToggle set, the filter is reset to all codes, because the category buttons
	/// will then be unable to change it.
	/// </summary>
	public void SetOptions(bool lockToggle, bool showConfirm, bool showBack, bool selectContinue, bool alterState, EGameState cancelState )
	{
		mbLockToggle = lockToggle;
		
		mbRequiresSelect = selectContinue;
		
		//Enable / Disable Interface Elements As Well As States
		mpContinue.SetActive(showConfirm);
		mpContinue.GetComponent<UIButton>().isEnabled = !selectContinue;

		mpCancel.SetActive(showBack);
		meCancelState = cancelState;
		
		if(mbLockToggle)
			AllowAllCodes();
	}
	
	/// <summary>
	/// Instantiates a card for item index of mlEquipmentAllowed at node and stores it in
	/// mpCards[card]. When newNode is a valid node the card starts sliding there, and it is
	/// destroyed on arrival if destroy is true. The vertical or horizontal prefab is chosen by
	/// whether the item's Prefab field is V, and the card is turned 180 degrees about Y with its
	/// Front child hidden.
	/// </summary>
	private void CreateCard( int index, int card, int node, int newNode = -1, bool destroy = false )
	{
		string strFactory = string.Empty;
		
		if(mlEquipmentAllowed[index].mpEquipment.Prefab == "V")
			strFactory = "Card_Equip_Vertical_Parent";
		else
			strFactory = "Card_Equip_Horizontal_Parent";
		
		GameObject pPrefab = Resources.Load("Prefabs/Cards/" + strFactory) as GameObject;
		GameObject pCard = Instantiate(pPrefab) as GameObject;
		
		pCard.transform.FindChild("Card_Equip").FindChild("Front").gameObject.SetActive(false);
		
		EquipmentCard pEquip = pCard.GetComponent<EquipmentCard>();
		
		pCard.transform.parent = transform;
		pCard.transform.localPosition = mpNodes[node].localPosition;
		pCard.transform.localRotation = Quaternion.Euler(0.0f,180.0f,0.0f);
		
		if( newNode >= 0 && newNode < mpNodes.Length )
		{
			pEquip.StartMove( mpNodes[newNode].localPosition, destroy );	
		}
		
		pEquip.Initialse();
		
		// index is used when there are several items; with one item the only entry is used.
		if( mlEquipmentAllowed.Count > 1 ) 
			pEquip.SetCardData(mlEquipmentAllowed[index],false);
		else if( mlEquipmentAllowed.Count > 0 )
			pEquip.SetCardData(mlEquipmentAllowed[0],false);
		
		// A card showing the selected item glows and becomes mpSelected, so a selection scrolled
		// out and back stays highlighted.
		if(pEquip.mpStatsCard != mpSelectedStats)
		{
			pEquip.SetGlowState(false);
		}
		else
		{
			pEquip.SetGlowState(true);
			mpSelected = pEquip;
		}
		mpCards[ card ] = pCard;
	}
	
	/// <summary>
	/// Used when only one item passes the filter: puts its card on the center node with no slide
	/// and no slot in mpCards.
	/// </summary>
	private void CreateSingleCard()
	{
			WeaponInfo pInfo = mlEquipmentAllowed[0];
		
	
			string strFactory = string.Empty;
			
			if(pInfo.mpEquipment.Prefab == "V")
				strFactory = "Card_Equip_Vertical_Parent";
			else
				strFactory = "Card_Equip_Horizontal_Parent";
			
			GameObject pPrefab = Resources.Load("Prefabs/Cards/" + strFactory) as GameObject;
			GameObject pCard = Instantiate(pPrefab) as GameObject;
			
			EquipmentCard pEquip = pCard.GetComponent<EquipmentCard>();
			
			pCard.transform.parent = transform;
			pCard.transform.localPosition = mpCenterNode.localPosition;
			pCard.transform.localRotation = Quaternion.Euler(0.0f,180.0f,0.0f);
		
			pEquip.Initialse();
		
			pEquip.SetCardData(pInfo,false);
		
			// As in CreateCard, the selected item keeps its glow and becomes mpSelected again.
			if(pEquip.mpStatsCard != mpSelectedStats)
			{
				pEquip.SetGlowState(false);
			}
			else
			{
				pEquip.SetGlowState(true);
				mpSelected = pEquip;
			}
	}
	
	/// <summary>
	/// Stores the list reference that AddCardData filters; it takes effect on the next OnEntry.
	/// </summary>
	public void CardSelect( List<WeaponInfo> equipment )
	{
		mlEquipmentCards = equipment;
	}
	
	/// <summary>
	/// A mouse press toggles selection of the card it hits. Holding over a card for more than a
	/// second enlarges it to the center node, and a later hold over an enlarged card shrinks it
	/// back. The press frame also counts as held, so a long press both selects and enlarges.
	/// </summary>
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{		
			Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit pRayHit;
			
			if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
			{
				pSelected = pRayHit.collider.gameObject.GetComponent<EquipmentCard>();
				if( pSelected != null ) 
				{
					// Clicking the selected item again deselects it and, when a selection is
					// required, disables Continue.
					if( mpSelectedStats == pSelected.mpStatsCard )
					{
						mpSelected.SetGlowState( false );
						CSoundManager.PlaySFX("SFX_DeSelect");
						mpSelected = null;
						mpSelectedStats = null;
						
						if( mbRequiresSelect )
							mpContinue.GetComponent<UIButton>().isEnabled = false;
					}
					else
					{
						
						// When switching items, the old card loses its glow before the new one
						// gets it.
						if( mpSelected != null )
						{
							mpSelected.SetGlowState( false );
							CSoundManager.PlaySFX("SFX_DeSelect");
						}
						
						if( mbRequiresSelect )
							mpContinue.GetComponent<UIButton>().isEnabled = true;
						
						mpSelectedStats = pSelected.mpStatsCard; 
						mpSelected = pSelected; 
						mpSelected.SetGlowState(true);
						
						CSoundManager.PlaySFX("SFX_Select");
					}
				}
			}
		}
		
		if (Input.GetMouseButton(0))
		{	
			Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit pRayHit;
			if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
			{
				pSelected = pRayHit.collider.gameObject.GetComponent<EquipmentCard>();
				if( pSelected != null ) 
				{
					if( pSelected.bScaled )
					{
						//scale back down
						
						if(!bScalePlayed)
						{
							pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_Back_OUT");
							bScalePlayed = true;
							
							pSelected.bScaled = false;
							pSelected.StartScale(mpCardStartPosition);
						}
						
					}
					else
					{
		
						// The timer only grows while the ray hits a card, so moving off the cards
						// pauses it.
						if( mfEnlargeTimer > 1.0f )
						{
			
							//scale up
							
							if(!bScalePlayed)
							{
								
								
								pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_Back_IN");
								// The card's position is recorded before it moves, so the shrink
								// can return it there.
								mpCardStartPosition = pSelected.transform.position;
								bScalePlayed = true;
								
								pSelected.bScaled = true;
								pSelected.StartScale(mpCenterNode.position);
							}
						}		
						else
						{
							//add to timer
							mfEnlargeTimer += Time.deltaTime;
						}
					}
				}
			}
		}
		
		// Releasing the button ends the press, so the next press can scale a card again.
		if (Input.GetMouseButtonUp(0))
		{	
			mfEnlargeTimer = 0.0f;
			bScalePlayed = false;
			pSelected = null;
		}
	}
	
	/// <summary>
	/// Buttons are identified by the name of the object hit by a ray from the pointer.
	/// </summary>
	public override void OnButtonPress()
	{
		Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit pRayHit;
	
		if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
		{
			switch(pRayHit.collider.gameObject.name)
			{
				case "Button_Clothing":
				{
					
					// Category buttons narrow the filter to one code; AlterCodes ignores them
					// while the toggle is locked.
					AlterCodes( "C" );
				}
				break;
				case "Button_Device":
				{
					AlterCodes("D");
				}
				break;
				case "Button_Gun":
				{
					AlterCodes("G");
				}
				break;
				case "Button_Heavy":
				{
					AlterCodes("W");
				}
				break;
				case "Button_HTH":
				{
					AlterCodes("H");
				}
				break;
				case "Button_Special":
				{
					AlterCodes("S");
				}
				break;
				case "Button_Cancel":
				{
					// Cards are removed before leaving, so none remain when the screen is next
					// built.
					ReleaseCardData();
					CGameManager.SetGameState(meCancelState);
					CUIManager.SetActiveScreen("Game");
				}
				break;
				case "Button_Continue":
				{
					ReleaseCardData();
					// For the item whose Name is Item_CATS_Name, the screen restarts itself with
					// every equipment entry flagged CATS. It then requires a selection and sets
					// the game to GS_AttachCATS with GS_EndCard as the target.
					if (mpSelectedStats.mpEquipment.Name == "Item_CATS_Name")
					{
						List<WeaponInfo> lCatsDevices = CGameManager.mpGame.Equipment.FindAll( delegate( WeaponInfo e ){return e.mpEquipment.CATS;});
						
						CardSelect(lCatsDevices);
						SetOptions( false, true, true, true, true, EGameState.GS_None );
						CGameManager.mpGame.meTargetState = EGameState.GS_EndCard;
						CGameManager.mpGame.meGameState = EGameState.GS_AttachCATS;
						OnEntry();
					}
					else{
										
						// Any other item becomes the current equipment; the screen switches to
						// Game except for Item_RemoteCamera_Name, where no screen change is made
						// here.
						CGameManager.SetCurrentEquipment(mpSelectedStats);
						
						if(mpSelectedStats.mpEquipment.Name != "Item_RemoteCamera_Name")
						{
							CUIManager.SetActiveScreen("Game");
						}
					}
				}
				break;
				// Slides one step: card 0 goes to node 0 and is destroyed there, and card 1 moves
				// to node 1 and into slot 0. A new card for the item after mnIndex starts at node
				// 3 and slides to node 2. With 5 items, mnIndex 0 showing items 0 and 1 becomes
				// mnIndex 1 showing items 1 and 2, and from mnIndex 4 it wraps to 0.
				case "Button_ArrowRight":
				{
					
					//Change Cards
					GameObject pMove;
					for(int i = 0; i < mpCards.Length; i++)
					{
						pMove = mpCards[i];
						if( i > 0)
						{
							mpCards[i - 1] = pMove;
							pMove.GetComponent<EquipmentCard>().StartMove(mpNodes[i].localPosition);
						}
						else
						{
							pMove.GetComponent<EquipmentCard>().StartMove(mpNodes[i].localPosition,true);	
						}
					}
					
					//increase card index for next node
					mnIndex++;
					
					if( mnIndex >= mlEquipmentAllowed.Count )
						mnIndex = 0;
					
					//get next node index from current node
					int nInd = mnIndex + 1; 
					
					if( nInd >= mlEquipmentAllowed.Count )
						nInd = 0;
					
					//create new card for furhter next node 
					CreateCard( nInd, mpCards.Length - 1, mpNodes.Length - 1, mpNodes.Length - 2 );
					
					break;
				}
				// Mirror of the right arrow: card 1 slides to node 3 and is destroyed, and card 0
				// moves to node 2 into slot 1. A card for the item before mnIndex starts at node 0
				// and slides to node 1. With 5 items, mnIndex 0 wraps to 4, showing items 4 and 0.
				case "Button_ArrowLeft":
				{
					GameObject pMove;
					for(int i = mpCards.Length - 1; i >= 0; i--)
					{
						pMove = mpCards[i];
						if( i < mpCards.Length - 1)
						{
							mpCards[i + 1] = pMove;
							pMove.GetComponent<EquipmentCard>().StartMove(mpNodes[i + 2].localPosition);
						}
						else
						{
							pMove.GetComponent<EquipmentCard>().StartMove(mpNodes[i + 2].localPosition,true);	
						}
					}
					
					//decrease card index for previous node
					mnIndex--;
					
					if( mnIndex < 0 )
						mnIndex = mlEquipmentAllowed.Count - 1;
					
					CreateCard( mnIndex, 0, 0, 1 );
					
					break;
				}
				default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds mlEquipmentAllowed from mlEquipmentCards, keeping items whose Code is in
	/// mlAllowedCodes, then lays out cards by count. With none, it hides the arrows and creates
	/// nothing. With one, it hides the arrows and centres a single card. With more, it shows the
	/// arrows and fills nodes 1 and 2 with items 0 and 1 from mnIndex 0.
	/// </summary>
	private void AddCardData()
	{
		mlEquipmentAllowed.Clear();
		
		foreach(WeaponInfo pEquipment in mlEquipmentCards)
		{
			if( mlAllowedCodes.Find(delegate( string c )
			{
				return c == pEquipment.mpEquipment.Code;
			}) != null )
			{
				mlEquipmentAllowed.Add( pEquipment );	
				
			}
		}
		
		if (mlEquipmentAllowed.Count == 0)
		{
			mpLeftArrow.SetActive(false);
			mpRightArrow.SetActive(false);
		}
		else if( mlEquipmentAllowed.Count == 1 )
		{
			mpLeftArrow.SetActive(false);
			mpRightArrow.SetActive(false);
			CreateSingleCard();
		}
		else
		{
			mnIndex = 0;
			
			mpLeftArrow.SetActive(true);
			mpRightArrow.SetActive(true);
			
			for( int i = 1; i < mpNodes.Length - 1; i++ )
			{
				CreateCard( mnIndex + i - 1, i - 1, i, -1, false );
			}
		}
	}
	
	/// <summary>
	/// Destroys every EquipmentCard object found in the scene, whatever its parent, including cards
	/// still sliding.
	/// </summary>
	private void ReleaseCardData()
	{
		EquipmentCard[] pCards = FindObjectsOfType(typeof(EquipmentCard)) as EquipmentCard[];
		
		foreach(EquipmentCard pCard in pCards)
			Destroy(pCard.gameObject);
		
		Debug.Log("ReleasingData");
	}
	
	/// <summary>
	/// Replaces the filter with the one code and rebuilds the cards; when the toggle is locked it
	/// returns false and leaves everything unchanged.
	/// </summary>
	bool AlterCodes( string code )
	{
		if(mbLockToggle)
			return false;	
		
		mlAllowedCodes.Clear();
		
		mlAllowedCodes.Add(code);
		
		ReleaseCardData();
			
		AddCardData();
		
		return true;
	}
	
	/// <summary>
	/// Restores the filter to the six codes used by the category buttons; it does not rebuild the
	/// cards itself.
	/// </summary>
	bool AllowAllCodes()
	{
		mlAllowedCodes.Clear();
		
		mlAllowedCodes.Add("C");
		mlAllowedCodes.Add("D");
		mlAllowedCodes.Add("H");
		mlAllowedCodes.Add("G");
		mlAllowedCodes.Add("W");
		mlAllowedCodes.Add("S");
		
		return true;
	}
	
	public void OnDisable()
	{
		if( CGameManager.mpGame != null )
		{
		}
	}
}
