using System.Xml.Serialization;

/// <summary>
/// A weapon: the roll needed to hit each kind of target (before Marksman and CATS).
/// </summary>
public class StatsWeapon : StatsEquipmentBase
{
	[XmlAttribute] public int HitZombie;
	[XmlAttribute] public int HitChaosAgent;
	[XmlAttribute] public int HitDoor;
	[XmlAttribute] public int HitMeatMachine;
	[XmlAttribute] public int HitMutant;
	[XmlAttribute] public int HitRat;
}
