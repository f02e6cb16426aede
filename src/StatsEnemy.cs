using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// An enemy card: scores, the wounds it causes and its effects on meeting it, each melee round,
/// each hit on the player and its death.
/// </summary>
public class StatsEnemy : StatsCardBase
{
	/// <summary>Score for getting past it without killing it.</summary>
	[XmlAttribute] public int BypassScore;
	/// <summary>Score for killing it.</summary>
	[XmlAttribute] public int CombatScore;
	[XmlAttribute] public int MinimumWoundsCaused;
	[XmlAttribute] public int MaximumWoundsCaused;
	/// <summary>The player cannot hide from it.</summary>
	[XmlAttribute] public bool HideImmunity;
	[XmlArrayItem("Effect")] public List<CombatEffect> EncounterEffects = new List<CombatEffect>();
	[XmlArrayItem("Effect")] public List<CombatEffect> MeleeEffects = new List<CombatEffect>();
	[XmlArrayItem("Effect")] public List<CombatEffect> HitEffects = new List<CombatEffect>();
	[XmlArrayItem("Effect")] public List<CombatEffect> DeathEffects = new List<CombatEffect>();
}
