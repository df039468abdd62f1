/*
 * Unlocks level-based achievements on Google Play (Android) or Game Center (iOS). Init fills a
 * table of achievement ids with the player level each one needs. It then asks the platform which
 * achievements are already earned: earned ones leave the table, and unearned ones whose level is
 * already met are reported at once. After that, OnLevelUp reports and removes every entry whose
 * level is reached, so each id is reported at most once per run. On other platforms the table
 * stays empty and no call reports anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SA2 {
// Dependency: GooglePlayManager, AchievementMgr must be initialized after GooglePlayManager init.
// map of achievements to report, with required levels
public class AchievementMgr
{
    /// <summary>
    /// Maps each achievement id to its minimum level. Entries are removed once reported or found
    /// earned, so what remains is still pending.
    /// </summary>
    static Dictionary<string, int> achievements = new Dictionary<string, int>();

    /// <summary>
    /// Set once the platform load has been started, not when it finishes, so OnLevelUp can run
    /// before earned achievements have been pruned from the table.
    /// </summary>
    static bool isInitialized = false;

    public static void Init() {
        // Repeated calls return here, which keeps the Android load event from being subscribed
        // twice.
        if (isInitialized)
            return;
        Debug.Log("AchievementMgr Init");

        // The table must be filled before the load callbacks run, since they look ids up in it.
        SetAchievements();
        switch (Application.platform) {
        case RuntimePlatform.Android:
            GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
            GooglePlayManager.Instance.LoadAchievements();
            break;
        case RuntimePlatform.IPhonePlayer:
            SA.iOS.GameKit.ISN_GKAchievement.LoadAchievements(delegate(SA.iOS.GameKit.ISN_GKAchievementsResult result) {
                Debug.Log("LoadAchievements successed");
                if (result.IsSucceeded) {
                    // Report markers for earned achievements
                    foreach (SA.iOS.GameKit.ISN_GKAchievement achievement in result.Achievements) {
                        OnLoadAchievements(achievement.Identifier, achievement.PercentComplete);
                    }
                }
                else {
                    Debug.Log("LoadAchievements failed! Code: " + result.Error.Code + " Message: " + result.Error.Message);
                }
            });
            break;
        }
        isInitialized = true;
    }

    static void SetAchievements() {
        // Clear lets a rebuild start from the full list; without it, Add would throw on the first
        // duplicate key.
        achievements.Clear();
        switch (Application.platform) {
        case RuntimePlatform.Android:
            achievements.Add("CgkIu_zijtUdEAIQAg", 10);
            achievements.Add("CgkIu_zijtUdEAIQAw", 50);
            achievements.Add("CgkIu_zijtUdEAIQBA", 100);
            achievements.Add("CgkIu_zijtUdEAIQBQ", 200);
            achievements.Add("CgkIu_zijtUdEAIQBg", 351);
            break;
        case RuntimePlatform.IPhonePlayer:
            achievements.Add("sa2.CgkIu_zijtUdEAIQAg", 10);
            achievements.Add("sa2.CgkIu_zijtUdEAIQAw", 50);
            achievements.Add("sa2.CgkIu_zijtUdEAIQBA", 100);
            achievements.Add("sa2.CgkIu_zijtUdEAIQBQ", 200);
            achievements.Add("sa2.CgkIu_zijtUdEAIQBg", 351);
            break;
        }
    }

    // Public interface
    //
    // Call this function when a user levels up.
    public static void OnLevelUp(int level) {
        // Before Init nothing is reported. Levels reached earlier are caught during the load,
        // which compares against Player.Instance.InitLevel.
        if (!isInitialized)
            return;
        Debug.Log("AchievementMgr OnLevelUp " + level);
        // see if player meets requirements for any new achievements
        // copy dictionary to avoid iterating while changing it.
        Dictionary<string, int> achs = new Dictionary<string, int>(achievements);
        // Example: with the Android table, level 60 reports and removes the 10 and 50 entries,
        // leaving 100, 200 and 351 for later calls.
        foreach (KeyValuePair<string, int> item in achs) {
            // see if achievement is ready to report
            if (level >= item.Value) {
                // report it!
                ReportAchievement(item.Key);
                // don't need to keep reporting it, remove it.
                achievements.Remove(item.Key);
            }
        }
    }

    // report an achievement
    static void ReportAchievement(string id) {
        Debug.Log("AchievementMgr ReportAchievement " + id);
        switch (Application.platform) {
        case RuntimePlatform.Android:
            GooglePlayManager.Instance.UnlockAchievementById(id);
            break;
        case RuntimePlatform.IPhonePlayer:
            SA.iOS.GameKit.ISN_GKAchievement achievement = new SA.iOS.GameKit.ISN_GKAchievement(id);
            achievement.PercentComplete = 100;
            achievement.Report(delegate(SA.Foundation.Templates.SA_Result result) {
                if (result.IsSucceeded) {
                    Debug.Log("Achievement reported");
                }
                else {
                    Debug.Log("Achievement report failed! Code: " + result.Error.Code + " Message: " + result.Error.Message);
                }
            });
            break;
        }
    }

    // Call this to display the achievements screen.
    public static void ShowAchievements() {
        Debug.Log("AchievementMgr ShowAchievements");
        switch (Application.platform) {
        case RuntimePlatform.Android:
            GooglePlayManager.Instance.ShowAchievementsUI();
            break;
        case RuntimePlatform.IPhonePlayer:
            SA.iOS.GameKit.ISN_GKGameCenterViewController viewController = new SA.iOS.GameKit.ISN_GKGameCenterViewController();
            viewController.ViewState = SA.iOS.GameKit.ISN_GKGameCenterViewControllerState.Achievements;
            viewController.Show(null);
            break;
        }
    }

    static void OnAchievementsLoaded(GooglePlayResult result) {    
        Debug.Log("AchievementMgr OnAchievementsLoaded");
        // Unsubscribing before the loop makes this handler run once per Init.
        GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
        foreach (GPAchievement ach in GooglePlayManager.Instance.Achievements) {
            // Current steps are passed where the iOS path passes percent complete, and only a
            // value of exactly 100 counts as already earned.
            OnLoadAchievements(ach.Id, ach.CurrentSteps);
        }
    }

    /// <summary>
    /// Shared by both platform load paths. Ids not in the table are ignored, because ContainsKey
    /// fails and Remove on a missing key does nothing.
    /// </summary>
    static void OnLoadAchievements(string id, float percent) {
        // if they already have the achievement, don't track it anymore
        if (percent == 100f)
            achievements.Remove(id);
        else {
            // only track ones we haven't achieved already
            int level = Player.Instance.InitLevel();
            // Catches levels reached before this run. For example, a level-120 player whose 100
            // entry is not yet earned gets it reported here.
            if (achievements.ContainsKey(id) && level >= achievements[id]) {
                ReportAchievement(id);
                achievements.Remove(id);
            }
        }
    }
}
}
