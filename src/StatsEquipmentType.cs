using System.Xml.Serialization;

/// <summary>
/// An equipment category: its code letter, the name shown on the card front (as it is), the cost
/// of each item of it and its tint ("#RRGGBB", read by CStatsManager.GetColorFromText).
/// </summary>
public class StatsEquipmentType
{
	[XmlAttribute] public string Code = string.Empty;
	[XmlAttribute] public string Name = string.Empty;
	[XmlAttribute] public int Cost;
	[XmlAttribute] public string TypeColour = string.Empty;
}
