using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The commando: stats, clock, score, equipment and progress through the house. CGame reads and
/// writes it through its properties; the save point is a copy of it, and Serialize/Deserialize
/// give the saved text (equipment by Name, pointed back at CStatsManager.GetEquipment on load).
/// </summary>
public class PlayerStats
{
	public EGameDifficulty meDifficulty;
	public int mnWounds;
	public int mnWoundsMax;
	public int mnReflex;
	public int mnMarksman;
	public int mnHtH;
	public int mnEndurance;
	public int mnPoison;
	public int mnRadiation;
	public ESkillType meSkill;
	public List<ESkillType> mlSkills = new List<ESkillType>();
	/// <summary>Game clock, counting down to 0.</summary>
	public int mnCurrentTime;
	public int mnScore;
	public int mnEquipmentPoints;
	/// <summary>Cards left before the player must leave the building; below 0 offers the exit.</summary>
	public int mnExitRounds;
	/// <summary>Cards still to pass through the secret passage.</summary>
	public int mnBypassRounds;
	/// <summary>Equipment cards are shown face up when buying.</summary>
	public bool mbRevealed;
	public bool mbSecondDeck;
	/// <summary>Identifier of the card in play.</summary>
	public string mCurrentCardID = string.Empty;
	public List<WeaponInfo> mpEquipment = new List<WeaponInfo>();
	/// <summary>Items used up for good; they cannot be bought again.</summary>
	[XmlIgnore] public List<StatsEquipmentBase> mpDestroyedEquipment = new List<StatsEquipmentBase>();
	/// <summary>
	/// Character-creation steps, each with "text" (message key), "sprite", "title", "dice" (dice
	/// text), "var" (the CGame setter given the roll) and optionally "glow" and "glow2" (HUD
	/// highlights). Not saved.
	/// </summary>
	[XmlIgnore] public List<Dictionary<string, string>> mlStats = new List<Dictionary<string, string>>();

	public PlayerStats()
	{
	}

	/// <summary>
	/// A copy that shares no lists or items with the original.
	/// </summary>
	public PlayerStats(PlayerStats other)
	{
		meDifficulty = other.meDifficulty;
		mnWounds = other.mnWounds;
		mnWoundsMax = other.mnWoundsMax;
		mnReflex = other.mnReflex;
		mnMarksman = other.mnMarksman;
		mnHtH = other.mnHtH;
		mnEndurance = other.mnEndurance;
		mnPoison = other.mnPoison;
		mnRadiation = other.mnRadiation;
		meSkill = other.meSkill;
		mlSkills = new List<ESkillType>(other.mlSkills);
		mnCurrentTime = other.mnCurrentTime;
		mnScore = other.mnScore;
		mnEquipmentPoints = other.mnEquipmentPoints;
		mnExitRounds = other.mnExitRounds;
		mnBypassRounds = other.mnBypassRounds;
		mbRevealed = other.mbRevealed;
		mbSecondDeck = other.mbSecondDeck;
		mCurrentCardID = other.mCurrentCardID;
		mpEquipment = other.mpEquipment.ConvertAll(e => new WeaponInfo(e));
		mpDestroyedEquipment = new List<StatsEquipmentBase>(other.mpDestroyedEquipment);
		mlStats = new List<Dictionary<string, string>>(other.mlStats);
	}

	/// <summary>
	/// Names of the destroyed items, for saving; setting it finds them in CStatsManager.GetEquipment.
	/// </summary>
	[XmlArrayItem("Name")]
	public string[] DestroyedEquipment
	{
		get { return mpDestroyedEquipment.ConvertAll(e => e.Name).ToArray(); }
		set { mpDestroyedEquipment = new List<string>(value).ConvertAll(n => CStatsManager.GetEquipment.Find(e => e.Name == n)); }
	}

	/// <summary>
	/// A new commando for the difficulty: 120 time, equipment points, face-up equipment on Easy,
	/// and the six character-creation rolls (easier dice on easier levels).
	/// </summary>
	public void CreatePlayer(EGameDifficulty difficulty)
	{
		meDifficulty = difficulty;
		mnCurrentTime = CGameManager.mnGameLength;
		mnScore = 0;
		mnPoison = 0;
		mnRadiation = 0;
		mnExitRounds = 0;
		mnBypassRounds = 0;
		mbSecondDeck = false;
		mCurrentCardID = string.Empty;
		mpEquipment = new List<WeaponInfo>();
		mpDestroyedEquipment = new List<StatsEquipmentBase>();
		mlSkills = new List<ESkillType>();
		mlStats = new List<Dictionary<string, string>>();

		// Bonus added to the Wounds, Reflex, HtH and Endurance rolls, and to Marksman's die.
		int nBonus;
		switch (difficulty)
		{
			case EGameDifficulty.GD_Easy: nBonus = 2; mnEquipmentPoints = 18; mbRevealed = true; break;
			case EGameDifficulty.GD_Medium: nBonus = 1; mnEquipmentPoints = 15; mbRevealed = false; break;
			default: nBonus = 0; mnEquipmentPoints = 12; mbRevealed = false; break;
		}

		AddStep("Wounds", "2D6+" + (2 + nBonus * 2), "InitialWoundsMax", "Anchor - BottomLeft/Wounds");
		AddStep("Reflex", "1D6+" + (5 + nBonus / 2), "Reflex", "Anchor - BottomLeft/Reflex");
		AddStep("Marksman", nBonus > 0 ? "1D6+" + nBonus : "1D6", "InitialMarksman", "Anchor - BottomLeft/Marksman");
		AddStep("HtH", "1D6+" + (6 + nBonus / 2), "HtH", "Anchor - BottomLeft/HtH");
		AddStep("Endurance", "2D6+" + (6 + nBonus * 3), "Endurance", "Anchor - BottomRight/Endurance", "Anchor - BottomRight/Poison");
		AddStep("Skill", "1D6", "InitialSkill", "Anchor - BottomLeft/Skill");
	}

	void AddStep(string stat, string dice, string var, string glow, string glow2 = null)
	{
		Dictionary<string, string> pStep = new Dictionary<string, string>();
		pStep["text"] = "CharCreation_Step_" + stat;
		pStep["sprite"] = "Stat_" + stat;
		pStep["title"] = CLocalisationManager.GetText("CharCreation_Title_" + stat);
		pStep["dice"] = dice;
		pStep["var"] = var;
		pStep["glow"] = glow;
		if (glow2 != null)
		{
			pStep["glow2"] = glow2;
		}
		mlStats.Add(pStep);
	}

	/// <summary>
	/// Records a skill the commando has (the rolled one).
	/// </summary>
	public void AddSkill(ESkillType skill)
	{
		if (!mlSkills.Contains(skill))
		{
			mlSkills.Add(skill);
		}
	}

	/// <summary>
	/// The player as XML text, for a save slot.
	/// </summary>
	public string Serialize()
	{
		using (StringWriter pWriter = new StringWriter())
		{
			new XmlSerializer(typeof(PlayerStats)).Serialize(pWriter, this);
			return pWriter.ToString();
		}
	}

	/// <summary>
	/// A player read back from Serialize's text, its items pointing at CStatsManager.GetEquipment.
	/// </summary>
	public static PlayerStats Deserialize(string text)
	{
		using (StringReader pReader = new StringReader(text))
		{
			return (PlayerStats)new XmlSerializer(typeof(PlayerStats)).Deserialize(pReader);
		}
	}
}
