using UnityEngine;

/// <summary>
/// Lists every achievement by its localised name with its progress, or as complete. Row i (from 1)
/// is "Achievement_i" under the list, with labels Text_Name and Text_Progress.
/// </summary>
public class CAchievementScreen : CGameScreen
{
	private Transform mpList;

	public override void Initialise()
	{
		mpList = transform.FindChild("GUILayer/Anchor - Center/Achievements");
	}

	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	/// <summary>
	/// Progress is the sum over the achievement's requirements, e.g. "1 / 3".
	/// </summary>
	public override void OnEntry()
	{
		for (int i = 0; i < CAchievementManager.GetAchievementNum(); i++)
		{
			AchievementInfo pInfo = CAchievementManager.GetAchievement(i);
			Transform pRow = mpList.FindChild("Achievement_" + (i + 1));

			pRow.FindChild("Text_Name").GetComponent<UILabel>().text = CLocalisationManager.GetText(pInfo.mpAchievement.Name, CLocalisationManager.ETextType.EAllText);

			string sProgress;
			if (pInfo.IsCompleted)
			{
				sProgress = CLocalisationManager.GetText("Achievement_Complete", CLocalisationManager.ETextType.EAllText);
			}
			else
			{
				int nCurrent = 0;
				int nTarget = 0;
				foreach (RequirementInfo pRequirement in pInfo.mpRequirements)
				{
					nCurrent += pRequirement.mnCurrentValue;
					nTarget += pRequirement.mpRequirement.Value;
				}
				sProgress = CLocalisationManager.GetText("Achievement_Progress", CLocalisationManager.ETextType.EAllText);
				sProgress = sProgress.Replace("%current", nCurrent.ToString()).Replace("%target", nTarget.ToString());
			}
			pRow.FindChild("Text_Progress").GetComponent<UILabel>().text = sProgress;
		}
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if (hit.collider.gameObject.name == "Button_Back")
			{
				CUIManager.SetActiveScreen("MainMenu", 0.2f, 0.2f, false, false);
			}
		}
	}
}
