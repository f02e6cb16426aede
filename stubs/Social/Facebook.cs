// Stand-in for the social plug-in's first network (session events, login, permissions, posting):
// every request succeeds at once; posts go to the log and to Facebook.Posts. No network.
using System;
using System.Collections.Generic;

public enum FacebookSessionDefaultAudience
{
	Everyone
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;

	public static event Action reauthorizationSucceededEvent;

	internal static void RaiseSessionOpened()
	{
		sessionOpenedEvent?.Invoke();
	}

	internal static void RaiseReauthorizationSucceeded()
	{
		reauthorizationSucceededEvent?.Invoke();
	}

	internal static void Reset()
	{
		sessionOpenedEvent = null;
		reauthorizationSucceededEvent = null;
	}
}

public static class FacebookAndroid
{
	static List<string> smPermissions;

	public static bool isSessionValid()
	{
		return smPermissions != null;
	}

	public static List<string> getSessionPermissions()
	{
		return new List<string>(smPermissions ?? new List<string>());
	}

	/// <summary>Opens a session with the permissions asked for and raises sessionOpenedEvent.</summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		smPermissions = new List<string>(permissions);
		FacebookManager.RaiseSessionOpened();
	}

	/// <summary>Grants the permissions asked for and raises reauthorizationSucceededEvent.</summary>
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		smPermissions = smPermissions ?? new List<string>();
		smPermissions.AddRange(permissions);
		FacebookManager.RaiseReauthorizationSucceeded();
	}

	internal static void Reset()
	{
		smPermissions = null;
		FacebookManager.Reset();
		Facebook.Posts.Clear();
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	/// <summary>Every message posted, oldest first.</summary>
	public static readonly List<string> Posts = new List<string>();

	/// <summary>Logs and keeps the message, then reports success to the callback.</summary>
	public void postMessage(string message, Action<string, object> completionHandler)
	{
		UnityEngine.Debug.Log("Facebook post: " + message);
		Posts.Add(message);
		completionHandler?.Invoke(null, "posted");
	}
}
