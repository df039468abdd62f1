using System;
using System.Collections;
using System.IO;
using System.Reflection;
using SA.Android.InAppPurchases;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SA2.Tests
{
    public static class Host
    {
        /// <summary>A fresh install: no objects, a new data folder, the clock at zero, and a new start of the app.</summary>
        public static string Fresh()
        {
            UnityHost.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "sa2-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Application.persistentDataPath = dir;
            GooglePlayDownloader.ExpansionFolder = Path.Combine(dir, "obb");
            GooglePlayDownloader.FetchCount = 0;
            Restart();
            return dir;
        }

        /// <summary>The app ends and starts again on the same data folder: what the game and the plugins keep
        /// in statics starts over (the save is read anew, the player is new, no bundle is open, no room, no test answers).</summary>
        public static void Restart()
        {
            ResourcesMgr.UnloadAll();
            Clear(typeof(ResourcesMgr), "isInitialize");
            Clear(typeof(GameCore), "IsInitialized");
            Clear(typeof(SceneMgr), "currentScene", "asyncScene");
            Clear(typeof(SaveDataMgr), "appData", "userData");
            Clear(typeof(Player), "m_Instance");
            Clear(typeof(AchievementMgr), "isInitialized");
            Clear(typeof(InAppPurchaseMgr), "curProcess", "OnPurchased");
            Clear(typeof(PacketController), "instance", "AcceptInAppBuy");
            Clear(typeof(GooglePlayConnection), "ActionConnectionResultReceived");
            Clear(typeof(GooglePlayManager), "ActionAchievementsLoaded");
            Clear(typeof(AndroidInAppPurchaseManager), "TestPaidAnswer", "ActionBillingSetupFinished", "ActionRetrieveProducsFinished", "ActionProductPurchased", "ActionProductConsumed");
            AndroidInAppPurchaseManager.Prices.Clear();
            PhotonNetwork.Disconnect();
        }

        public static void Clear(Type type, params string[] names)
        {
            foreach (string name in names)
            {
                FieldInfo f = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(null, f.FieldType == typeof(string) ? string.Empty : f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
        }

        /// <summary>The design data read out of its bundle, as the title reads it.</summary>
        public static void LoadData()
        {
            IEnumerator bundle = ResourcesMgr.LoadAssetBundle("defaultdata.telrenix", 0);
            while (bundle.MoveNext())
            {
            }
            SystemDataMgr.Instance.InitializeDefaultData();
            ResourcesMgr.UnloadAssetBundle("defaultdata.telrenix");
        }

        /// <summary>Adds a script as a scene load does: its fields set by the caller before it wakes.</summary>
        public static T Place<T>(string name, Action<T> fields = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            fields?.Invoke(c);
            go.SetActive(true);
            return c;
        }
    }
}
