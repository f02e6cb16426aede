using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// An equipment item as read from Equipment.xml. Code is its category (C D G H S W), Uses 0 means
/// unlimited, Discard drops it when its uses run out and Destroy keeps it out of later purchases.
/// </summary>
[XmlInclude(typeof(StatsWeapon))]
public class StatsEquipmentBase
{
	/// <summary>Name key; also the item's identity in saves.</summary>
	[XmlAttribute] public string Name = string.Empty;
	[XmlAttribute] public string Code = string.Empty;
	/// <summary>Text key of the description.</summary>
	[XmlAttribute] public string Text = string.Empty;
	/// <summary>Texture under Equipment/.</summary>
	[XmlAttribute] public string Image = string.Empty;
	/// <summary>"V" for the vertical card, anything else horizontal.</summary>
	[XmlAttribute] public string Prefab = string.Empty;
	[XmlAttribute] public int Uses;
	[XmlAttribute] public bool Discard;
	[XmlAttribute] public bool Destroy;
	/// <summary>The targeting system can be fitted to it.</summary>
	[XmlAttribute] public bool CATS;
	[XmlAttribute] public bool Electrical;
	[XmlAttribute] public string EquipmentFX;
	[XmlAttribute] public string DetectionFX;
	[XmlAttribute] public string Sound = string.Empty;
	[XmlArrayItem("Effect")] public List<CardEffect> CardEffects = new List<CardEffect>();
}
