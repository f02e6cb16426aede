using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the screens and overlays under "UI Root (2D)/2D Camera" by object name and switches
/// between them. Changes are made at once; the fade times are accepted for the callers' sake.
/// </summary>
public static class CUIManager
{
	public static Camera mpCamera;

	static Dictionary<string, GameObject> mlScreens = new Dictionary<string, GameObject>();
	static GameObject mpActiveScreen;

	/// <summary>
	/// Registers every child of the 2D camera, initialises its screen script and hides it. The comic
	/// scene has a single screen, which is shown here.
	/// </summary>
	public static void Initialise(EScene eScene)
	{
		Transform pCamera = GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera");
		mpCamera = pCamera.GetComponent<Camera>();
		mlScreens.Clear();
		mpActiveScreen = null;

		foreach (Transform pChild in pCamera)
		{
			mlScreens[pChild.name] = pChild.gameObject;
			CGameScreen pScreen = pChild.GetComponent<CGameScreen>();
			if (pScreen != null)
			{
				pScreen.Initialise();
			}
			pChild.gameObject.SetActive(false);
		}

		if (eScene == EScene.S_MotionGraphic)
		{
			SetActiveScreen("MotionGraphic");
		}
	}

	public static void SetActiveScreen(string name, float fadeOutTime = 0f, float fadeInTime = 0f, bool bFadeOut = false, bool bFadeIn = false)
	{
		GameObject pScreen = GetScreen(name);
		if (pScreen == null)
		{
			return;
		}
		if (mpActiveScreen != null)
		{
			mpActiveScreen.SetActive(false);
		}
		mpActiveScreen = pScreen;
		Show(pScreen);
	}

	public static GameObject GetScreen(string name)
	{
		GameObject pScreen;
		mlScreens.TryGetValue(name, out pScreen);
		return pScreen;
	}

	public static GameObject GetOverlay(string name)
	{
		return GetScreen(name);
	}

	/// <summary>
	/// Shows an overlay above the active screen; OnEntry runs only when it was hidden.
	/// </summary>
	public static void ShowOverlay(string name, float fadeTime = 0f)
	{
		GameObject pOverlay = GetOverlay(name);
		if (pOverlay != null && !pOverlay.activeSelf)
		{
			Show(pOverlay);
		}
	}

	public static void HideOverlay(string name, float fadeTime = 0f)
	{
		GameObject pOverlay = GetOverlay(name);
		if (pOverlay != null && pOverlay != mpActiveScreen)
		{
			pOverlay.SetActive(false);
		}
	}

	public static void HideAllOverlays()
	{
		foreach (GameObject pObject in mlScreens.Values)
		{
			if (pObject != null && pObject != mpActiveScreen)
			{
				pObject.SetActive(false);
			}
		}
	}

	static void Show(GameObject pObject)
	{
		pObject.SetActive(true);
		CGameScreen pScreen = pObject.GetComponent<CGameScreen>();
		if (pScreen != null)
		{
			pScreen.OnEntry();
		}
	}
}
