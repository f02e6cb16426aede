using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A trap card. TrapSave "Reflex" means a reflex test decides whether TrapEffects apply; any other
/// value applies them when the player continues.
/// </summary>
public class StatsTrap : StatsCardBase
{
	[XmlAttribute] public string TrapSave = string.Empty;
	/// <summary>Taken off the player's Reflex for the test.</summary>
	[XmlAttribute] public int TrapSaveMod;
	[XmlArrayItem("Effect")] public List<CombatEffect> TrapEffects = new List<CombatEffect>();
}
