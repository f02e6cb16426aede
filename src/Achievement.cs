using System.Xml.Serialization;

/// <summary>
/// An achievement: its name key and the requirements that complete it.
/// </summary>
public class Achievement
{
	[XmlAttribute] public string Name = string.Empty;
	[XmlElement("Requirement")] public Requirement[] Requirements = new Requirement[0];
}
