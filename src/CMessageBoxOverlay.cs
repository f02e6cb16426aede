using System.Xml.Serialization;
using UnityEngine;

public class CMessageBoxOverlay : CGameScreen
{
    UILabel mpGeneral, mpModifier, mpRound;
    GameObject mpInnerGlow;

    public override void Initialise()
    {

        Transform pBottomLeftBox = transform.FindChild("GUILayer").FindChild("Anchor - Center");

        mpGeneral = pBottomLeftBox.FindChild("Text_General").GetComponent<UILabel>();
        mpModifier = pBottomLeftBox.FindChild("Text_Modifier").GetComponent<UILabel>();
        mpRound = pBottomLeftBox.FindChild("Text_Round").GetComponent<UILabel>();

        mpInnerGlow = pBottomLeftBox.FindChild("Inner_Glow").gameObject;

    }

    /// <summary>
    /// The optional texts default to empty, so a shorter call clears the previous line. Every call
    /// replays the glow animation.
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
