/// <summary>
/// Difficulty chosen on the Difficulty screen.
/// </summary>
public enum EGameDifficulty
{
	GD_Easy,
	GD_Medium,
	GD_Classic,
}
