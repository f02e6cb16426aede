// Stand-in for the NGUI kit's NGUITools helpers the scripts call.
public static class NGUITools
{
	/// <summary>Both ends inclusive (from the engine's shared generator).</summary>
	public static int RandomRange(int min, int max)
	{
		return min == max ? min : UnityEngine.Random.Range(min, max + 1);
	}
}
