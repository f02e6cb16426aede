/*
 * Shows a three-line message overlay: Initialise caches the general, modifier and round labels and
 * the inner glow object, which SetText and SetHighlightState then drive.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CMessageBoxOverlay : CGameScreen
{
    UILabel mpGeneral, mpModifier, mpRound;
    GameObject mpInnerGlow;

    public override void Initialise()
    {

        Transform pCenter = transform.FindChild("GUILayer").FindChild("Anchor - Center");

        mpGeneral = pCenter.FindChild("Text_General").GetComponent<UILabel>();
        mpModifier = pCenter.FindChild("Text_Modifier").GetComponent<UILabel>();
        mpRound = pCenter.FindChild("Text_Round").GetComponent<UILabel>();

        mpInnerGlow = pCenter.FindChild("Inner_Glow").gameObject;

    }

    /// <summary>
    /// The two optional texts default to empty, so an omitted line clears whatever it showed
    /// before; each call also restarts the glow animation.
    /// </summary>
    public void SetText(string generalText, string modText = "", string roundText = "")
    {
        mpGeneral.text = generalText;
        mpModifier.text = modText;
        mpRound.text = roundText;
        mpInnerGlow.animation.Play();
    }

    public void SetHighlightState(bool isActive)
    {
        if (isActive)
        {
            mpInnerGlow.animation.Play();
        }
        else
        {
            mpInnerGlow.animation.Stop();
        }
    }
}
