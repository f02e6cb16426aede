/// <summary>
/// The game's scenes.
/// </summary>
public enum EScene
{
	S_Menu,
	S_MotionGraphic,
	S_Game,
}
