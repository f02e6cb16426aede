/// <summary>
/// Outcome of using an item on the current card.
/// </summary>
public enum EItemUseage
{
	IU_None,
	IU_Succeed,
	IU_Used,
	IU_Failed,
}
