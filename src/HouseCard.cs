/*
 * Presents a house room card. SetCardData picks which face panel to show from the card's class,
 * fills its localised texts and symbols, and for each recognised class spawns the art prefab
 * through SetPrefab. It then sets the back face's room name and background art. StartAnimation and
 * ClearAnimation play clips on the spawned art and do nothing if no prefab was loaded. The
 * monster, trap, empty and back panel fields are not set here and must be assigned before
 * SetCardData runs; Initialise only caches the highlight.
 */
using UnityEngine;


public class HouseCard : SelectionCard
{
    private Transform cardFront;
    private Transform cardBack;

    /// <summary>
    /// Holds the card last passed to SetCardData, even a null one; StartAnimation reads its Name.
    /// </summary>
    public StatsCardBase mpStatsCard;

    public GameObject mpCardMonster;
    public GameObject mpCardTrap;
    public GameObject mpCardEmpty;
    public GameObject mpCardBack;
    public GameObject mpHighlight;
    /// <summary>
    /// The art instance currently parented under a panel. SetPrefab destroys it before creating a
    /// replacement, and it stays null when the prefab fails to load.
    /// </summary>
    public GameObject mpCardPrefab;

    public void Initialise()
    {
        Transform lCard = transform.FindChild("HouseCard").FindChild("Room_Card");
        mpHighlight = lCard.FindChild("Highlight_Card").gameObject;
    }

    public void SetCardData(StatsCardBase theCard, bool isEscapeable = false, bool bPrefabFlip = false)
    {
        mpStatsCard = theCard;

        // A null card returns early after being stored, leaving the panels, art and back face as
        // they were.
        if (mpStatsCard == null)
        {
            return;
        }

        // Class chooses the panel. An unknown class matches no case, so no panel is switched and
        // no prefab is spawned, but the back face below is still updated.
        switch (mpStatsCard.Class)
        {
            case "Trap":
                mpCardMonster.SetActive(false);
                mpCardEmpty.SetActive(false);
                mpCardTrap.SetActive(true);
                mpCardTrap.transform.FindChild("Text").FindChild("Text_Trap_Description").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.CardText, CLocalisationManager.ETextType.EAllText);
                mpCardTrap.transform.FindChild("Text").FindChild("Text_Trap_Name").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.Name, CLocalisationManager.ETextType.EAllText);
                SetPrefab(theCard, bPrefabFlip);
                break;

            case "Empty":
            case "Clear":
                mpCardMonster.SetActive(false);
                mpCardEmpty.SetActive(true);
                mpCardTrap.SetActive(false);
                mpCardEmpty.transform.FindChild("Text").FindChild("Text_Monster_Description").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.CardText, CLocalisationManager.ETextType.EAllText);
                SetPrefab(theCard, bPrefabFlip);
                break;

            // FirstAid and Dump/Secret reuse the monster panel but hide the attack and escape
            // symbols, the frames and the attack number. They differ only in whether Effect is
            // shown.
            case "FirstAid":
                mpCardTrap.SetActive(false);
                mpCardEmpty.SetActive(false);
                mpCardMonster.SetActive(true);
                Transform lFirstAidArt = mpCardMonster.transform.FindChild("Art");
                lFirstAidArt.FindChild("Card_Monster_Escape_Symbol").gameObject.SetActive(false);
                lFirstAidArt.FindChild("Card_Monster_Attack_Symbol").gameObject.SetActive(false);
                lFirstAidArt.FindChild("Frames").gameObject.SetActive(false);
                lFirstAidArt.FindChild("Effect").gameObject.SetActive(false);
                lFirstAidArt.FindChild("Decoration").gameObject.SetActive(true);
                Transform lFirstAidText = mpCardMonster.transform.FindChild("Text");
                lFirstAidText.FindChild("Text_Monster_Description").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.CardText, CLocalisationManager.ETextType.EAllText);
                lFirstAidText.FindChild("Text_Monster_Name").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.Name, CLocalisationManager.ETextType.EAllText);
                lFirstAidText.FindChild("Text_Monster_Attack").gameObject.SetActive(false);
                SetPrefab(theCard, bPrefabFlip);
                break;

            case "Dump":
            case "Secret":
                mpCardTrap.SetActive(false);
                mpCardEmpty.SetActive(false);
                mpCardMonster.SetActive(true);
                Transform lDumpArt = mpCardMonster.transform.FindChild("Art");
                lDumpArt.FindChild("Card_Monster_Escape_Symbol").gameObject.SetActive(false);
                lDumpArt.FindChild("Card_Monster_Attack_Symbol").gameObject.SetActive(false);
                lDumpArt.FindChild("Frames").gameObject.SetActive(false);
                lDumpArt.FindChild("Effect").gameObject.SetActive(true);
                lDumpArt.FindChild("Decoration").gameObject.SetActive(true);
                Transform lDumpText = mpCardMonster.transform.FindChild("Text");
                lDumpText.FindChild("Text_Monster_Description").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.CardText, CLocalisationManager.ETextType.EAllText);
                lDumpText.FindChild("Text_Monster_Name").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.Name, CLocalisationManager.ETextType.EAllText);
                lDumpText.FindChild("Text_Monster_Attack").gameObject.SetActive(false);
                SetPrefab(theCard, bPrefabFlip);
                break;

            case "Enemy":
                mpCardTrap.SetActive(false);
                mpCardEmpty.SetActive(false);
                mpCardMonster.SetActive(true);
                Transform lEnemyArt = mpCardMonster.transform.FindChild("Art");
                lEnemyArt.FindChild("Frames").gameObject.SetActive(true);
                lEnemyArt.FindChild("Effect").gameObject.SetActive(true);
                lEnemyArt.FindChild("Decoration").gameObject.SetActive(false);
                lEnemyArt.FindChild("Card_Monster_Attack_Symbol").gameObject.SetActive(true);

                // Darkness and both rat pack types share the rat symbol. A null or unlisted Type
                // keeps the sprite name set by an earlier card.
                if (mpStatsCard.Type != null)
                {
                    switch (mpStatsCard.Type)
                    {
                        case "Zombie":
                            lEnemyArt.FindChild("Card_Monster_Attack_Symbol").GetComponent<UISprite>().spriteName = "Symbol_Monster_Zombie";
                            break;
                        case "Darkness":
                        case "RatPack":
                        case "ContaminatedRatPack":
                            lEnemyArt.FindChild("Card_Monster_Attack_Symbol").GetComponent<UISprite>().spriteName = "Symbol_Monster_Rat";
                            break;
                        case "Mutant":
                            lEnemyArt.FindChild("Card_Monster_Attack_Symbol").GetComponent<UISprite>().spriteName = "Symbol_Monster_Mutant";
                            break;
                        case "ChaosAgent":
                            lEnemyArt.FindChild("Card_Monster_Attack_Symbol").GetComponent<UISprite>().spriteName = "Symbol_Monster_Chaos_Agent";
                            break;
                    }
                }

                // The escape symbol shows only when the card is not escapeable.
                lEnemyArt.FindChild("Card_Monster_Escape_Symbol").gameObject.SetActive(!isEscapeable);
                Transform lEnemyText = mpCardMonster.transform.FindChild("Text");
                lEnemyText.FindChild("Text_Monster_Description").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.CardText, CLocalisationManager.ETextType.EAllText);
                lEnemyText.FindChild("Text_Monster_Name").gameObject.GetComponent<UILabel>().text = CLocalisationManager.GetText(mpStatsCard.Name, CLocalisationManager.ETextType.EAllText);
                GameObject attack = lEnemyText.FindChild("Text_Monster_Attack").gameObject;
                // A Rating of 0 hides the attack number; any other value, negative included, is
                // shown as it is.
                if (mpStatsCard.Rating == 0)
                {
                    attack.SetActive(false);
                }
                else
                {
                    attack.SetActive(true);
                    attack.GetComponent<UILabel>().text = mpStatsCard.Rating.ToString();
                }
                SetPrefab(theCard, bPrefabFlip);
                break;
        }
        // The room name label uses CardBack as it is, without localisation, and the same value
        // builds the background path: CardBack "X" loads "Rooms/Room_X".
        mpCardBack.transform.FindChild("Text").FindChild("Text_Room_Name").gameObject.GetComponent<UILabel>().text = mpStatsCard.CardBack;
        Texture backgroundTexture = Resources.Load("Rooms/Room_" + mpStatsCard.CardBack) as Texture2D;
        mpCardBack.transform.FindChild("Art").FindChild("Art_Parent").FindChild("Art_Sprite").gameObject.GetComponent<UITexture>().mainTexture = backgroundTexture;
    }

    public void StartAnimation()
    {
        if (mpCardPrefab != null)
        {
            // The two empty/clear name keys animate the "Texture_BG" child, and every other card
            // animates "Texture". Both checks read mpStatsCard.Name.
            if (mpStatsCard.Name != "Other_Empty_Name" && mpStatsCard.Name != "Other_Clear_Name")
            {
                mpCardPrefab.transform.FindChild("Texture").animation.Play();
            }
        }

        if (mpCardPrefab != null && (mpStatsCard.Name == "Other_Empty_Name" || mpStatsCard.Name == "Other_Clear_Name"))
        {
            mpCardPrefab.transform.FindChild("Texture_BG").animation.Play();
        }
    }

    public void ClearAnimation()
    {
        if (mpCardPrefab != null)
        {
            // Plays the named fade-out clip on the art's "Texture" child; the instance itself is
            // kept.
            mpCardPrefab.transform.FindChild("Texture").animation.Play("Monster_Art_Fade_Out");
        }
    }

    public void SetPrefab(StatsCardBase houseCard, bool flipPrefab = false, string prefabOverride = "")
    {
        // An empty prefabOverride falls back to the card's own Prefab name; any other value
        // replaces it, so "X" loads "Prefabs/Monsters/X".
        string lMonsterStringReference = prefabOverride == string.Empty ? houseCard.Prefab : prefabOverride;
        
        if(mpCardPrefab != null)
        {
            // The previous art is destroyed first so that repeated calls do not stack instances.
            Destroy(mpCardPrefab);
            mpCardPrefab = null;
        }
        
        // Trap and Empty/Clear have their own art parents. Every other class, including FirstAid,
        // Dump, Secret and Enemy, uses the monster panel.
        Transform lParent;

        //Art
        switch (houseCard.Class)
        {
            case "Trap":
                lParent = mpCardTrap.transform.FindChild("Art").FindChild("Art_Parent");
                break;

            case "Empty":
            case "Clear":
                lParent = mpCardEmpty.transform.FindChild("Art").FindChild("Art_Parent");
                break;

            default:
                lParent = mpCardMonster.transform.FindChild("Art").FindChild("Art_Parent");
                break;
        }

        GameObject monsterPrefab = Resources.Load("Prefabs/Monsters/" + lMonsterStringReference) as GameObject;

        if (monsterPrefab != null)
        {
            // The instance is placed under the chosen panel at a fixed local offset with unit
            // scale; flipPrefab turns it 180 degrees about the Y axis.
            mpCardPrefab = Instantiate(monsterPrefab) as GameObject;
            mpCardPrefab.transform.parent = lParent;
            mpCardPrefab.transform.localPosition = new Vector3(0.9f, 3.1f, 0f);
            mpCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

            if (flipPrefab == true)
            {
                mpCardPrefab.transform.Rotate(new Vector3(0f, 180f, 0f));
            }
        }
        else
        {
            // Clearing the reference after a failed load makes StartAnimation and ClearAnimation
            // skip the art.
            mpCardPrefab = null;
        }
    }
}
