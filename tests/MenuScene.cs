using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SA.Android.InAppPurchases;
using UnityEngine;

namespace SA2.Tests
{
    /// <summary>
    /// What the "MainMenu" scene holds, built in code: a HudMainMenuMng with its HUD states as
    /// children (the first one shown first), each inspector field of a widget, button, grid or
    /// prefab given its own object, the states' references to each other joined, and the camp's
    /// manager (its scene is not run here) with its animation FSM and character spawner.
    /// </summary>
    public static class MenuScene
    {
        // Prefabs the screens instantiate, by field name: the component the code reads from them.
        static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
        {
            { "m_resItemBox", typeof(UICom_ItemBox) },
            { "m_resQuestBox", typeof(UICom_QuestBox) },
            { "m_resRewardBox", typeof(UICom_RewardBox) },
            { "m_resContainerItem", typeof(UICom_RewardContainer) },
            { "m_resContainerContext", typeof(UICom_RewardContainer) },
            { "m_resTossInfo", typeof(PlayTossInfo) },
            { "m_resCaption", typeof(PlayTossInfo) },
        };

        // Grids whose cells the screens collect when they wake: the cell and how many.
        static readonly Dictionary<string, KeyValuePair<Type, int>> grids = new Dictionary<string, KeyValuePair<Type, int>>
        {
            { "m_gridStat", new KeyValuePair<Type, int>(typeof(UICom_StatBox), 7) },
            { "m_gridSlot", new KeyValuePair<Type, int>(typeof(UICom_SlotBox), 12) },
            { "m_gridTabs", new KeyValuePair<Type, int>(typeof(HUDEventControlButton), 6) },
            { "m_gridLanguage", new KeyValuePair<Type, int>(typeof(HUDEventControlButton), 13) },
        };

        /// <summary>A fresh start of the player, then the camp's menu scene with the given states, its data loaded.</summary>
        public static HudMainMenuMng Arrive(params Type[] states)
        {
            return Arrive(null, states);
        }

        /// <summary>As Arrive, with what the save holds put there first.</summary>
        public static HudMainMenuMng Arrive(Action saved, params Type[] states)
        {
            Host.Fresh();
            saved?.Invoke();
            // The game core came up at boot, before the camp.
            new GameObject("GameCore").AddComponent<GameCore>().Init();
            HudMainMenuMng mng = Build(states);
            UnityHost.RunFrames(5);
            return mng;
        }

        /// <summary>The player as the next start reads it from the save.</summary>
        public static Player Reload()
        {
            Host.Clear(typeof(Player), "m_Instance");
            Host.Clear(typeof(SaveDataMgr), "userData");
            Player.Instance.Initialize();
            return Player.Instance;
        }

        /// <summary>
        /// The camp character's art: a body per weapon kind, each weapon's mesh for the hand bone,
        /// each armour part skinned to the body.
        /// </summary>
        public static void Wardrobe()
        {
            foreach (SDataItem item in Enum.GetValues(typeof(ItemType)).Cast<ItemType>().SelectMany(t => SystemDataMgr.Instance.ItemMgr.FindByType(t))
                .Where(i => i.Category == ItemCategory.Weapon || i.Category == ItemCategory.Armor).Distinct())
            {
                Resources.Register("Player/" + item.Type + "/Player", UnityHost.CreateAsset("Player", go =>
                    new GameObject("Bip001").transform.parent = go.transform));
                Resources.Register("Item/" + item.Type + "/" + item.Prefab, UnityHost.CreateAsset(item.Prefab, go =>
                {
                    var bone = new GameObject(item.Category == ItemCategory.Weapon ? "Bip001" : "Mesh");
                    bone.transform.parent = go.transform;
                    new GameObject(item.Prefab).transform.parent = bone.transform;
                    if (item.Category == ItemCategory.Armor)
                    {
                        var skin = bone.AddComponent<SkinnedMeshRenderer>();
                        skin.bones = new Transform[0];
                        skin.rootBone = bone.transform.GetChild(0);
                        skin.rootBone.name = "Bip001";
                        skin.sharedMesh = new Mesh();
                    }
                }));
            }
        }

        public static HudMainMenuMng Build(params Type[] states)
        {
            var root = new GameObject("HudMainMenu");
            root.SetActive(false);
            var bind = new GameObject("BindControls").AddComponent<BindingControls>();
            bind.transform.parent = root.transform;
            var mng = root.AddComponent<HudMainMenuMng>();
            mng.m_bindControls = bind;
            Fill(mng, 0);
            var built = new List<HUDState>();
            foreach (Type t in states)
            {
                var go = new GameObject(t.Name);
                go.transform.parent = root.transform;
                var s = (HUDState)go.AddComponent(t);
                Fill(s, 0);
                built.Add(s);
            }
            foreach (HUDState s in built)
            {
                foreach (FieldInfo f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => typeof(HUDState).IsAssignableFrom(f.FieldType)))
                {
                    f.SetValue(s, built.FirstOrDefault(o => o.GetType() == f.FieldType));
                }
            }
            var camp = new GameObject("Camp");
            camp.SetActive(false);
            mng.m_gameMgr = camp.AddComponent<CampMgr>();
            mng.m_gameMgr.m_fsmAnim = new GameObject("CampAnim").AddComponent<PlayMakerFSM>();
            mng.m_gameMgr.playerSpawner = new GameObject("PlayerSpawner").AddComponent<DummyPlayerSpawner>();
            root.SetActive(true);
            return mng;
        }

        public static T State<T>(this HudMng mng) where T : HUDState
        {
            return mng.GetComponentsInChildren<T>(true).First(s => s.GetType() == typeof(T));
        }

        /// <summary>A tap on a button, as NGUI delivers it.</summary>
        public static void Click(Component button)
        {
            Xunit.Assert.True(UICamera.Click(button.gameObject), button.name + " did not take the click");
            UnityHost.RunFrames(2);
        }

        static void Fill(Component c, int depth)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                object v = f.GetValue(c);
                if ((v is UnityEngine.Object o && o) || typeof(HUDState).IsAssignableFrom(t) || typeof(GameMgr).IsAssignableFrom(t))
                {
                    continue;
                }
                if (typeof(Component).IsAssignableFrom(t) && t != typeof(BindingControls))
                {
                    f.SetValue(c, Make(c, f.Name, t, depth));
                }
                else if (t == typeof(GameObject))
                {
                    f.SetValue(c, prefabs.TryGetValue(f.Name, out Type p) ? Prefab(f.Name, p) : Make(c, f.Name, typeof(Transform), depth).gameObject);
                }
                else if (t.IsArray && typeof(Component).IsAssignableFrom(t.GetElementType()))
                {
                    Array a = Array.CreateInstance(t.GetElementType(), 3);
                    for (int i = 0; i < a.Length; ++i)
                    {
                        a.SetValue(Make(c, f.Name + i, t.GetElementType(), depth), i);
                    }
                    f.SetValue(c, a);
                }
            }
        }

        static Component Make(Component owner, string name, Type t, int depth)
        {
            if ((t == typeof(UIButton) || t == typeof(HUDEventControlButton)) && owner.GetComponent(t) != null)
            {
                return owner.GetComponent(t);
            }
            var go = new GameObject(name);
            go.transform.parent = owner.transform;
            if (t == typeof(Transform))
            {
                return go.transform;
            }
            if (typeof(HUDEventControl).IsAssignableFrom(t))
            {
                Button(go);
            }
            if (grids.TryGetValue(name, out var cells))
            {
                for (int i = 0; i < cells.Value; ++i)
                {
                    Make(go.transform, name + i, cells.Key, depth).gameObject.AddComponent<UILabel>();
                }
            }
            if (t == typeof(UIScrollView))
            {
                go.AddComponent<UIPanel>();
            }
            Component comp = go.AddComponent(t);
            if (depth < 3)
            {
                Fill(comp, depth + 1);
            }
            return comp;
        }

        static GameObject Prefab(string name, Type t)
        {
            return UnityHost.CreateAsset(name, go =>
            {
                // The prefab's root is its button.
                Button(go);
                go.AddComponent<HUDEventControlButton>();
                Fill(go.AddComponent(t), 1);
            });
        }

        // What an NGUI button object carries besides the game's control: its sprite, collider,
        // button, click FSM and toggle.
        static void Button(GameObject go)
        {
            go.AddComponent<UISprite>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIButton>();
            go.AddComponent<PlayMakerFSM>();
            go.AddComponent<UIToggle>();
        }
    }
}
