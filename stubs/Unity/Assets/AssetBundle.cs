// Stand-in for Unity's AssetBundle: a folder named after the bundle, one JSON file per asset, read into a new ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // An asset file may name its script ("m_Script": "SA2.SystemData_Localize"), as Unity's asset files do;
        // otherwise the asked type is used.
        const string ScriptKey = "m_Script";

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } },
        };

        readonly string folder;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        AssetBundle(string folder)
        {
            this.folder = folder;
            name = Path.GetFileName(folder);
        }

        /// <summary>
        /// Here the path must name a folder of JSON files. Unity's LoadFromFile opens a bundle
        /// file, and this stub cannot read one: for a file path it logs the error and gives null.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle(path);
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        /// <summary>
        /// The same asset comes back on each call until the bundle is unloaded. A missing asset, or one
        /// that is not of the asked type, gives null.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            if (loaded.TryGetValue(name, out asset) && asset)
            {
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            string file = Path.Combine(folder, name + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = doc.RootElement;
                Type assetType = type;
                JsonElement script;
                if (root.TryGetProperty(ScriptKey, out script))
                {
                    assetType = FindType(script.GetString());
                }
                // Only ScriptableObject assets can be read here; asking for a prefab, texture or
                // other asset type gives null, whereas Unity's bundles also return those.
                if (assetType == null || assetType.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(assetType) || !type.IsAssignableFrom(assetType))
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(assetType);
                so.name = name;
                foreach (FieldInfo field in SerializedFields(assetType))
                {
                    JsonElement value;
                    if (root.TryGetProperty(field.Name, out value))
                    {
                        field.SetValue(so, value.Deserialize(field.FieldType, options));
                    }
                }
                loaded[name] = so;
                return so;
            }
        }

        /// <summary>
        /// Drops the bundle's cache; with unloadAllLoadedObjects the assets read from it are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            loaded.Clear();
            DestroyImmediate(this);
        }

        static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        // What Unity serializes: public fields and [SerializeField] ones, not [NonSerialized], never properties.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly instance fields pass this test and are filled from the JSON, unlike
                    // Unity, which does not serialize readonly fields.
                    if (!field.IsNotSerialized && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null))
                    {
                        yield return field;
                    }
                }
            }
        }

        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            foreach (FieldInfo field in SerializedFields(info.Type))
            {
                FieldInfo f = field;
                JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                property.Get = f.GetValue;
                property.Set = f.SetValue;
                info.Properties.Add(property);
            }
        }
    }
}
