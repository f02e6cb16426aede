// Stand-in for the social plug-in's second network: the login dialog logs in at once; status
// updates go to the log and to TwitterAndroid.Posts. No network.
using System.Collections.Generic;

public static class TwitterAndroid
{
	static bool smLoggedIn;

	/// <summary>Every status posted, oldest first.</summary>
	public static readonly List<string> Posts = new List<string>();

	public static bool isLoggedIn()
	{
		return smLoggedIn;
	}

	public static void showLoginDialog()
	{
		smLoggedIn = true;
	}

	public static void postStatusUpdate(string status)
	{
		UnityEngine.Debug.Log("Twitter post: " + status);
		Posts.Add(status);
	}

	internal static void Reset()
	{
		smLoggedIn = false;
		Posts.Clear();
	}
}
