using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root of Equipment.xml: items (Item) and weapons (Weapon) in one list.
/// </summary>
[XmlRoot("Equipment")]
public class EquipmentList
{
	[XmlElement("Item", typeof(StatsEquipmentBase))]
	[XmlElement("Weapon", typeof(StatsWeapon))]
	public List<StatsEquipmentBase> Objects = new List<StatsEquipmentBase>();
}
