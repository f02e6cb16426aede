using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised texts, read from Resources/Strings.txt on first use: one "Key=Text" a line, "\n" in the
/// text is a line break, lines starting with # are comments. A missing key comes back as the key.
/// </summary>
public static class CLocalisationManager
{
	public enum ETextType
	{
		EAllText,
	}

	private static Dictionary<string, string> mlTexts;

	public static string GetText(string key, ETextType type = ETextType.EAllText)
	{
		if (mlTexts == null)
		{
			LoadTexts();
		}

		string sText;
		if (key != null && mlTexts.TryGetValue(key, out sText))
		{
			return sText;
		}
		return key;
	}

	private static void LoadTexts()
	{
		mlTexts = new Dictionary<string, string>();

		TextAsset pAsset = Resources.Load("Strings") as TextAsset;
		if (pAsset == null)
		{
			Debug.Log("Strings file not found");
			return;
		}

		foreach (string sRawLine in pAsset.text.Split('\n'))
		{
			string sLine = sRawLine.TrimEnd('\r');
			int nSplit = sLine.IndexOf('=');
			if (sLine.StartsWith("#") || nSplit <= 0)
			{
				continue;
			}
			// A later line with the same key replaces the earlier one.
			mlTexts[sLine.Substring(0, nSplit)] = sLine.Substring(nSplit + 1).Replace("\\n", "\n");
		}
	}
}
