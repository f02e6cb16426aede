// Stand-in for the social plug-in's logging helper.
namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			UnityEngine.Debug.Log(obj);
		}
	}
}
