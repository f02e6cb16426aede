using System.Xml.Serialization;

/// <summary>
/// One condition of an achievement: Value reports of the Tag (an end outcome such as "EndGame_Win").
/// </summary>
public class Requirement
{
	[XmlAttribute] public string Tag = string.Empty;
	[XmlAttribute] public int Value;
}
