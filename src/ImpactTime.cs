using System.Xml.Serialization;

/// <summary>
/// Time an item takes to get past a trap of the given Type.
/// </summary>
public class ImpactTime
{
	[XmlAttribute] public string Type = string.Empty;
	[XmlAttribute] public int TimeTaken;
}
