using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The house cards (Cards.xml): every card once in Cards, each deck as a list of card identifiers
/// (54 each; the Darkness in deck two), and the wandering zombies. HouseDeck1 and HouseDeck2 are
/// the decks in file order, built from the identifiers when the file loads.
/// </summary>
[XmlRoot("CardData")]
public class CardData
{
	[XmlArrayItem("Card", typeof(StatsCardBase))]
	[XmlArrayItem("Enemy", typeof(StatsEnemy))]
	[XmlArrayItem("Trap", typeof(StatsTrap))]
	public List<StatsCardBase> Cards = new List<StatsCardBase>();

	[XmlArrayItem("Id")] public List<string> Deck1 = new List<string>();
	[XmlArrayItem("Id")] public List<string> Deck2 = new List<string>();

	[XmlArrayItem("Enemy")] public List<StatsEnemy> WanderingZombies = new List<StatsEnemy>();

	[XmlIgnore] public List<StatsCardBase> HouseDeck1 = new List<StatsCardBase>();
	[XmlIgnore] public List<StatsCardBase> HouseDeck2 = new List<StatsCardBase>();

	/// <summary>
	/// The card with this identifier (a deck card or a wandering zombie), or null.
	/// </summary>
	public StatsCardBase GetCard(string identifier)
	{
		StatsCardBase pCard = Cards.Find(e => e.Identifier == identifier);
		if (pCard == null)
		{
			pCard = WanderingZombies.Find(e => e.Identifier == identifier);
		}
		return pCard;
	}

	/// <summary>
	/// Fills HouseDeck1 and HouseDeck2 from the identifier lists.
	/// </summary>
	public void BuildDecks()
	{
		HouseDeck1 = Deck1.ConvertAll(e => GetCard(e));
		HouseDeck2 = Deck2.ConvertAll(e => GetCard(e));
	}
}
