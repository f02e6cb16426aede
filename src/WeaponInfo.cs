using System.Xml.Serialization;

/// <summary>
/// An item the player carries: the shared equipment data and this copy's uses left, spare clips,
/// fitted CATS and time left disabled. Saved by Name; loading points it back at the matching
/// object of CStatsManager.GetEquipment.
/// </summary>
public class WeaponInfo
{
	[XmlIgnore] public StatsEquipmentBase mpEquipment;
	public int mnWeaponUses;
	public int mnClips;
	public bool mbCats;
	public int mnRoundsDisabled;

	public WeaponInfo()
	{
	}

	/// <summary>
	/// A fresh item with its full uses.
	/// </summary>
	public WeaponInfo(StatsEquipmentBase equipment)
	{
		mpEquipment = equipment;
		mnWeaponUses = equipment.Uses;
	}

	public WeaponInfo(WeaponInfo other)
	{
		mpEquipment = other.mpEquipment;
		mnWeaponUses = other.mnWeaponUses;
		mnClips = other.mnClips;
		mbCats = other.mbCats;
		mnRoundsDisabled = other.mnRoundsDisabled;
	}

	/// <summary>
	/// The item's Name key, for saving; setting it finds the item in CStatsManager.GetEquipment.
	/// </summary>
	[XmlAttribute("Name")]
	public string EquipmentName
	{
		get { return mpEquipment != null ? mpEquipment.Name : null; }
		set { mpEquipment = CStatsManager.GetEquipment.Find(e => e.Name == value); }
	}
}
