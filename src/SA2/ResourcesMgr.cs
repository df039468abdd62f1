using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Loads resources by path and counts the loads of each path, so an object stays cached until
    /// UnloadObject has been called as often as it was loaded. Asset bundles are kept by key between
    /// LoadAssetBundle and UnloadAssetBundle.
    /// </summary>
    public static class ResourcesMgr
    {
        /// <summary>
        /// Build version shown on the title screen; set by GameCore.
        /// </summary>
        public static string version = string.Empty;

        /// <summary>
        /// Set by Initialize. Cleared by the game to make the next scene load its data again.
        /// </summary>
        public static bool isInitialize = false;

        private static Dictionary<string, Object> objects = new Dictionary<string, Object>();
        private static Dictionary<string, int> counts = new Dictionary<string, int>();
        private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// The bundles ship with the game, so there is nothing to download or check first.
        /// </summary>
        public static IEnumerator Initialize()
        {
            isInitialize = true;
            yield break;
        }

        #region AssetBundle
        /// <summary>
        /// Opens the bundle named key from the game's data folder; a bundle already open is kept.
        /// The bundles ship with this build, so the version picks no other copy. The load takes one
        /// frame.
        /// </summary>
        public static IEnumerator LoadAssetBundle(string key, int version)
        {
            if (bundles.ContainsKey(key))
            {
                yield break;
            }
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, key));
            if (bundle == null)
            {
                Debug.LogError("Cant load AssetBundle " + key);
                yield break;
            }
            bundles.Add(key, bundle);
            yield return null;
        }

        /// <summary>
        /// Returns the named asset of an open bundle, or null when the bundle is not open or lacks
        /// the asset.
        /// </summary>
        public static Object GetAssetBundle(string key, string assetName)
        {
            AssetBundle bundle;
            if (bundles.TryGetValue(key, out bundle))
            {
                return bundle.LoadAsset(assetName);
            }
            Debug.LogError("Cant find AssetBundle " + key);
            return null;
        }

        /// <summary>
        /// Closes the bundle. Objects already read from it stay usable.
        /// </summary>
        public static void UnloadAssetBundle(string key)
        {
            AssetBundle bundle;
            if (bundles.TryGetValue(key, out bundle))
            {
                bundle.Unload(false);
                bundles.Remove(key);
            }
        }
        #endregion

        #region Resources
        public static GameObject LoadGameObject(string path)
        {
            return Load<GameObject>(path);
        }

        public static Texture LoadTexture(string path)
        {
            return Load<Texture>(path);
        }

        public static Material LoadMaterial(string path)
        {
            return Load<Material>(path);
        }

        /// <summary>
        /// A failed load is not counted, so it needs no UnloadObject.
        /// </summary>
        private static T Load<T>(string path) where T : Object
        {
            Object obj;
            if (objects.TryGetValue(path, out obj) == false)
            {
                obj = Resources.Load<T>(path);
                if (obj == null)
                {
                    return null;
                }
                objects.Add(path, obj);
                counts.Add(path, 0);
            }
            counts[path]++;
            return obj as T;
        }

        /// <summary>
        /// Releases one load of path; the last release drops the object from the cache. An unknown
        /// path is ignored.
        /// </summary>
        public static void UnloadObject(string path)
        {
            int count;
            if (counts.TryGetValue(path, out count) == false)
            {
                return;
            }
            if (count > 1)
            {
                counts[path] = count - 1;
                return;
            }
            Object obj = objects[path];
            objects.Remove(path);
            counts.Remove(path);
            // Unity refuses to unload a GameObject by itself; prefabs go with UnloadUnusedAssets.
            if (!(obj is GameObject))
            {
                Resources.UnloadAsset(obj);
            }
        }

        /// <summary>
        /// Drops every cached object and closes every bundle.
        /// </summary>
        public static void UnloadAll()
        {
            foreach (AssetBundle bundle in bundles.Values)
            {
                bundle.Unload(false);
            }
            bundles.Clear();
            objects.Clear();
            counts.Clear();
            Resources.UnloadUnusedAssets();
        }
        #endregion
    }
}
