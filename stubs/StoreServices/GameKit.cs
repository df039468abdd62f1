// Stand-in for iOS Native's GameKit: sign-in, achievements kept in this process, and saved games that hold nothing.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;

namespace SA.iOS.GameKit
{
    public enum ISN_GKGameCenterViewControllerState
    {
        Achievements
    }

    public class ISN_GKLocalPlayer
    {
        private static ISN_GKLocalPlayer localPlayer = new ISN_GKLocalPlayer();

        /// <summary>
        /// Fixed values here, where the real ones come from the signed-in Game Center account.
        /// </summary>
        public string PlayerID = "G:0000000001";
        public string Alias = "Player";
        public string DisplayName = "Player";

        public static ISN_GKLocalPlayer LocalPlayer
        {
            get { return localPlayer; }
        }

        /// <summary>
        /// Sign-in always succeeds.
        /// </summary>
        public static void Authenticate(Action<SA_Result> callback)
        {
            // The callback runs before Authenticate returns, while the real call answers later,
            // once Game Center replies.
            callback(new SA_Result());
        }

        /// <summary>
        /// Nothing saves game data here, so there is none to load.
        /// </summary>
        public static void LoadGameData(ISN_GKSavedGame save, Action<ISN_GKSavedGameLoadResult> callback)
        {
            callback(new ISN_GKSavedGameLoadResult(new SA_Error(1, "No saved game data named " + save.Name)));
        }
    }

    public class ISN_GKSavedGame
    {
        public string Name;
        public DateTime ModificationDate;
    }

    public class ISN_GKSavedGameFetchResult : SA_Result
    {
        public List<ISN_GKSavedGame> SavedGames = new List<ISN_GKSavedGame>();
    }

    public class ISN_GKSavedGameLoadResult : SA_Result
    {
        public ISN_GKSavedGameLoadResult(SA_Error error) : base(error)
        {
        }

        public byte[] BytesArrayData { get; private set; }
    }

    public class ISN_GKSavedGameSaveResult : SA_Result
    {
    }

    public class ISN_GKAchievementsResult : SA_Result
    {
        public ISN_GKAchievementsResult(List<ISN_GKAchievement> achievements)
        {
            Achievements = achievements;
        }

        public List<ISN_GKAchievement> Achievements { get; private set; }
    }

    /// <summary>
    /// A reported percent is kept by identifier and never goes down.
    /// </summary>
    public class ISN_GKAchievement
    {
        /// <summary>
        /// Kept only in this process and lost when it ends, while Game Center stores progress on
        /// its servers.
        /// </summary>
        private static Dictionary<string, float> reported = new Dictionary<string, float>();

        public float PercentComplete;

        public ISN_GKAchievement(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; private set; }

        public static void LoadAchievements(Action<ISN_GKAchievementsResult> callback)
        {
            List<ISN_GKAchievement> list = new List<ISN_GKAchievement>();
            foreach (KeyValuePair<string, float> pair in reported)
            {
                list.Add(new ISN_GKAchievement(pair.Key) { PercentComplete = pair.Value });
            }
            callback(new ISN_GKAchievementsResult(list));
        }

        public void Report(Action<SA_Result> callback)
        {
            float percent;
            if (!reported.TryGetValue(Identifier, out percent) || percent < PercentComplete)
            {
                reported[Identifier] = PercentComplete;
            }
            callback(new SA_Result());
        }
    }

    /// <summary>
    /// There is no screen: Show closes at once.
    /// </summary>
    public class ISN_GKGameCenterViewController
    {
        public ISN_GKGameCenterViewControllerState ViewState;

        public void Show(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
