using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game data, read with XmlSerializer from the text assets in Resources/Data (Equipment,
/// EquipmentTypes, Cards, Achievements), each on its first use.
/// </summary>
public static class CStatsManager
{
	static EquipmentList mpEquipment;
	static List<StatsEquipmentType> mlEquipmentTypes;
	static CardData mpData;
	static List<Achievement> mlAchievements;

	public static EquipmentList Equipment
	{
		get
		{
			if (mpEquipment == null)
			{
				mpEquipment = Load<EquipmentList>("Data/Equipment", null);
			}
			return mpEquipment;
		}
	}

	/// <summary>
	/// All equipment, the same list as Equipment.Objects.
	/// </summary>
	public static List<StatsEquipmentBase> GetEquipment { get { return Equipment.Objects; } }

	/// <summary>
	/// The house cards, both decks and the wandering zombies.
	/// </summary>
	public static CardData Data
	{
		get
		{
			if (mpData == null)
			{
				mpData = Load<CardData>("Data/Cards", null);
				mpData.BuildDecks();
			}
			return mpData;
		}
	}

	public static List<Achievement> Achievements
	{
		get
		{
			if (mlAchievements == null)
			{
				mlAchievements = Load<List<Achievement>>("Data/Achievements", new XmlRootAttribute("Achievements"));
			}
			return mlAchievements;
		}
	}

	/// <summary>
	/// The category of an equipment code (C D G H S W), or null for any other code.
	/// </summary>
	public static StatsEquipmentType GetEquipmentTypeFromCode(string code)
	{
		if (mlEquipmentTypes == null)
		{
			mlEquipmentTypes = Load<List<StatsEquipmentType>>("Data/EquipmentTypes", new XmlRootAttribute("EquipmentTypes"));
		}
		return mlEquipmentTypes.Find(e => e.Code == code);
	}

	/// <summary>
	/// "#RRGGBB" (the # may be left out) as an opaque colour.
	/// </summary>
	public static Color GetColorFromText(string text)
	{
		int nRGB = int.Parse(text.TrimStart('#'), NumberStyles.HexNumber);
		return new Color(((nRGB >> 16) & 255) / 255f, ((nRGB >> 8) & 255) / 255f, (nRGB & 255) / 255f, 1f);
	}

	/// <summary>
	/// The Marksman bonus for a character-creation roll: 1 gives -2, 3 gives 0, 6 gives 3.
	/// </summary>
	public static int GetMarksmanValueFromDice(int value)
	{
		return value - 3;
	}

	static T Load<T>(string path, XmlRootAttribute root)
	{
		TextAsset pAsset = Resources.Load(path) as TextAsset;
		XmlSerializer pSerializer = root == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), root);
		using (StringReader pReader = new StringReader(pAsset.text.TrimStart('\uFEFF')))
		{
			return (T)pSerializer.Deserialize(pReader);
		}
	}
}
