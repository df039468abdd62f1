// Stand-in for Unity's Resources: assets the host registered by path; art nobody registered comes back as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>Set by the host: the asset found at a Resources path, e.g. a prefab made with UnityHost.CreateAsset.</summary>
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// A registered asset of the asked type, else for art (prefabs, textures, materials, sprites) a blank
        /// one named after the path, the same object until it is unloaded; anything else gives null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && asset)
            {
                return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            }
            if (!IsArt(systemTypeInstance))
            {
                return null;
            }
            string key = systemTypeInstance.FullName + ":" + path;
            if (!placeholders.TryGetValue(key, out asset) || !asset)
            {
                asset = Placeholder(Path.GetFileName(path), systemTypeInstance);
                placeholders[key] = asset;
            }
            return asset;
        }

        static bool IsArt(Type type)
        {
            return type == typeof(GameObject) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Material) || type == typeof(Sprite);
        }

        static Object Placeholder(string name, Type type)
        {
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = UnityHost.CreateAsset(name);
            }
            else if (type == typeof(Texture2D))
            {
                asset = new Texture2D(0, 0, TextureFormat.RGB24, false);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }

        /// <summary>Forgets a loaded placeholder, so the next Load makes a new one. Registered assets stay.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in placeholders.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToArray())
            {
                placeholders.Remove(key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            placeholders.Clear();
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        /// <summary>Every object of the type in the loaded scenes, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go is T self)
                {
                    found.Add(self);
                }
                found.AddRange(go.components.OfType<T>().Where(c => c));
            }
            return found.ToArray();
        }
    }
}
