using System.Xml.Serialization;

/// <summary>
/// An effect a house card has on the player (CGame.ApplyCombatEffect). TChance is a chance text
/// (empty always holds), TValue a dice text, TSelection which equipment it picks (All, Player,
/// Random).
/// </summary>
public class CombatEffect
{
	[XmlAttribute] public string TType = string.Empty;
	[XmlAttribute] public string TChance = string.Empty;
	[XmlAttribute] public string TValue = string.Empty;
	[XmlAttribute] public string TSelection = string.Empty;
}
