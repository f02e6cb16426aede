/// <summary>
/// The commando's skill, one per die face (a roll of 1 gives the first).
/// </summary>
public enum ESkillType
{
	ST_Climbing,
	ST_Hiding,
	ST_Lockpicking,
	ST_Medicine,
	ST_Scavenging,
	ST_Tracking,
}
