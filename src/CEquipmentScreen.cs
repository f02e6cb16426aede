/*
 * Runs the screen where the player picks starting equipment from a carousel of cards, either by
 * spending equipment points on several items or by choosing a single item. Initialise caches the
 * scene objects once, and OnEnable, SetOptions and SetAllowedCodes then set up each visit, with
 * SetAllowedCodes filling the carousel through AlterCodes, AddCardData and CreateCard. Update
 * handles clicks on cards to select or deselect them against slot, gun, heavy-weapon and point
 * limits, and handles press-and-hold to enlarge a card. OnButtonPress reacts to category, arrow,
 * reveal, cancel and continue buttons. The running selection (mlSelectedCards), its cost and the
 * gun and heavy flags are shared between these handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Purpose:         Alows the player to being the mission by selecting equipment they want to start with.
 */

public class CEquipmentScreen : CGameScreen {
    /// <summary>
    /// World position a card had before it was enlarged by holding the mouse on it; the shrink
    /// animation moves the card back here.
    /// </summary>
    private Vector3 mpCardStartPosition;
    /// <summary>
    /// Count of carousel positions; two are on-screen slots and the outer two are where cards slide
    /// in from and out to.
    /// </summary>
    private int mnNodeNumber = 4;
    private Transform mpCenterNode;
    /// <summary>
    /// Positions Node_Card_01 to Node_Card_04 from left to right; index 0 and the last index are
    /// the off-screen ends, 1 and 2 the visible slots.
    /// </summary>
    private Transform[] mpNodes;
    /// <summary>
    /// The two visible carousel cards, left then right; sized from mpNodes minus the two outer
    /// nodes.
    /// </summary>
    private GameObject[] mpCards;
    private GameObject mpCurrent;
    /// <summary>
    /// Index in mlEquipmentCards of the card in the left slot; the right slot shows mnIndex + 1,
    /// wrapping to 0 past the end.
    /// </summary>
    private int mnIndex;
    private GameObject mpLeftArrow;
    private GameObject mpRightArrow;
    private UILabel mpTextPoints;
    private UILabel mpTextInfo;
    /// <summary>
    /// Equipment codes the carousel may show; AlterCodes narrows it to one code each time a
    /// category is chosen.
    /// </summary>
    private List<string> mlAllowedCodes;
    /// <summary>
    /// Flag, 0 or 1, for whether a gun ("G") is already owned or picked; a second gun is refused
    /// while it is 1.
    /// </summary>
    private int mnGuns;
    /// <summary>
    /// Flag, 0 or 1, for whether a heavy weapon ("W") is owned or picked, used like mnGuns.
    /// </summary>
    private int mnHeavies;
    /// <summary>
    /// Owned items plus items picked here; Update refuses new picks once this reaches 13.
    /// </summary>
    private int mnTotal;
    /// <summary>
    /// Number of items picked in this visit; Update adds it to the owned count to refresh mnTotal.
    /// </summary>
    private int mnEquipmentCurrent;
    /// <summary>
    /// True lets the player buy several items within the equipment point budget; false allows one
    /// free pick that replaces any earlier pick.
    /// </summary>
    private bool mbPointBased;
    /// <summary>
    /// When true, category buttons are ignored unless AlterCodes is called with forceUpdate, and
    /// the Select button is hidden.
    /// </summary>
    private bool mbLockToggle;
    /// <summary>
    /// When true, Continue stays disabled until at least one card is selected.
    /// </summary>
    private bool mbRequiresSelect;
    private GameObject mpCancel;
    private GameObject mpContinue;
    /// <summary>
    /// Equipment the player has picked, compared by reference against each card's
    /// mpStatsCard.mpEquipment.
    /// </summary>
    public List<StatsEquipmentBase> mlSelectedCards;
    /// <summary>
    /// Equipment the carousel currently cycles through, either a filtered catalogue or the player's
    /// own picks.
    /// </summary>
    public List<StatsEquipmentBase> mlEquipmentCards;
    private int mnSelectedCost;
    /// <summary>
    /// Seven buttons: indexes 0 to 5 are the category toggles (clothing, device, gun, hand-to-hand,
    /// heavy, special), and index 6 is the Select button.
    /// </summary>
    private GameObject[] mpRadioButtons;
    private GameObject mpReveal;
    /// <summary>
    /// When true, pressing Continue also sets the game state to meExitState.
    /// </summary>
    private bool mbAlterScreenState;
    /// <summary>
    /// Game state applied on Continue; SetOptions only overwrites it when given something other
    /// than GS_None.
    /// </summary>
    private EGameState meExitState;
    public bool ConfirmEnable {
        set { mpContinue.SetActive(value); }
    }

    public bool BackEnable {
        set { mpCancel.SetActive(value); }
    }

    /// <summary>
    /// Setting true disables Continue right away; setting false enables it, whatever is currently
    /// selected.
    /// </summary>
    public bool RequireSelection {
        set {
            mbRequiresSelect = value;
            mpContinue.GetComponent<UIButton>().isEnabled = !mbRequiresSelect;
        }
    }

    /// <summary>
    /// Point cost of the current picks, as kept up to date by Update's select and deselect steps.
    /// </summary>
    public int CurrentCost {
        get { return mnSelectedCost; }
    }

    public bool PointSelection {
        get { return mbPointBased; }
    }

    public List<StatsEquipmentBase> SelectedEquipment {
        get { return mlSelectedCards; }
    }
    
    /// <summary>
    /// Empties both lists and zeroes the cost; the gun, heavy and total counters are recomputed
    /// separately in OnEnable.
    /// </summary>
    public void ClearSelection() {
        mnSelectedCost = 0;
        mlSelectedCards.Clear();
        mlEquipmentCards.Clear();
    }
    
    /// <summary>
    /// Maps a carousel list index to the letter shown on that card, filled by CreateCardLetters for
    /// keys 0 to 25.
    /// </summary>
    private Dictionary<int, string> mCardLetter;
    // On Disable
    public void OnDisable() {
        
    }

    // Initialise
    public override void Initialise() {
        // Get Components
        Transform pTransformTop = transform.FindChild("EquipmentCards").FindChild("Anchor - Center");
        // Every lookup here uses child names under EquipmentCards/Anchor - Center, so the prefab
        // hierarchy must keep these exact names.
        mpTextPoints = pTransformTop.FindChild("Text_EquipmentSelect_Points").GetComponent<UILabel>();
        mpTextInfo = pTransformTop.FindChild("Text_EquipmentSelect_PointsInformation").GetComponent<UILabel>();

        // Get radio buttons
        mpRadioButtons = new GameObject[7];
        // Array slot 6 stays empty until the Select button is found under Anchor - Bottom further
        // down.
        mpRadioButtons[0] = pTransformTop.FindChild("Button_Clothing").gameObject;
        mpRadioButtons[1] = pTransformTop.FindChild("Button_Device").gameObject;
        mpRadioButtons[2] = pTransformTop.FindChild("Button_Gun").gameObject;
        mpRadioButtons[3] = pTransformTop.FindChild("Button_HTH").gameObject;
        mpRadioButtons[4] = pTransformTop.FindChild("Button_Heavy").gameObject;
        mpRadioButtons[5] = pTransformTop.FindChild("Button_Special").gameObject;

        //cards shuffle
        if (mCardLetter == null) {
            // Created lazily so the letter table exists before CreateCardLetters adds its entries.
            mCardLetter = new Dictionary<int, string>();
        }
        // Adds keys 0 to 25 with Dictionary.Add, which throws on a key that is already present.
        CreateCardLetters();
        // Set Current
        mpCurrent = transform.FindChild("EquipmentCards").FindChild("Anchor - Bottom").FindChild("Button_Select").gameObject;
        // Create lists
        mlAllowedCodes = new List<string>();
        mlSelectedCards = new List<StatsEquipmentBase>();
        mlEquipmentCards = new List<StatsEquipmentBase>();
        mnSelectedCost = 0;

        // Store nodes
        pTransformTop = pTransformTop.FindChild("Card_Nodes");
        // Node objects are named with a leading zero, so i = 0 looks up Node_Card_01 and i = 3
        // looks up Node_Card_04.
        mpNodes = new Transform[mnNodeNumber];
        for (int i = 0; i < mpNodes.Length; i++) {
            mpNodes[i] = pTransformTop.FindChild("Node_Card_0" + (i + 1));
        }
        mpCenterNode = pTransformTop.FindChild("Node_Card_Center");

        // Create Equipment Array
        mnIndex = 0;
        // With four nodes this gives two visible card slots.
        mpCards = new GameObject[mpNodes.Length - 2];

        // Arrows
        pTransformTop = transform.FindChild("EquipmentCards");
        mpLeftArrow = pTransformTop.FindChild("Anchor - Left").FindChild("Button_ArrowLeft").gameObject;
        mpRightArrow = pTransformTop.FindChild("Anchor - Right").FindChild("Button_ArrowRight").gameObject;
        mpCancel = pTransformTop.FindChild("Anchor - BottomLeft").FindChild("Button_Cancel").gameObject;
        mpContinue = pTransformTop.FindChild("Anchor - BottomRight").FindChild("Button_Continue").gameObject;

        // Select
        pTransformTop = transform.FindChild("EquipmentCards").FindChild("Anchor - Bottom");
        // The same Select button is also held in mpCurrent, which SetOptions shows or hides.
        mpRadioButtons[6] = pTransformTop.FindChild("Button_Select").gameObject;
        mpReveal = pTransformTop.FindChild("Button_BuyReveal").gameObject;
        mlAllowedCodes = new List<string>();

        // Set Equipment Current
        mnEquipmentCurrent = 0;
        mnGuns = 0;
        mnHeavies = 0;
        mnTotal = 0;

        // Set up
        mbLockToggle = false;
        // Defaults to point-based buying with the category buttons unlocked until SetOptions says
        // otherwise.
        mbPointBased = true;
    }

    // On Enable
    public void OnEnable() {
        // Rebuilds the cost from any picks that survived since the last visit, so the point
        // display matches them.
        mnSelectedCost = CalculateCost();

        mnEquipmentCurrent = 0;

        // The total starts at owned items only; Update and SetTextItems add the picks to it later.
        mnTotal = CGameManager.mpGame.Equipment.Count;
        // A gun counts whether it is owned or already picked, so a value above 0 blocks picking
        // another gun.
        mnGuns = CGameManager.mpGame.Equipment.FindAll(g => g.mpEquipment.Code == "G").Count + mlSelectedCards.FindAll(h => h.Code == "G").Count;
        mnHeavies = CGameManager.mpGame.Equipment.FindAll(h => h.mpEquipment.Code == "W").Count + mlSelectedCards.FindAll(h => h.Code == "W").Count;

        // The buy-reveal button appears only on medium difficulty and only before the cards have
        // been revealed in this game.
        mpReveal.SetActive(CGameManager.meGameDifficulty == EGameDifficulty.GD_Medium && !(CGameManager.mpGame.CardsRevealed));

        // Set Names
        mpRadioButtons[0].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleClothingCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[0].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleClothingName", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[1].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleDevicesCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[1].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleDevicesName", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[2].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleGunCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[2].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleGunName", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[3].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleHtHCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[3].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleHtHName", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[4].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleHeavyWeaponCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[4].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleHeavyWeaponName", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[5].transform.FindChild("EquipmentSelect_Toggle").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleSpecialCode", CLocalisationManager.ETextType.EAllText);
        mpRadioButtons[5].transform.FindChild("EquipmentSelect_Toggle_Title").GetComponent<UILabel>().text
            = CLocalisationManager.GetText("EquipmentSelect_ToggleSpecialName", CLocalisationManager.ETextType.EAllText);

        // Set text on select
        mpRadioButtons[6].transform.FindChild("Text_EquipmentSelect_CurrentlySelected ").GetComponent<UILabel>().text =  CLocalisationManager.GetText("EquipmentSelect_CurrentlySelected", CLocalisationManager.ETextType.EAllText);
        // Set Defaul Toggle to HtH
        mpRadioButtons[3].GetComponent<UICheckbox>().isChecked = true;

        // Set sound effects
        CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);

        // If required, set confirm disabled
        if (mbRequiresSelect) {
            // Covers the case where RequireSelection was set before the screen was enabled, so
            // Continue starts disabled on every visit.
            mpContinue.GetComponent<UIButton>().isEnabled = false;
        }

    }

    // Set Codes
    public void SetAllowedCodes(List<string> lCodes = null, bool forceUpdate = false) {
        // With no list given, all six category codes are allowed, though AlterCodes below keeps
        // only the first.
        if (lCodes == null) {
            mlAllowedCodes = new List<string>();
            mlAllowedCodes.Add("C");
            mlAllowedCodes.Add("D");
            mlAllowedCodes.Add("H");
            mlAllowedCodes.Add("G");
            mlAllowedCodes.Add("W");
            mlAllowedCodes.Add("S");
        } else {
            mlAllowedCodes = lCodes;
        }

        // Only the first code is shown: AlterCodes clears the list and keeps that one code, so a
        // list of C, D and G ends up showing clothing only. An empty list leaves the carousel as
        // it was.
        if (mlAllowedCodes.Count > 0) {
            AlterCodes(mlAllowedCodes[0], forceUpdate);
        }
    }

    // Set Options from the previous screen
    public void SetOptions(bool lockToggle, bool pointBased, bool alterScreenState = false, EGameState targetState = EGameState.GS_None, int equipmentNum = -1) {
        // Needs Initialise to have run, because mpCurrent and the text labels are used at once.
        mbLockToggle = lockToggle;
        mbPointBased = pointBased;
        mnEquipmentCurrent = 0;
        // Hiding the Select button when locked stops the player swapping to their own picks.
        mpCurrent.SetActive(!mbLockToggle);
        SetTextItems();
        SetTextInfo();
        mbAlterScreenState = alterScreenState;
        // Passing GS_None keeps the exit state from an earlier call.
        if(targetState != EGameState.GS_None) {
            meExitState = targetState;
        }
    }

    // Create new Card
    private void CreateCard(int index, int card, int node, int newNode=-1, bool destroy = false, bool addSlot = false, bool faceUp = true) {
        // Takes the equipment at list position index; the card is stored in slot card and placed
        // at node node.
        WeaponInfo pNew = new WeaponInfo(mlEquipmentCards[index]);
        string pFilePath = string.Empty;
        // Prefab code "V" selects the vertical card layout; any other value uses the horizontal
        // one.
        if (pNew.mpEquipment.Prefab == "V") {
            pFilePath = "Card_Equip_Vertical_Parent";
        }
        else {
            pFilePath = "Card_Equip_Horizontal_Parent";
        }

        GameObject pResource = Resources.Load("Prefabs/Cards/" + pFilePath) as GameObject;
        GameObject pGameObject = Instantiate(pResource) as GameObject;

        //reveal cards
        if (CGameManager.mpGame.CardsRevealed) {
            // Once revealed, the Back child is shown and Front hidden; otherwise Front is shown
            // and Back hidden.
            pGameObject.transform.FindChild("Card_Equip").FindChild("Front").gameObject.SetActive(false);
            pGameObject.transform.FindChild("Card_Equip").FindChild("Back").gameObject.SetActive(true);
        } else {
            pGameObject.transform.FindChild("Card_Equip").FindChild("Front").gameObject.SetActive(true);
            pGameObject.transform.FindChild("Card_Equip").FindChild("Back").gameObject.SetActive(false);
        }

        EquipmentCard pSelect = pGameObject.GetComponent<EquipmentCard>();
        
        pGameObject.transform.parent = transform;
        pGameObject.transform.localPosition = mpNodes[node].localPosition;
        // A faceUp card is turned 180 degrees on Y, and callers pass CardsRevealed as this flag.
        pGameObject.transform.localRotation = Quaternion.Euler(0, faceUp ? 180 : 0, 0);

        // A newNode outside 0 to 3 leaves the card at its start node with no slide.
        if (newNode >= 0 && newNode < mpNodes.Length) {
            pSelect.StartMove(mpNodes[newNode].localPosition, destroy);
        }
        pSelect.Initialse();
        pSelect.SetCardData(pNew, true);
        // The letter comes from the list position, so the same item shows the same letter each
        // time it comes back round.
        SetCardLetter(index, pSelect);
        // A card whose equipment is already picked starts glowing, so picks stay visible after
        // cards are rebuilt.
        if (mlSelectedCards.Find(c => c == pSelect.mpStatsCard.mpEquipment) == null) {
            pSelect.SetGlowState(false);
        }
        else {
            pSelect.SetGlowState(true);
        }

        // Overwrites the slot without destroying what it held; callers must already have moved or
        // released the old card.
        mpCards[card] = pGameObject;
    }

    // Create a single card
    private void CreateSingleCard(bool faceUp = true) {
        
        // Used when the list holds one item: that item is put at the center node with no carousel
        // slot, and the arrows are hidden by the caller.
        WeaponInfo pNew = new WeaponInfo(mlEquipmentCards[0]);
        string pFilePath = string.Empty;
        if (pNew.mpEquipment.Prefab == "V") {
            pFilePath = "Card_Equip_Vertical_Parent";
        }
        else {
            pFilePath = "Card_Equip_Horizontal_Parent";
        }

        GameObject pResource = Resources.Load("Prefabs/Cards/" + pFilePath) as GameObject;
        GameObject pGameObject = Instantiate(pResource) as GameObject;

        EquipmentCard pSelect = pGameObject.GetComponent<EquipmentCard>();

        pGameObject.transform.parent = transform;
        // The card goes to mpCenterNode, and nothing is stored in mpCards.
        pGameObject.transform.localPosition = mpCenterNode.localPosition;
        pGameObject.transform.localRotation = Quaternion.Euler(0, faceUp ? 180 : 0, 0);

        pSelect.Initialse();
        pSelect.SetCardData(pNew, true);
        SetCardLetter(0, pSelect);
        if (mlSelectedCards.Find(c => c == pSelect.mpStatsCard.mpEquipment) == null) {
            pSelect.SetGlowState(false);
        }
        else {
            pSelect.SetGlowState(true);
        }
        
        
    }

    /// <summary>
    /// The card under the pointer on the current frame, shared by the click and hold handling and
    /// cleared on mouse release.
    /// </summary>
    EquipmentCard pSelected;
    /// <summary>
    /// Makes sure a press triggers at most one enlarge or shrink animation, until the button is
    /// released.
    /// </summary>
    private bool bScalePlayed;
    /// <summary>
    /// Seconds the mouse has been held over a card; the card enlarges once this passes 1.
    /// </summary>
    private float mfEnlargeTimer;

    // Update
    private void Update() {
        // Fire a raycast backwards at the camera.
        //Hit on the left mouse button.
        if(Input.GetMouseButtonDown(0)) {
            // Clicks are found by raycasting from the UI camera, so a card needs a collider and an
            // EquipmentCard component on the object that is hit.
            var ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit)) {
                pSelected = hit.collider.gameObject.GetComponent<EquipmentCard>();

                if (pSelected != null) {
                    // Special ("S") cards cannot be selected or deselected by clicking.
                    if (pSelected.mpStatsCard.mpEquipment.Code == "S") {
                        return;
                    }

                    // The card is not in the picks yet, so this click tries to add it.
                    if (mlSelectedCards.Find(c => c == pSelected.mpStatsCard.mpEquipment) == null) {
                        // Single selection replaces the pick, so only owned equipment counts here.
                        if (!mbPointBased) {
                            mnTotal = CGameManager.mpGame.Equipment.Count;
                            mnGuns = CGameManager.mpGame.Equipment.FindAll(g => g.mpEquipment.Code == "G").Count;
                            mnHeavies = CGameManager.mpGame.Equipment.FindAll(h => h.mpEquipment.Code == "W").Count;
                        }
                        // Is it max number of slots?
                        if (mnTotal >= 13)
                        {
                            // 13 is the cap on owned plus picked items; with 12 owned and 1
                            // picked, mnTotal is 13 and any further pick fails.
                            CSoundManager.PlaySFX("SFX_Fail", false);
                            return;
                        }
                        // check to see if a gun or heavy is already in the slots, if it is play fail sound
                        if (pSelected.mpStatsCard.mpEquipment.Code == "G" && mnGuns > 0)
                        {
                            // Guns and heavy weapons are limited to one each across owned and
                            // picked items.
                            CSoundManager.PlaySFX("SFX_Fail", false);
                            return; 
                        }
                        if (pSelected.mpStatsCard.mpEquipment.Code == "W" && mnHeavies > 0) {
                            CSoundManager.PlaySFX("SFX_Fail", false);
                            return;
                        }
                        if (mbPointBased) {
                            // Example: with 10 points, 6 already spent and a card costing 3, 9 is
                            // at most 10 so the pick succeeds; a card costing 5 would make 11 and
                            // fail.
                            if (mnSelectedCost + pSelected.mpType.Cost <= CGameManager.mpGame.EquipmentPoints) {
                                pSelected.SetGlowState(true);
                                CSoundManager.PlaySFX("SFX_Select", false);
                                mnSelectedCost += pSelected.mpType.Cost;
                                mlSelectedCards.Add(pSelected.mpStatsCard.mpEquipment);
                                // Guns and heavies set their flag to 1 rather than counting up,
                                // matching the one-of-each limit above.
                                mnEquipmentCurrent++;
                                // increment gun and heavy if one selected
                                if (pSelected.mpStatsCard.mpEquipment.Code == "G")
                                    mnGuns = 1;
                                if (pSelected.mpStatsCard.mpEquipment.Code == "W")
                                    mnHeavies = 1;
                            }
                            else {
                                CSoundManager.PlaySFX("SFX_Fail", false);
                            }
                        }
                        else {
                            // See if any others are selected, as this system is single selection only
                            if (mlSelectedCards.Count > 0) {
                                // Clears the glow on every EquipmentCard in the scene, then drops
                                // the earlier pick before this card is added.
                                EquipmentCard[] pCards = FindObjectsOfType(typeof(EquipmentCard)) as EquipmentCard[];
                                foreach (EquipmentCard pCard in pCards) {
                                    pCard.SetGlowState(false);
                                }
                                mlSelectedCards.Clear();// clear cards so new selection is discarded
                            }
                            // One pick at most in this mode, so the count is set to 1, not
                            // incremented.
                            mnEquipmentCurrent = 1;
                            pSelected.SetGlowState(true);
                            CSoundManager.PlaySFX("SFX_Select", false);
                            mlSelectedCards.Add(pSelected.mpStatsCard.mpEquipment);
                            // set gun and heavy if selected
                            if (pSelected.mpStatsCard.mpEquipment.Code == "G")
                                mnGuns = 1;
                            if (pSelected.mpStatsCard.mpEquipment.Code == "W")
                                mnHeavies = 1;
                        }
                        // If required, set confirm enabled
                        if (mbRequiresSelect && !mpContinue.GetComponent<UIButton>().isEnabled)
                        {
                            // The first successful pick unlocks Continue when a selection is
                            // required.
                            mpContinue.GetComponent<UIButton>().isEnabled = true;
                        }
                        

                    } else {
                        // The card was already picked, so this click removes it.
                        pSelected.SetGlowState(false);
                        CSoundManager.PlaySFX("SFX_DeSelect", false);
                        // Returns this card's cost to the budget. Only point mode added it.
                        if (mbPointBased) {
                            // Deducting the cost only in point mode keeps mnSelectedCost at 0 in
                            // single-pick mode.
                            mnSelectedCost -= pSelected.mpType.Cost;
                        }
                        mlSelectedCards.Remove(pSelected.mpStatsCard.mpEquipment);
                        // If required, set continue enabled
                        if (mbRequiresSelect && mlSelectedCards.Count == 0) {
                            mpContinue.GetComponent<UIButton>().isEnabled = false;
                        }
                        // decremet gun and heavy if one de-selected
                        if (pSelected.mpStatsCard.mpEquipment.Code == "G")
                            mnGuns = 0;
                        if (pSelected.mpStatsCard.mpEquipment.Code == "W")
                            mnHeavies = 0;
                        // This runs in both modes; in single-pick mode it brings the count from 1
                        // back to 0.
                        mnEquipmentCurrent--;
                    }                    

                    // Refreshes the slot total after every card click, accepted or not, before the
                    // points text is redrawn.
                    mnTotal = CGameManager.mpGame.Equipment.Count + mnEquipmentCurrent;
                    SetTextItems();
                }
            }
            // disable reveal button if not enough cards
            if (CGameManager.meGameDifficulty == EGameDifficulty.GD_Medium) { 
                Debug.Log("Cost = "+mnSelectedCost);
                // Revealing costs 2 points (see RevealCards), so the button is disabled when fewer
                // than 2 unspent points remain; for example 7 points with 6 spent leaves 1.
                if (CGameManager.mpGame.EquipmentPoints - mnSelectedCost < 2) {
                    mpReveal.GetComponent<UIButton>().isEnabled = false;
                } else {
                    mpReveal.GetComponent<UIButton>().isEnabled = true;
                }
            }
        }
        // Runs every frame the button is down, including the frame of the click above, so a long
        // press both toggles the pick and enlarges the card.
        if (Input.GetMouseButton(0)) {
            var ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                pSelected = hit.collider.gameObject.GetComponent<EquipmentCard>();

                // Revealed and hidden cards use different animation clips, the "Back" ones once
                // cards are revealed, but the enlarge logic is the same.
                if (CGameManager.mpGame.CardsRevealed) {
                    if(pSelected != null) {
                        // An enlarged card shrinks back on the first held frame of a new press,
                        // without waiting for the timer.
                        if(pSelected.bScaled) {
                            if(!bScalePlayed) {
                                pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_Back_OUT");
                                bScalePlayed = true;
                                pSelected.bScaled = false;
                                pSelected.StartScale(mpCardStartPosition);
                            }
                        }
                        else {
                            // The timer only grows while a card is under the pointer, so holding
                            // over empty space does not count toward the 1 second.
                            if(mfEnlargeTimer > 1) {
                                if(!bScalePlayed) {
                                    pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_Back_IN");
                                    // The position is saved before the move so the shrink can
                                    // return the card there.
                                    mpCardStartPosition = pSelected.transform.position;
                                    bScalePlayed = true;
                                    pSelected.bScaled = true;
                                    pSelected.StartScale(mpCenterNode.position);
                                }
                            }
                            else
                            {
                                mfEnlargeTimer += Time.deltaTime;
                            }
                        }
                        
                       
                    }
                }
                else {
                    // Same enlarge and shrink steps as above, using the clips for cards that have
                    // not been revealed.
                    if (pSelected != null) {
                        if (pSelected.bScaled) {
                            if (!bScalePlayed) {
                                pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_OUT");
                                bScalePlayed = true;
                                pSelected.bScaled = false;
                                pSelected.StartScale(mpCardStartPosition);                                
                            }
                        }
                        else {
                            if(mfEnlargeTimer > 1) {
                                if (!bScalePlayed) {
                                    pSelected.transform.FindChild("Card_Equip").animation.Play("Equip_Scale_IN");
                                    mpCardStartPosition = pSelected.transform.position;
                                    bScalePlayed = true;
                                    pSelected.bScaled = true;
                                    pSelected.StartScale(mpCenterNode.position);
                                }
                            }
                            else {
                                mfEnlargeTimer += Time.deltaTime;
                            }
                        }
                    }        
                }
            }
        }

        // Releasing the button resets the hold state, so the next press can enlarge or shrink
        // again.
        if(Input.GetMouseButtonUp(0)) {
            mfEnlargeTimer = 0;
            bScalePlayed = false;
            pSelected = null;
        }    
    }

    // Button pressed
    public override void OnButtonPress() {
        // The pressed button is found by a fresh raycast and matched by the name of the object
        // that was hit.
        var ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            // Each category button narrows the carousel to its code; AlterCodes ignores these
            // while the toggle is locked.
            switch (hit.collider.gameObject.name) {
                case "Button_Clothing":
                AlterCodes("C");
                    break;
                case "Button_Device":
                AlterCodes("D");
                    break;
                case "Button_Gun":
                AlterCodes("G");
                    break;
                case "Button_Heavy":
                AlterCodes("W");
                    break;
                case "Button_HTH":
                AlterCodes("H");
                    break;
                case "Button_Special":
                AlterCodes("S");
                    break;
                case "Button_Cancel":
                // Cancel returns to the game screen and destroys the cards, but keeps
                // mlSelectedCards.
                CUIManager.SetActiveScreen("Game", 0.1f, 0.1f);
                    ReleaseCardData();
                    break;
                case "Button_Select":
                // Select swaps the carousel to show the player's own picks instead of the
                // catalogue.
                ReleaseCardData();
                AddOwnCardData();
                    break;
                case "Button_BuyReveal":
                    // Opens a confirmation; RevealCards runs only if the player confirms.
                    CUIManager.ShowOverlay("Confirm");
                    CConfirmOverlay pOverlay = CUIManager.GetOverlay("Confirm").GetComponent<CConfirmOverlay>();
                    pOverlay.Text = CLocalisationManager.GetText("Reveal_Warning", CLocalisationManager.ETextType.EAllText);
                    pOverlay.ConfirmText = CLocalisationManager.GetText("Reveal_Yes", CLocalisationManager.ETextType.EAllText);
                    pOverlay.CancelText = CLocalisationManager.GetText("Reveal_No", CLocalisationManager.ETextType.EAllText);
                    pOverlay.Confirm = RevealCards;
                    pOverlay.Cancel = null;
                    break;
                case "Button_Continue":
                CUIManager.SetActiveScreen("Game", 0.1f, 0.1f);
                    ReleaseCardData();
                    if (!mbPointBased) {
                        // In single-pick mode the first picked item becomes the current equipment,
                        // so a pick has to exist by this point.
                        CGameManager.SetCurrentEquipment(new WeaponInfo(mlSelectedCards[0]));
                    }
                    if(mbAlterScreenState) {
                        // The exit state is applied only when SetOptions asked for a state change.
                        CGameManager.mpGame.GameState = meExitState;
                    }
                    break;
                case "Button_ArrowRight":
                    // Transition Left
                    GameObject pOldRight;
                    // The left card slides off to node 0 with the destroy flag set, and the right
                    // card moves into node 1 and slot 0.
                    for (int i = 0; i < mpCards.Length; i++) {
                        pOldRight = mpCards[i];
                        if (i > 0) {
                            mpCards[i - 1] = pOldRight;
                            pOldRight.GetComponent<EquipmentCard>().StartMove(mpNodes[i].localPosition, false);
                        }
                        else {
                            // Slot 0 is not overwritten here, because the loop's next step copies
                            // the old slot 1 into it.
                            pOldRight.GetComponent<EquipmentCard>().StartMove(mpNodes[i].localPosition, true);
                        }
                    }
                    mnIndex++;
                    if (mnIndex >= mlEquipmentCards.Count) {
                        mnIndex = 0;
                    }
                    // The new right-hand card shows the item after the new left one; for example
                    // with 5 items and mnIndex now 4, it shows item 0.
                    int index = mnIndex + 1;
                    if (index >= mlEquipmentCards.Count) {
                        index = 0;
                    }
                    // The new card is created at the off-screen right node 3 and slides into node
                    // 2.
                    CreateCard(index, mpCards.Length - 1, mpNodes.Length - 1, mpNodes.Length - 2, false, false, CGameManager.mpGame.CardsRevealed);
                    break;
                case "Button_ArrowLeft":
                    // Transition Left
                    GameObject pOldLeft;
                    // Walks from the right so each card is copied one slot right before that slot
                    // is read; the right card slides off to node 3 with the destroy flag set, and
                    // the left one moves to node 2.
                    for (int i = mpCards.Length - 1; i >= 0; i--) {
                        pOldLeft = mpCards[i];
                        if (i < mpCards.Length - 1) {
                            mpCards[i + 1] = pOldLeft;
                            pOldLeft.GetComponent<EquipmentCard>().StartMove(mpNodes[i + 2].localPosition, false);
                        }
                        else {
                            pOldLeft.GetComponent<EquipmentCard>().StartMove(mpNodes[i + 2].localPosition, true);
                        }
                    }
                    mnIndex--;
                    if (mnIndex < 0) {
                        mnIndex = mlEquipmentCards.Count - 1;
                    }
                    // The new left card shows mnIndex after the step back, wrapping from 0 to the
                    // last item, and slides in from node 0 to node 1.
                    CreateCard(mnIndex, 0, 0, 1, false, false, CGameManager.mpGame.CardsRevealed);
                    break;
                default:
                    break;
            }
        }
    }

    // Add the cards required for the equip step
    private void AddOwnCardData() {
        // Strip out the special equipment
        StatsEquipmentBase pItemS = mlSelectedCards.Find(e => e.Code == "S");
        // Puts any special item first in the list.
        if (pItemS != null) {
            mlSelectedCards.Remove(pItemS);
            mlSelectedCards.Insert(0, pItemS);
        }

        StatsEquipmentBase pItemW = mlSelectedCards.Find(e => e.Code == "W");
        if (pItemW != null) {
            mlSelectedCards.Remove(pItemW);
            // Puts a heavy weapon second, or first if it is the only item left after removal; with
            // only H and W picked the order stays H, W.
            mlSelectedCards.Insert(mlSelectedCards.Count >= 1 ? 1 : 0, pItemW);
        }

        StatsEquipmentBase pItemG = mlSelectedCards.Find(e => e.Code == "G");
        if (pItemG != null) {
            mlSelectedCards.Remove(pItemG);
            // Puts a gun third where possible; for example H, G, S, W becomes S, H, G, W, then S,
            // W, H, G, then S, W, G, H.
            mlSelectedCards.Insert(mlSelectedCards.Count >= 2 ? 2 : mlSelectedCards.Count == 1 ? 1 : 0, pItemG);
        }
        // The reordered picks become the carousel list, so their order sets the letters A, B, C
        // and so on.
        mlEquipmentCards.Clear();
        foreach (StatsEquipmentBase pEquipment in mlSelectedCards) {
            mlEquipmentCards.Add(pEquipment);
        }

        // No picks leaves no cards on screen, and one pick is shown alone at the center.
        if (mlEquipmentCards.Count == 0) {
            mpLeftArrow.SetActive(false);
            mpRightArrow.SetActive(false);
        }
        else if(mlEquipmentCards.Count == 1) {
            mpLeftArrow.SetActive(false);
            mpRightArrow.SetActive(false);
            CreateSingleCard(CGameManager.mpGame.CardsRevealed);
        }
        else {
            // Two or more picks fill both visible slots starting from the first item.
            mnIndex = 0;
            mpLeftArrow.SetActive(true);
            mpRightArrow.SetActive(true);
            for (int i = 1; i < mpNodes.Length - 1; i++) {
                // Places list items 0 and 1 at nodes 1 and 2 with no slide, in slots 0 and 1.
                CreateCard(mnIndex + i - 1, i - 1, i, -1, false, false, CGameManager.mpGame.CardsRevealed);
            }
        }
    }

    // Add a bunch of cards with a certain code
    private void AddCardData() {
        // Make sure that only SOME equip can be searched for
        List<StatsEquipmentBase> cardList = CStatsManager.GetEquipment.FindAll(e => CGameManager.mpGame.Equipment.Find(p => p.mpEquipment.Name == e.Name) == null);

        // Drops catalogue items whose name is in the player's destroyed equipment; after a Remove
        // call the counter steps back one, since removal shifts later entries down into slot i.
        for (int i = 0; i < cardList.Count; i++)
        {
            StatsEquipmentBase pEquipment = cardList[i];
            StatsEquipmentBase item = CGameManager.mpGame.mpPlayer.mpDestroyedEquipment.Find(e => e.Name == pEquipment.Name);
            if (item != null)
            {
                cardList.Remove(item);
                i--;
            }
        }

        // Keeps only items whose code is among the allowed codes, which after AlterCodes is a
        // single code.
        mlEquipmentCards.Clear();
        foreach (StatsEquipmentBase pEquipment in cardList) {
            // Find returns null only when no code matches, so a null result leaves the item out.
            if (mlAllowedCodes.Find(c => c == pEquipment.Code) != null) {
                mlEquipmentCards.Add(pEquipment);
            }
        }
        if (mlEquipmentCards.Count == 0) {
            mpLeftArrow.SetActive(false);
            mpRightArrow.SetActive(false);
        }
        else if (mlEquipmentCards.Count == 1) {
            mpLeftArrow.SetActive(false);
            mpRightArrow.SetActive(false);
            CreateSingleCard(CGameManager.mpGame.CardsRevealed);
        }
        else {
            // Shuffles only while cards are hidden; once revealed, the order stays as the
            // catalogue gives it.
            if (!CGameManager.mpGame.CardsRevealed) {
                ShuffleCards(ref mlEquipmentCards);
            }
            mnIndex = 0;
            mpLeftArrow.SetActive(true);
            mpRightArrow.SetActive(true);
            for (int i = 1; i < mpNodes.Length - 1; i++) {
                // The carousel starts at the first item, with items 0 and 1 in the two visible
                // slots.
                CreateCard(mnIndex + i - 1, i - 1, i, -1, false, false, CGameManager.mpGame.CardsRevealed);
            }
        }
    }

    // Release Cards
    private void ReleaseCardData() {
        // Destroys every EquipmentCard in the scene, not only those this screen created, which
        // includes the single centered card that mpCards does not track.
        EquipmentCard[] pCards = FindObjectsOfType(typeof(EquipmentCard)) as EquipmentCard[];
        foreach (EquipmentCard pCard in pCards) {
            Destroy(pCard.gameObject);
        }
    }
    
    // Alter Text
    private bool AlterCodes(string code, bool forceUpdate = false) {
        // Returns false and changes nothing while the toggle is locked, unless forceUpdate is set.
        if (!forceUpdate && mbLockToggle) {
            return false;
        }

        // Replaces the allowed codes with just this one, then rebuilds the cards from scratch.
        mlAllowedCodes.Clear();
        mlAllowedCodes.Add(code);
        // Release Cards
        ReleaseCardData();

        // Add Cards
        AddCardData();
        return true;
    }

    //reveal cards modif.
    public void RevealCards() {
        // Charges 2 points and marks cards as revealed for the rest of the game, which CreateCard
        // and AddCardData then read.
        CGameManager.mpGame.EquipmentPoints -= 2;
        CGameManager.mpGame.CardsRevealed = true;
        // Redraws the points text directly, because the 2 point charge lowers the remaining
        // points.
        mpTextPoints.text = CLocalisationManager.GetText("EquipmentSelect_Points", CLocalisationManager.ETextType.EAllText).Replace("%pointsRemaining", (CGameManager.mpGame.EquipmentPoints - mnSelectedCost).ToString()).Replace("%itemsRemaning", mnTotal.ToString());
        mpReveal.SetActive(false);

        // Turns every card currently in the scene over with the front-to-back animation.
        EquipmentCard[] pCards = FindObjectsOfType(typeof(EquipmentCard)) as EquipmentCard[];
        foreach (EquipmentCard pCard in pCards) {
            pCard.transform.FindChild("Card_Equip").gameObject.GetComponent<Animation>().Play("Equip_Turn_01_FrontToBack");
            pCard.transform.FindChild("Card_Equip").FindChild("Back").gameObject.SetActive(true);
            // Both faces are activated so either can show during the turn animation.
            pCard.transform.FindChild("Card_Equip").FindChild("Front").gameObject.SetActive(true);
        }
    }
    
    // Calculate cost
    public int CalculateCost() {
        // Sums each picked item's type cost, looked up by code; an empty selection costs 0.
        int cost = 0;
        foreach (StatsEquipmentBase pEquipment in mlSelectedCards) {
            cost += CStatsManager.GetEquipmentTypeFromCode(pEquipment.Code).Cost;
        }
        return cost;
    }

    // Set Text for points allocation
    private void SetTextItems() {
        // Point mode shows points left and the item total; for example 10 points with 4 spent
        // shows 6.
        if (mbPointBased) {
            string pText = CLocalisationManager.GetText("EquipmentSelect_Points", CLocalisationManager.ETextType.EAllText);
            pText = pText.Replace("%pointsRemaining", (CGameManager.mpGame.EquipmentPoints - mnSelectedCost).ToString());
            // The total is recomputed here as owned items plus every pick, so it stays in step
            // with the list.
            mnTotal = CGameManager.mpGame.Equipment.Count + mlSelectedCards.Count;
            pText = pText.Replace("%itemsRemaning", mnTotal.ToString());
            mpTextPoints.text = pText;
        }
        else {
            // Single-pick mode shows only the item total, using the value set elsewhere.
            string pText = CLocalisationManager.GetText("EquipmentSelect_PointsDump", CLocalisationManager.ETextType.EAllText);
            pText = pText.Replace("%itemsRemaning", mnTotal.ToString());
            mpTextPoints.text = pText;
        }
    }

    // Set eq info
    private void SetTextInfo() {
        // Chooses the help text for the current mode and is called from SetOptions when the mode
        // is set.
        if (mbPointBased) {
            mpTextInfo.text = CLocalisationManager.GetText("EquipmentSelect_PointsInformation", CLocalisationManager.ETextType.EAllText);
        }
        else {
            mpTextInfo.text = CLocalisationManager.GetText("EquipmentSelect_Dump", CLocalisationManager.ETextType.EAllText);
        }
    }

    // Shuffle
    private void ShuffleCards(ref List<StatsEquipmentBase> cardList) {
        // A null or empty list is left as it is.
        if (cardList == null || cardList.Count == 0) {
            return;
        }

        // New List of shuffled items
        List<StatsEquipmentBase> shuffledList = new List<StatsEquipmentBase>();

        // Copy old list
        shuffledList.AddRange(cardList);
        cardList.Clear();

        // Moves a randomly chosen remaining item to the end of the rebuilt list until none remain,
        // so each item appears once.
        while (shuffledList.Count > 0) {
            // The upper bound is Count - 1, so with one item left the only index is 0.
            int index = NGUITools.RandomRange(0, shuffledList.Count - 1);
            StatsEquipmentBase item = shuffledList[index];
            cardList.Add(item);
            shuffledList.Remove(item);
        }
    }

    /// <summary>
    /// Fills the list-index-to-letter table with A to Z for keys 0 to 25.
    /// </summary>
    private void CreateCardLetters() {
        mCardLetter.Add(0,"A");
            mCardLetter.Add(1,"B");
            mCardLetter.Add(2,"C");
            mCardLetter.Add(3,"D");
            mCardLetter.Add(4,"E");
            mCardLetter.Add(5,"F");
            mCardLetter.Add(6,"G");
            mCardLetter.Add(7,"H");
            mCardLetter.Add(8,"I");
            mCardLetter.Add(9,"J");
            mCardLetter.Add(10,"K");
            mCardLetter.Add(11,"L");
            mCardLetter.Add(12,"M");
            mCardLetter.Add(13,"N");
            mCardLetter.Add(14,"O");
            mCardLetter.Add(15,"P");
            mCardLetter.Add(16,"Q");
            mCardLetter.Add(17,"R");
            mCardLetter.Add(18,"S");
            mCardLetter.Add(19,"T");
            mCardLetter.Add(20,"U");
            mCardLetter.Add(21,"V");
            mCardLetter.Add(22,"W");
            mCardLetter.Add(23,"X");
            mCardLetter.Add(24,"Y");
            mCardLetter.Add(25,"Z");

    }

    /// <summary>
    /// Valid only for card indexes 0 to 25, the keys that CreateCardLetters fills.
    /// </summary>
    private void SetCardLetter(int cardIndex, EquipmentCard pSelect) {
        Debug.Log("index = "+cardIndex);
        pSelect.mpItemLabel.text = mCardLetter[cardIndex];
    }
}
