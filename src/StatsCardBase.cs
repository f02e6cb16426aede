using System.Xml.Serialization;

/// <summary>
/// A house card as read from the card data. Class picks the card's rules (Enemy, Trap, Empty, Clear,
/// Dump, Secret, FirstAid) and Type the kind within it (Zombie, Door, Chasm...). Cards sharing an
/// Identifier are the same card.
/// </summary>
[XmlInclude(typeof(StatsEnemy))]
[XmlInclude(typeof(StatsTrap))]
public class StatsCardBase
{
	[XmlAttribute] public string Identifier = string.Empty;
	/// <summary>Name key of the card.</summary>
	[XmlAttribute] public string Name = string.Empty;
	[XmlAttribute] public string Class = string.Empty;
	[XmlAttribute] public string Type = string.Empty;
	/// <summary>Text key of the card's description.</summary>
	[XmlAttribute] public string CardText = string.Empty;
	/// <summary>Room shown on the back, as it is (not a key).</summary>
	[XmlAttribute] public string CardBack = string.Empty;
	/// <summary>Art under Prefabs/Monsters/.</summary>
	[XmlAttribute] public string Prefab = string.Empty;
	/// <summary>Effect played when the card hurts the player.</summary>
	[XmlAttribute] public string CardFX = string.Empty;
	/// <summary>Attack value added to the enemy's melee roll; 0 hides it.</summary>
	[XmlAttribute] public int Rating;
	/// <summary>The player may escape from it.</summary>
	[XmlAttribute] public bool Escape;
	/// <summary>Leaves the game when discarded instead of going to the discard pile.</summary>
	[XmlAttribute] public bool Destroy;
}
