// Stand-in for Android Native's Google Play services: sign-in, achievements and saved games kept in this process.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayResult
{
    public GooglePlayResult(bool isSucceeded, string message)
    {
        IsSucceeded = isSucceeded;
        Message = message;
    }

    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }
}

/// <summary>
/// code 0 is a successful connection.
/// </summary>
public class GooglePlayConnectionResult
{
    public int code;

    public GooglePlayConnectionResult(int code)
    {
        this.code = code;
    }

    public bool IsSuccess
    {
        get { return code == 0; }
    }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    /// <summary>
    /// Sign-in always succeeds.
    /// </summary>
    public void Connect()
    {
        if (ActionConnectionResultReceived != null)
        {
            // Raised before Connect returns, while the plugin reports the result later, once Play
            // answers.
            ActionConnectionResultReceived(new GooglePlayConnectionResult(0));
        }
    }
}

public class GPAchievement
{
    public string Id;
    public int CurrentSteps;

    public GPAchievement(string id)
    {
        Id = id;
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    /// <summary>
    /// The achievements unlocked so far. A plain achievement has no steps, so CurrentSteps stays 0.
    /// </summary>
    public List<GPAchievement> Achievements = new List<GPAchievement>();

    public void LoadAchievements()
    {
        if (ActionAchievementsLoaded != null)
        {
            // Nothing is fetched. Achievements holds only the ids unlocked in this run, while the
            // plugin fills the list from Play, locked achievements included.
            ActionAchievementsLoaded(new GooglePlayResult(true, "Achievements loaded"));
        }
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (Achievements.Find(a => a.Id == achievementId) == null)
        {
            Achievements.Add(new GPAchievement(achievementId));
        }
    }

    /// <summary>
    /// There is no screen to show the list on; AchievementsUIShown says it was asked for.
    /// </summary>
    public bool AchievementsUIShown;

    public void ShowAchievementsUI()
    {
        AchievementsUIShown = true;
    }
}

public class GP_SnapshotMeta
{
    public string Title;

    public GP_SnapshotMeta(string title)
    {
        Title = title;
    }
}

public class GP_Snapshot
{
    internal GP_SnapshotMeta meta;
    public byte[] bytes;

    public GP_Snapshot(GP_SnapshotMeta meta, byte[] bytes)
    {
        this.meta = meta;
        this.bytes = bytes;
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(bool isSucceeded, string message, GP_Snapshot snapshot) : base(isSucceeded, message)
    {
        Snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
}

/// <summary>
/// Snapshots are kept by name; saving under a name that is there replaces it.
/// AvailableGameSaves is filled by LoadAvailableSavedGames.
/// </summary>
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

    private List<GP_Snapshot> snapshots = new List<GP_Snapshot>();

    /// <summary>
    /// Description, cover image and played time are ignored. Only the title and a copy of the data
    /// are kept, and only while this process runs.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime)
    {
        snapshots.RemoveAll(s => s.meta.Title == name);
        GP_Snapshot snapshot = new GP_Snapshot(new GP_SnapshotMeta(name), (byte[])spanshotData.Clone());
        snapshots.Add(snapshot);

        if (ActionGameSaveResult != null)
        {
            ActionGameSaveResult(new GP_SpanshotLoadResult(true, "Snapshot saved", snapshot));
        }
    }

    public void LoadAvailableSavedGames()
    {
        AvailableGameSaves = snapshots.ConvertAll(s => s.meta);

        if (ActionAvailableGameSavesLoaded != null)
        {
            ActionAvailableGameSavesLoaded(new GooglePlayResult(true, "Saved games loaded"));
        }
    }

    public void LoadSpanshotByName(string name)
    {
        GP_Snapshot snapshot = snapshots.Find(s => s.meta.Title == name);
        GP_SpanshotLoadResult result = snapshot != null
            ? new GP_SpanshotLoadResult(true, "Snapshot loaded", snapshot)
            : new GP_SpanshotLoadResult(false, "Snapshot not found: " + name, null);

        if (ActionGameSaveLoaded != null)
        {
            ActionGameSaveLoaded(result);
        }
    }
}
