using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SA2.Tests
{
    /// <summary>A fresh start of the app for each test: no objects, no bundles, a new data folder, the clock at zero.</summary>
    public static class Host
    {
        public static string Fresh()
        {
            UnityHost.Reset();
            ResourcesMgr.UnloadAll();
            ResourcesMgr.isInitialize = false;
            GameCore.IsInitialized = false;
            string dir = Path.Combine(Path.GetTempPath(), "sa2-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Application.persistentDataPath = dir;
            GooglePlayDownloader.ExpansionFolder = Path.Combine(dir, "obb");
            GooglePlayDownloader.FetchCount = 0;
            return dir;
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
