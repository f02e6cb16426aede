/// <summary>
/// Whether the Load screen loads or saves.
/// </summary>
public enum EDataState
{
	DS_Load,
	DS_Save,
}
