using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps a requirement and tracks progress toward fulfilling it.
/// </summary>
public class RequirementInfo
{
    public Requirement mpRequirement;   // The underlying requirement (with tag and target value)
    public int mnCurrentValue;          // How much progress has been made so far

    /// <summary>
    /// Initialises the tracker for the given requirement with zero progress.
    /// </summary>
    /// <param name="pReq">The requirement this entry tracks.</param>
    public RequirementInfo(Requirement pReq)
    {
        mpRequirement = pReq;
        mnCurrentValue = 0;
    }
}

/// <summary>
/// Wraps an achievement and tracks the completion status of each of its requirements.
/// </summary>
public class AchievementInfo
{
    public Achievement mpAchievement;           // The underlying achievement definition
    public List<RequirementInfo> mpRequirements; // Progress trackers for each requirement
    public bool mbCompleted;

    /// <summary>
    /// Initialises tracking info for an achievement and creates a progress entry
    /// for every requirement it contains.
    /// </summary>
    /// <param name="pAchi">The achievement to track.</param>
    public AchievementInfo(Achievement pAchi)
    {
        mpAchievement = pAchi;
        mbCompleted = false;
        mpRequirements = new List<RequirementInfo>();

        foreach (Requirement req in mpAchievement.Requirements)
        {
            mpRequirements.Add(new RequirementInfo(req));
        }
    }

    /// <summary>
    /// Returns true only when every requirement has reached its target value.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            // Starting true means an achievement with no requirements counts as complete from the
            // start, so AchievementCallback always skips it.
            bool complete = true;
            foreach (RequirementInfo req in mpRequirements)
            {
                // A requirement is incomplete if its progress is below the target
                if (req.mnCurrentValue < req.mpRequirement.Value)
                {
                    complete = false;
                    break;
                }
            }
            return complete;
        }
    }
}

/// <summary>
/// Central manager for tracking player achievements. Handles registration,
/// progress updates from game events, and persistence via PlayerPrefs.
/// </summary>
public static class CAchievementManager
{
    private static List<AchievementInfo> mpAchievements; // All tracked achievements

    /// <summary>
    /// Creates a tracker for every achievement defined in the stats manager
    /// and then restores any previously saved progress from PlayerPrefs.
    /// </summary>
    public static void Initialise()
    {
        // Calling this again rebuilds every tracker from scratch, so progress comes back only from
        // what PlayerPrefs already holds.
        mpAchievements = new List<AchievementInfo>();

        foreach (Achievement achi in CStatsManager.Achievements)
        {
            mpAchievements.Add(new AchievementInfo(achi));
        }

        // Loading must follow tracker creation because it indexes into the requirement lists built
        // above.
        LoadAchievements();
    }

    /// <summary>
    /// Finds an achievement tracker by its name string.
    /// Returns null if no achievement with that name exists.
    /// </summary>
    /// <param name="achievementName">Name of the achievement to look up.</param>
    public static AchievementInfo GetAchievement(string achievementName)
    {
        // The name match is exact and case-sensitive; with duplicate names the first in list order
        // wins, and those achievements would also share save keys.
        return mpAchievements.Find(e => e.mpAchievement.Name == achievementName);
    }

    /// <summary>
    /// Returns the achievement tracker at the given list index.
    /// </summary>
    /// <param name="achievementID">Zero-based index into the achievements list.</param>
    public static AchievementInfo GetAchievement(int achievementID)
    {
        // Indices follow the order of CStatsManager.Achievements; an out-of-range index throws
        // ArgumentOutOfRangeException.
        return mpAchievements[achievementID];
    }

    /// <summary>
    /// Returns the total number of tracked achievements.
    /// </summary>
    public static int GetAchievementNum()
    {
        return mpAchievements.Count;
    }

    /// <summary>
    /// Called by game systems to report that a player action has occurred.
    /// Increments progress on any requirement whose tag matches, then saves the result.
    /// </summary>
    /// <param name="achievementTag">Tag identifying the type of action that occurred.</param>
    /// <param name="achivementValue">Amount to add to the matching requirement's progress.</param>
    public static void AchievementCallback(string achievementTag, int achivementValue = 1)
    {
        // Every achievement is scanned, so one event can advance requirements in several
        // achievements, and every requirement with that tag inside one achievement.
        for (int i = 0; i < mpAchievements.Count; i++)
        {
            AchievementInfo info = mpAchievements[i];

            // Skip achievements that are already finished
            if (info.IsCompleted)
                continue;

            bool achievementUpdated = false;

            foreach (RequirementInfo reqInfo in info.mpRequirements)
            {
                if (reqInfo.mpRequirement.Tag == achievementTag)
                {
                    achievementUpdated = true;

                    reqInfo.mnCurrentValue += achivementValue;

                    // Cap progress at the requirement's target so it cannot overfill
                    if (reqInfo.mnCurrentValue >= reqInfo.mpRequirement.Value)
                    {
                        // Example: target 10, progress 8, amount 5 gives 13, stored as 10.
                        reqInfo.mnCurrentValue = reqInfo.mpRequirement.Value;
                    }
                }
            }

            // Persist any change immediately
            if (achievementUpdated)
                SaveAchievement(i);
        }
    }
    #region Save/Load

    /// <summary>
    /// Reads saved progress values from PlayerPrefs and applies them to each achievement.
    /// </summary>
    private static void LoadAchievements()
    {
        for (int i = 0; i < mpAchievements.Count; i++)
        {
            var achievement = mpAchievements[i];

            // Requirements.Length equals the tracker count because each tracker list is built from
            // that same array.
            for (int j = 0, num = achievement.mpAchievement.Requirements.Length; j < num; j++)
            {
                // Keys pair the achievement name with the requirement index, so renaming an
                // achievement or reordering its requirements leaves saved progress under keys that
                // are no longer read.
                RequirementInfo info = achievement.mpRequirements[j];

                // Restore saved progress; default to 0 if nothing is in PlayerPrefs yet
                info.mnCurrentValue = PlayerPrefs.GetInt("Achi_" + achievement.mpAchievement.Name + "_" + j, 0);
            }
        }
    }

    /// <summary>
    /// Saves the progress of every tracked achievement to PlayerPrefs.
    /// </summary>
    public static void SaveAchievements()
    {
        for (int i = 0; i < mpAchievements.Count; i++)
        {
            SaveAchievement(i);
        }
    }

    /// <summary>
    /// Saves the progress of a single achievement to PlayerPrefs.
    /// Each requirement is stored under a key combining the achievement name and requirement index.
    /// </summary>
    /// <param name="achiID">List index of the achievement to save.</param>
    private static void SaveAchievement(int achiID)
    {
        AchievementInfo info = mpAchievements[achiID];
        for (int i = 0; i < info.mpRequirements.Count; i++)
        {
            RequirementInfo req = info.mpRequirements[i];

            // SetInt updates Unity's in-memory store; it reaches disk on PlayerPrefs.Save or a
            // normal application quit.
            PlayerPrefs.SetInt("Achi_" + info.mpAchievement.Name + "_" + i, req.mnCurrentValue);
        }
    }

    #endregion
}
