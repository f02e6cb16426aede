using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Carries out the typed commands on the running scene: click, hold, slide, key, run, show, quit.
/// Objects are named as "show" lists them: by name, by "parent/name" or as "name#n" (the n-th of
/// that name); with several matches the top-most (newest) is taken.
/// </summary>
public class Host
{
	public const string Help = "Commands: click NAME | hold NAME SECONDS | slide NAME VALUE | key | run SECONDS | show | quit";

	/// <summary>Frames run after a command that acts, so its result can be seen.</summary>
	const float Settle = 0.1f;

	public string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return "";
		}
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0].ToLowerInvariant())
		{
			case "click":
				return Act(Clickables(), rest, "clickable", pObject => EngineHost.Click(pObject), "Clicked ");
			case "hold":
				if (!TryLast(words, out float fSeconds, out string sHeld))
				{
					return "Usage: hold NAME SECONDS";
				}
				return Act(Clickables(), sHeld, "clickable", pObject => EngineHost.Hold(pObject, fSeconds), "Held ");
			case "slide":
				if (!TryLast(words, out float fValue, out string sSlider))
				{
					return "Usage: slide NAME VALUE";
				}
				return Act(Sliders(), sSlider, "slider", pObject => Slide(pObject, fValue), "Slid ");
			case "key":
				EngineHost.PressAnyKey();
				EngineHost.Run(Settle);
				return "Pressed a key. " + Showing();
			case "run":
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float fRun))
				{
					return "Usage: run SECONDS";
				}
				EngineHost.Run(fRun);
				return "Ran " + words[1] + " s. " + Showing();
			case "show":
				return Show();
			case "quit":
				Application.Quit();
				return "Quit.";
			default:
				return Help;
		}
	}

	/// <summary>Finds the named object among the candidates, acts on it and lets a few frames pass.</summary>
	string Act(List<GameObject> candidates, string name, string kind, Action<GameObject> act, string done)
	{
		GameObject pTarget = Pick(candidates, name);
		if (pTarget == null)
		{
			return "No active " + kind + " object named '" + name + "'.";
		}
		act(pTarget);
		EngineHost.Run(Settle);
		return done + name + ". " + Showing();
	}

	static void Slide(GameObject pObject, float value)
	{
		pObject.GetComponent<UISlider>().sliderValue = value;
	}

	static bool TryLast(string[] words, out float value, out string name)
	{
		name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
		value = 0f;
		return words.Length >= 3 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>Active objects with an enabled collider, oldest first.</summary>
	static List<GameObject> Clickables()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).Select(c => c.gameObject).Distinct().ToList();
	}

	static List<GameObject> Sliders()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(UISlider)).Cast<UISlider>().Select(s => s.gameObject).Distinct().ToList();
	}

	static string PathOf(GameObject pObject)
	{
		string sPath = pObject.name;
		for (Transform t = pObject.transform.parent; t != null; t = t.parent)
		{
			sPath = t.name + "/" + sPath;
		}
		return sPath;
	}

	static List<GameObject> Matches(List<GameObject> candidates, string name)
	{
		return candidates.Where(g => PathOf(g) == name || PathOf(g).EndsWith("/" + name)).ToList();
	}

	static GameObject Pick(List<GameObject> candidates, string name)
	{
		int nHash = name.LastIndexOf('#');
		if (nHash > 0 && int.TryParse(name.Substring(nHash + 1), out int nIndex))
		{
			List<GameObject> lNumbered = Matches(candidates, name.Substring(0, nHash));
			return nIndex >= 1 && nIndex <= lNumbered.Count ? lNumbered[nIndex - 1] : null;
		}
		return Matches(candidates, name).LastOrDefault();
	}

	/// <summary>The shortest name that picks this object: name, parent/name, or name#n.</summary>
	static string ShortName(List<GameObject> candidates, GameObject pObject)
	{
		if (Matches(candidates, pObject.name).Count == 1)
		{
			return pObject.name;
		}
		string sParent = pObject.transform.parent != null ? pObject.transform.parent.name + "/" + pObject.name : pObject.name;
		if (Matches(candidates, sParent).Count == 1)
		{
			return sParent;
		}
		return pObject.name + "#" + (Matches(candidates, pObject.name).IndexOf(pObject) + 1);
	}

	/// <summary>The active screens and overlays: the shown children of the 2D camera.</summary>
	static string Showing()
	{
		GameObject pRoot = GameObject.Find("UI Root (2D)");
		if (EngineHost.QuitRequested)
		{
			return "The game has quit.";
		}
		if (pRoot == null)
		{
			return "Showing: nothing";
		}
		List<string> lShown = new List<string>();
		foreach (Transform pChild in pRoot.transform)
		{
			if (pChild.name == "2D Camera")
			{
				foreach (Transform pScreen in pChild)
				{
					if (pScreen.gameObject.activeSelf)
					{
						lShown.Add(pScreen.name);
					}
				}
			}
		}
		return "Showing: " + string.Join(", ", lShown);
	}

	/// <summary>The active screens, every non-empty label under the UI root, the sliders and the clickable objects.</summary>
	static string Show()
	{
		StringBuilder sb = new StringBuilder(Showing());
		string sGroup = null;
		foreach (UILabel pLabel in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().OrderBy(l => Group(l.transform)))
		{
			string sPath = PathOf(pLabel.gameObject);
			if (string.IsNullOrEmpty(pLabel.text) || !sPath.StartsWith("UI Root (2D)/"))
			{
				continue;
			}
			if (Group(pLabel.transform) != sGroup)
			{
				sGroup = Group(pLabel.transform);
				sb.Append("\n[" + sGroup + "]");
			}
			string sName = pLabel.transform.parent.name + "/" + pLabel.name;
			sb.Append("\n  " + sName + ": " + pLabel.text.Replace("\r", "").Replace("\n", " / "));
		}
		List<GameObject> lSliders = Sliders();
		if (lSliders.Count > 0)
		{
			sb.Append("\nSliders: " + string.Join(", ", lSliders.Select(s => ShortName(lSliders, s) + " "
				+ s.GetComponent<UISlider>().sliderValue.ToString("0.00", CultureInfo.InvariantCulture))));
		}
		List<GameObject> lClickables = Clickables();
		sb.Append("\nClickable: " + (lClickables.Count == 0 ? "(none)" : string.Join(", ", lClickables.Select(c => ShortName(lClickables, c)))));
		return sb.ToString();
	}

	/// <summary>The screen (child of the 2D camera) or the object under the UI root that holds this one.</summary>
	static string Group(Transform t)
	{
		while (t.parent != null && t.parent.parent != null && t.parent.name != "2D Camera")
		{
			t = t.parent;
		}
		return t.name;
	}
}
