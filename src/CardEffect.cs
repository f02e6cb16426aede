using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// An effect of an equipment item (CGame.ApplyEffect). IValue is a dice text, IChance a chance
/// text (empty always holds), IFlux "-" makes a reduction negative, IAbility when it applies
/// ("Active", "Passive" or "Back"). IStat and ITargets filter it: the stat or harm it acts on
/// (empty: none) and the card types or backs it works on (empty: any).
/// </summary>
public class CardEffect
{
	[XmlAttribute] public string IType = string.Empty;
	[XmlAttribute] public string IValue = string.Empty;
	[XmlAttribute] public string IChance = string.Empty;
	[XmlAttribute] public string IFlux = string.Empty;
	[XmlAttribute] public string IAbility = string.Empty;
	[XmlAttribute] public string IStat = string.Empty;
	[XmlArrayItem("Type")] public List<string> IEnemies = new List<string>();
	[XmlArrayItem("Trap")] public List<ImpactTime> ITraps = new List<ImpactTime>();
	[XmlArrayItem("Type")] public List<string> ITargets = new List<string>();
}
