/*
 * Builds quest levels, the camp and the stage HUD in code and drives them frame by frame through
 * UnityHost. The tests check loading, ending, revive, pause, combos, potions, triggers, music,
 * pooling and render settings. Boot prepares a fresh save, the tables, the English localize table,
 * GameCore and the player. Quest then registers scene builders so SceneMgr's loading path builds
 * StageLoading, the stage HUD and Level's scene, and returns the placed manager. Fill supplies HUD
 * scripts with child widgets by reflection, Branches adds the animator transitions the combos
 * need, and RunUntil, Press, Attack and Click advance frames while feeding input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SA2.Tests
{
    /// <summary>A quest level as its scenes hold it: the manager, spawners, camera and the stage HUD, built in code.</summary>
    public class StageTests
    {
        /// <summary>
        /// Part fills a new part only when its type is declared in this assembly, so engine and
        /// library widgets stay as they were added.
        /// </summary>
        static readonly Assembly Game = typeof(GameMgr).Assembly;

        /// <summary>The player after Title: a fresh save, the tables read from the shipped bundles, GameCore up.</summary>
        static void Boot(Action saved = null)
        {
            Host.Fresh();
            // saved runs after the folder is wiped and before the tables load. It can therefore
            // write application data that this start then reads, as the camp test does with its
            // graphics options.
            saved?.Invoke();
            Host.LoadData();
            // The bundle's load coroutine is stepped to its end at once through Run; the localize
            // table is then taken from the bundle before it is unloaded.
            Run(ResourcesMgr.LoadAssetBundle("localize.en", 0));
            var local = (SystemData_Localize)ResourcesMgr.GetAssetBundle("localize.en", "SystemData_Localize_EN");
            SystemDataMgr.Instance.LocalizeMgr.Initialize(local.data);
            ResourcesMgr.UnloadAssetBundle("localize.en");
            GameCore.optionLanguage = GameLanguage.EN;
            GameCore.OptionBGM = GameCore.OptionSFX = 1f;
            // A GameCore object is placed and initialized before Player.Initialize, so the player
            // starts with GameCore already up.
            new GameObject("GameCore").AddComponent<GameCore>().Init();
            Player.Instance.Initialize();
            // Logging is switched on so lines such as "set game process ..." reach UnityHost.Log,
            // which the first quest test reads.
            Debug.unityLogger.logEnabled = true;
        }

        /// <summary>
        /// Steps a coroutine synchronously. Each yielded IEnumerator is run to its end before the
        /// outer one continues, and any other yielded value is passed over at once, so no frame
        /// time goes by.
        /// </summary>
        static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    Run(inner);
                }
            }
        }

        /// <summary>Points each empty inspector field of a HUD script at what the scene would hold there: a child with
        /// that widget or control (lists and arrays get eight).</summary>
        static T Fill<T>(T c, int depth = 0) where T : Component
        {
            // Only public instance fields are visited. A single field is filled when it is null or
            // a destroyed Unity object; arrays and List<T> fields are filled when null or empty.
            // Each part is a child named after its field, with the index appended for collection
            // entries, for example m_listSpriteCombos0 to m_listSpriteCombos7.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                object v = f.GetValue(c);
                // The pattern uses Unity's bool conversion, so a destroyed object counts as empty
                // and is replaced.
                if (IsPart(t) && !(v is UnityEngine.Object o && o))
                {
                    f.SetValue(c, Part(c, f.Name, t, depth));
                }
                else if (t.IsArray && IsPart(t.GetElementType()) && (v == null || ((Array)v).Length == 0))
                {
                    // Collections always get eight entries; the prompt tests read only the ones
                    // the game switches on.
                    Array a = Array.CreateInstance(t.GetElementType(), 8);
                    for (int i = 0; i < 8; i++)
                    {
                        a.SetValue(Part(c, f.Name + i, t.GetElementType(), depth), i);
                    }
                    f.SetValue(c, a);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsPart(t.GetGenericArguments()[0])
                    && (v == null || ((IList)v).Count == 0))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < 8; i++)
                    {
                        list.Add(Part(c, f.Name + i, t.GetGenericArguments()[0], depth));
                    }
                    f.SetValue(c, list);
                }
            }
            return c;
        }

        /// <summary>
        /// A type counts as a part when it is a concrete Component and not a HUD state,
        /// MoveController, HudMng or GameMgr. Fill therefore never creates managers, characters or
        /// other states as children; StageHud and Level build those instead.
        /// </summary>
        static bool IsPart(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(HUDState).IsAssignableFrom(t)
                && !typeof(MoveController).IsAssignableFrom(t) && !typeof(HudMng).IsAssignableFrom(t) && !typeof(GameMgr).IsAssignableFrom(t);
        }

        /// <summary>
        /// A Transform cannot be added with AddComponent, so a Transform field gets the new child's
        /// own transform. Fill at depth 0 makes parts that are filled at depth 1, their parts are
        /// filled at depth 2, and parts made there get no Fill. This stops widgets that hold each
        /// other after three levels.
        /// </summary>
        static Component Part(Component owner, string name, Type t, int depth)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            Component p = t == typeof(Transform) ? go.transform : go.AddComponent(t);
            if (depth < 2 && t.Assembly == Game)
            {
                Fill(p, depth + 1);
            }
            return p;
        }

        /// <summary>
        /// The asset is named after the last path segment, so "Entity/DropItem" gives "DropItem".
        /// It is registered under the full path so that Resources.Load finds it there.
        /// </summary>
        static GameObject Prefab(string path, Action<GameObject> build)
        {
            GameObject asset = UnityHost.CreateAsset(path.Substring(path.LastIndexOf('/') + 1), build);
            Resources.Register(path, asset);
            return asset;
        }

        /// <summary>The art of the player's equipped items: the weapon's mesh for the hand bone, armour skinned to the body.</summary>
        static void Wardrobe(params int[] more)
        {
            // Extra indexes come first, such as the 30001 that Level passes, and then every
            // equipped item's index, so items both worn and handed out get art.
            var items = new List<int>(more);
            Player.Instance.InvenMgr.GetEquippedItems().ForEach(e => items.Add(e.item_index));
            foreach (int index in items)
            {
                SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(index);
                // Registered at Item/Type/Prefab, a path built from the item's table row.
                Resources.Register("Item/" + item.Type + "/" + item.Prefab, UnityHost.CreateAsset(item.Prefab, go =>
                {
                    // Weapons get a Weapon_R root and other items a Bip001 root. Each root holds
                    // an empty object named after the prefab, which the tests then find with
                    // FindRecursively, as with Novice_Upper.
                    var root = new GameObject(item.Category == ItemCategory.Weapon ? "Weapon_R" : "Bip001");
                    root.transform.SetParent(go.transform, false);
                    new GameObject(item.Prefab).transform.SetParent(root.transform, false);
                    if (item.Category == ItemCategory.Weapon)
                    {
                        return;
                    }
                    // Armour also gets a SkinnedMeshRenderer with no bones, the Bip001 root as its
                    // root bone and an empty mesh.
                    var skin = new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>();
                    skin.transform.SetParent(go.transform, false);
                    skin.bones = new Transform[0];
                    skin.rootBone = root.transform;
                    skin.sharedMesh = new Mesh();
                }));
            }
        }

        /// <summary>Scene "HUD_TypeDefault": the stage HUD manager and its states.</summary>
        static HudStageMng StageHud()
        {
            var root = new GameObject("HUD");
            // The root stays inactive while the states and fields are built, so no component on it
            // wakes half-filled; it is switched on only at the end.
            root.SetActive(false);
            var hud = root.AddComponent<HudStageMng>();
            // The three states are filled before the manager. Each sits in a child named after its
            // type.
            foreach (Type t in new[] { typeof(HUDState_StagePlay), typeof(HUDState_StagePause), typeof(HUDState_StageRevive) })
            {
                var state = new GameObject(t.Name);
                state.transform.SetParent(root.transform, false);
                Fill((HUDState)state.AddComponent(t));
            }
            Fill(hud);
            // One TossInfo asset serves as both the toss and the caption resource, and the play
            // state is given the same one.
            hud.m_resTossInfo = hud.m_resCaption = UnityHost.CreateAsset("TossInfo", go => Fill(go.AddComponent<PlayTossInfo>()));
            HUDState_StagePlay play = root.GetComponentInChildren<HUDState_StagePlay>(true);
            play.m_resTossInfo = hud.m_resTossInfo;
            // The encounter FSM gets two states. The wait state is entered now and moves on
            // Event_Encounter to the ready state, whose ReadyGo action sends EventReadyGo to the
            // play state on its first update.
            var ready = new HutongGames.PlayMaker.FsmState(play.m_fsmEncounter.Fsm, new ReadyGo { to = play.gameObject });
            var wait = new HutongGames.PlayMaker.FsmState(play.m_fsmEncounter.Fsm);
            wait.AddTransition("Event_Encounter", ready);
            wait.Enter();
            foreach (InControl.TouchManager touch in root.GetComponentsInChildren<InControl.TouchManager>(true))
            {
                new GameObject("Controls").transform.SetParent(touch.transform, false);
            }
            root.SetActive(true);
            return hud;
        }

        /// <summary>The encounter FSM's last step: once the intro has played, it tells the HUD to go.</summary>
        class ReadyGo : HutongGames.PlayMaker.FsmStateAction
        {
            /// <summary>
            /// The play state's object, set by StageHud; SendMessage reaches every script on it.
            /// </summary>
            public GameObject to;

            /// <summary>
            /// Finish ends the action after one send, so the message is not repeated on later
            /// updates.
            /// </summary>
            public override void OnUpdate()
            {
                to.SendMessage("EventReadyGo");
                Finish();
            }
        }

        /// <summary>A quest level: camera, the player's spawner, a key mother with one ghoul, the exit and the manager.</summary>
        static T Level<T>(Action<T> fields = null) where T : SinglePlayMgr
        {
            // The HUD scene is registered here, so any scene that builds a level gets StageHud
            // when it asks for HUD_TypeDefault.
            UnityHost.SceneBuilders["HUD_TypeDefault"] = () => StageHud();
            CombatScene.PlayerPrefab("Blade", typeof(BladePlayerAnimation));
            GameObject player = Resources.Load<GameObject>("Player/Blade/Player");
            player.AddComponent<DecayOnDie>().dissolveMaterial = Resources.Load<Material>("Material/Dissolve");
            // The player's animator gets an exit from Encounter to Neutral with no parameter at
            // exit time 1, and then the combo branches.
            Branches(player.GetComponentInChildren<Animator>().runtimeAnimatorController
                .Transition("Base Layer.Encounter", "Base Layer.Neutral", null, 0, 1f));
            Prefab("AffectEffect/Recover_HP", go =>
            {
                go.AddComponent<HPOrbs>();
                new GameObject("Orb").AddComponent<Orb>().transform.SetParent(go.transform, false);
            });
            Prefab("Entity/DropItem", go => go.AddComponent<DropItem>());
            CombatScene.Level();
            Wardrobe(30001);
            var ps = new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
            var mother = new GameObject("Mother");
            // The mother stays inactive until its spawner has a monster index and prefab, so it
            // wakes with both already set.
            mother.SetActive(false);
            Mother m = mother.AddComponent<Mother>();
            // All six message lists are given the same empty array.
            m.OnIdleMessage = m.OnAttackMessage = m.OnSpawnedSummonMessage = m.OnSpawnedHelpMessage = m.OnSpawnedDieMessage = m.OnDieMessage = new ComponentBinding[0];
            m.transform.position = new Vector3(0f, 0f, 20f);
            var sp = new GameObject("Spawner");
            sp.transform.SetParent(mother.transform, false);
            MonsterSpawner ms = sp.AddComponent<MonsterSpawner>();
            ms.monsterIndex = 10001;
            ms.prefab = CombatScene.MonsterPrefab("Ghoul");
            ms.prefab.AddComponent<PhotonView>();
            mother.SetActive(true);
            var end = new GameObject("EndPoint").AddComponent<EndPoint>();
            end.gameObject.AddComponent<BoxCollider>();
            end.transform.position = new Vector3(0f, 0f, 5f);
            // The manager is placed last. Its spawner, end point and single key mother are set
            // before fields runs, so a test's fields action can reach them, as training does with
            // sparing.
            return Host.Place<T>("GameMgr", g =>
            {
                g.playerSpawner = ps;
                g.endPoint = end;
                g.keyMothers = new[] { m };
                fields?.Invoke(g);
            });
        }

        /// <summary>
        /// The message joins every logged exception, one per line, so a failure shows what was
        /// thrown and not just a count.
        /// </summary>
        static void NoFaults()
        {
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        /// <summary>
        /// Returns the first active object of type T, or null when there is none.
        /// </summary>
        static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>The quest menu's start: the quest saved, then "StageLoading" and on to the quest's scene.</summary>
        static T Quest<T>(int quest, Action<T> fields = null) where T : SinglePlayMgr
        {
            Boot();
            // StageLoading and cleanup are both built as a bare loading HUD.
            UnityHost.SceneBuilders["StageLoading"] = () => new GameObject("Loading").AddComponent<HudLoadingMng>();
            UnityHost.SceneBuilders["cleanup"] = () => new GameObject("Loading").AddComponent<HudLoadingMng>();
            string scene = SystemDataMgr.Instance.QuestMgr.Find(quest).Scene;
            // The scene name comes from the quest's table row, so one builder covers whichever
            // scene the quest uses.
            UnityHost.SceneBuilders[scene] = () => Level(fields);
            Player.Instance.WriteCurrentQuestInfo(quest);
            SceneMgr.LoadAsyncAddScene("StageLoading", scene);
            // Six frames carry the load through StageLoading into the quest scene; the assert then
            // checks that it arrived.
            UnityHost.RunFrames(6);
            Assert.Equal(scene, SceneMgr.CurrentScene);
            return Find<T>();
        }

        /// <summary>
        /// Advances one frame at a time, counting 1/30 s per frame, until done is true. done is
        /// checked first, so a condition that already holds runs no frame. The test fails with
        /// "timed out" once the counted time reaches seconds; for example, 10 allows about 300
        /// frames.
        /// </summary>
        static void RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0f; !done(); t += 1f / 30f)
            {
                Assert.True(t < seconds, "timed out");
                UnityHost.Frame();
            }
        }

        /// <summary>
        /// Holds the key for exactly one frame, then gives two more frames for the game to act on
        /// it.
        /// </summary>
        static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            UnityHost.Frame();
            Input.SetKey(key, false);
            UnityHost.RunFrames(2);
        }

        /// <summary>The blade's other branches: Attack2 finishes chain 1 from its second or third hit and starts
        /// chain 2, which Attack2 or Attack1 finishes from its second hit.</summary>
        static void Branches(RuntimeAnimatorController c)
        {
            // States are named Attack_0 plus chain and hit, so a + "1_2" is Attack_01_2, the
            // second hit of chain 1. Transitions test the Command parameter against each command's
            // integer value.
            const string a = "Base Layer.Attack.Attack_0";
            int one = (int)Command.Attack1, two = (int)Command.Attack2;
            // Each branch out of a hit waits until 0.7 of that hit has played; the step from
            // Neutral into 2_1 is given no exit time here.
            c.Transition(a + "1_2", a + "1_5", "Command", two, 0.7f).Transition(a + "1_3", a + "1_5", "Command", two, 0.7f)
                .Transition("Base Layer.Neutral", a + "2_1", "Command", two).Transition(a + "2_1", a + "2_2", "Command", two, 0.7f)
                .Transition(a + "2_2", a + "2_3", "Command", two, 0.7f).Transition(a + "2_2", a + "2_4", "Command", one, 0.7f);
            // Each added state returns to Neutral with no condition at its end, so the next combo
            // starts from neutral.
            foreach (string s in new[] { "1_5", "2_1", "2_2", "2_3", "2_4" })
            {
                c.Transition(a + s, "Base Layer.Neutral", null, 0, 1f);
            }
        }

        /// <summary>From neutral, presses the attack keys (1: Attack1, 2: Attack2) in turn, each once the last one's
        /// attack has begun and opened its input window.</summary>
        static void Attack(PlayerController p, IEnumerable<Command> combo)
        {
            // Waits up to 3 s for neutral, so a previous combo's last hit has ended first.
            RunUntil(() => p.CharacterAnimation.IsNeutral(), 3f);
            Animator anim = p.GetComponentInChildren<Animator>();
            foreach (Command c in combo)
            {
                // After each press the test waits for the state hash to change from its value
                // before the press, that is, for the attack to begin. It then waits 0.3 s more
                // before the next key.
                int state = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
                Press(c == Command.Attack1 ? KeyCode.Keypad1 : KeyCode.Keypad2);
                RunUntil(() => anim.GetCurrentAnimatorStateInfo(0).fullPathHash != state, 2f);
                UnityHost.RunSeconds(0.3f);
            }
        }

        /// <summary>
        /// Fails if UICamera reports the click was not delivered, then gives two frames for its
        /// handlers.
        /// </summary>
        static void Click(Component button)
        {
            Assert.True(UICamera.Click(button.gameObject));
            UnityHost.RunFrames(2);
        }

        /// <summary>
        /// Quest 1 is played with the profile at level 12. The manager passes Init, Create and
        /// Play, the player wears its equipped art, the HUD shows the quest name and a potion count
        /// of 2, and map music plays. Killing the key mother's monster moves to WaitEnd with the
        /// ending track and then to End. The end point switches on a little over 3 s later, and
        /// Attack1 on it saves a succeeded record for quest 1 and returns to camp.
        /// </summary>
        [Fact]
        public void Quest_level_loads_through_StageLoading_plays_and_ends_in_success_when_the_key_mother_dies()
        {
            QuestMgr gm = Quest<QuestMgr>(1, g => Player.Instance.Level = 12);
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            Assert.Equal(12, gm.LocalPlayer.Level);
            // Takes the last word of each "set game process" log line, so the order of process
            // changes is compared as logged.
            Assert.Equal(new[] { "Init", "Create", "Play" }, UnityHost.Log.FindAll(l => l.Contains("set game process ")).ConvertAll(l => l.Substring(l.LastIndexOf(' ') + 1)));
            Assert.Equal(30000, gm.LocalPlayerSpawner.GetWeaponData().Index);
            Assert.NotNull(Util.FindRecursively(gm.LocalPlayer.CachedTransform, "Novice_Upper"));
            Assert.Equal(Util.LocalizedNameString("QUEST_1"), hud.m_labelQuestName.text);
            // The HUD shows 2 here, not the 50 potions the profile owns.
            Assert.Equal("2", hud.m_labelPotionCount.text);
            Assert.Equal("BGM_Map_01", AudioController.GetCurrentMusic().audioID);
            Mother mother = gm.keyMothers[0];
            Assert.Equal(Mother.State.Idle, mother.CurState);

            ((MoveController)mother.GetComponentInChildren<MonsterSpawner>().SpawnedController).KillMySelf();
            Assert.Equal(GameMgr.GameProcess.WaitEnd, gm.CurProcess);
            Assert.Equal("BGM_Ending_01", AudioController.GetCurrentMusic().audioID);
            RunUntil(() => gm.CurProcess == GameMgr.GameProcess.End, 10f);
            Assert.False(gm.endPoint.IsOn);
            UnityHost.RunSeconds(3.1f);
            Assert.True(gm.endPoint.IsOn);

            gm.LocalPlayer.CachedTransform.position = gm.endPoint.transform.position;
            UnityHost.RunFrames(2);
            // The camera has followed the player to the end point and sits between 4 and 7 units
            // from it.
            Assert.InRange(Vector3.Distance(Find<CameraMan>().transform.position, gm.LocalPlayer.CachedTransform.position), 4f, 7f);
            Click(hud.m_controlAttack1);
            Assert.True(SaveDataMgr.LoadUserArrayData("PlayRecorder", out byte[] saved));
            var record = (Player.Recorder)Util.ByteArrayToObject(saved);
            Assert.True(record.succeeded);
            Assert.Equal(1, record.questIndx);
            UnityHost.RunSeconds(7f);
            Assert.Equal("Camp_UI_01", SceneMgr.CurrentScene);
            NoFaults();
        }
    
        /// <summary>
        /// Killing the player plays the ending track. After 6 s the revive state is current, with
        /// its widget shown and one death saved. Revive returns to play with full health and map
        /// music.
        /// </summary>
        [Fact]
        public void Player_death_opens_the_revive_state_and_revive_puts_the_player_back_in_play()
        {
            QuestMgr gm = Quest<QuestMgr>(1);
            HudStageMng hud = Find<HudStageMng>();
            gm.LocalPlayer.KillMySelf();
            Assert.Equal("BGM_Ending_01", AudioController.GetCurrentMusic().audioID);
            UnityHost.RunSeconds(6f);
            var revive = Assert.IsType<HUDState_StageRevive>(hud.GetCurState());
            Assert.True(revive.m_widget.gameObject.activeSelf);
            Assert.True(SaveDataMgr.LoadUserData("UserDiedCount", out int died));
            Assert.Equal(1, died);

            Click(revive.m_btRevive);
            Assert.IsType<HUDState_StagePlay>(hud.GetCurState());
            Assert.True(gm.LocalPlayer.IsAlive);
            Assert.Equal(1f, gm.LocalPlayer.HP.NormalizedHP);
            Assert.Equal("BGM_Map_01", AudioController.GetCurrentMusic().audioID);
            NoFaults();
        }

        /// <summary>
        /// Pause makes the pause state current, sets the time scale to 0 and holds PlayTime still
        /// over ten frames; resume restores play and scale 1. Retry, after the mother is attacked
        /// and the player is moved and hurt, puts the mother back to idle, the player at the
        /// spawner with full health and the monster alive. Exit reaches camp within 15 frames.
        /// </summary>
        [Fact]
        public void Pause_stops_the_clock_and_resume_retry_and_exit_do_their_work()
        {
            QuestMgr gm = Quest<QuestMgr>(1);
            HudStageMng hud = Find<HudStageMng>();
            HUDState_StagePlay play = Find<HUDState_StagePlay>();
            HUDState_StagePause pause = Find<HUDState_StagePause>();

            Click(play.m_controlPause);
            Assert.Same(pause, hud.GetCurState());
            Assert.Equal(GameMgr.GameProcess.Pause, gm.CurProcess);
            Assert.Equal(0f, Time.timeScale);
            float time = gm.PlayTime;
            UnityHost.RunFrames(10);
            Assert.Equal(time, gm.PlayTime);

            Click(pause.m_btResume);
            Assert.Same(play, hud.GetCurState());
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            Assert.Equal(1f, Time.timeScale);

            Mother mother = gm.keyMothers[0];
            mother.OnAttack();
            gm.LocalPlayer.CachedTransform.position = new Vector3(3f, 0f, -0.5f);
            gm.LocalPlayer.HP.SetHealth(gm.LocalPlayer.HP.maxHealth / 2f);
            Click(play.m_controlPause);
            Click(pause.m_btRetry);
            Assert.Same(play, hud.GetCurState());
            Assert.Equal(Mother.State.Idle, mother.CurState);
            Assert.Equal(gm.playerSpawner.transform.position, gm.LocalPlayer.CachedTransform.position);
            Assert.Equal(1f, gm.LocalPlayer.HP.NormalizedHP);
            Assert.True(mother.GetComponentInChildren<MonsterSpawner>().SpawnedController.IsAlive);

            Click(play.m_controlPause);
            Click(pause.m_btExit);
            UnityHost.RunFrames(15);
            Assert.Equal("Camp_UI_01", SceneMgr.CurrentScene);
            NoFaults();
        }
    
        [Fact]
        public void Camp_dresses_the_character_in_the_equipped_items_plays_its_music_and_adds_the_main_menu()
        {
            // Low graphics, the lowest resolution, half textures and 60 fps, saved at an earlier start.
            Boot(() =>
            {
                SaveDataMgr.WriteApplicationData("GraphicsLevel", (int)GraphicsLevel.Low);
                SaveDataMgr.WriteApplicationData("ResolutionLevel", 0);
                SaveDataMgr.WriteApplicationData("TextureLevel", true);
                SaveDataMgr.WriteApplicationData("FrameRate", 60);
                SaveDataMgr.SaveApplicationData();
                Host.Restart();
            });
            var loaded = new List<string>();
            // Every loaded scene name is recorded in order, so the MainMenu load that the camp
            // adds can be checked.
            UnityHost.SceneLoaded += loaded.Add;
            UnityHost.SceneBuilders["cleanup"] = () => new GameObject("Loading").AddComponent<HudLoadingMng>();
            UnityHost.SceneBuilders["Camp_UI_01"] = () =>
            {
                CombatScene.PlayerPrefab("Blade", typeof(BladePlayerAnimation));
                Wardrobe();
                Camera cam = CombatScene.Level().GetComponent<Camera>();
                cam.gameObject.AddComponent<RFX1_DistortionAndBloom>();
                new GameObject("Shadow").AddComponent<taecg.tools.mobileFastShadow.MobileFastShadow>();
                var spawner = new GameObject("PlayerSpawner").AddComponent<DummyPlayerSpawner>();
                Host.Place<CampMgr>("CampMgr", c =>
                {
                    c.playerSpawner = spawner;
                    c.m_cam = cam;
                    c.defaultBGM = new BGM_Priority("BGM_Camp_01", 0);
                });
            };
            SceneMgr.LoadAsyncAddScene("cleanup", "Camp_UI_01");
            UnityHost.RunFrames(5);

            Assert.Equal(new[] { "cleanup", "Camp_UI_01", "MainMenu" }, loaded);
            // The camp is driven by its own CampMgr, which reaches Play just as the quest managers
            // do.
            Assert.Equal(GameMgr.GameProcess.Play, Find<CampMgr>().CurProcess);
            PlayerController body = Find<PlayerController>();
            Assert.Equal(Find<DummyPlayerSpawner>().transform.position, body.transform.position);
            Assert.NotNull(Util.FindRecursively(body.transform, "Novice_Upper"));
            Assert.NotNull(Util.FindRecursively(body.transform, "Blade_01(Clone)"));
            Assert.Equal("BGM_Camp_01", AudioController.GetCurrentMusic().audioID);
            // Built at the saved level: no shadow, no distortion; the engine renders as saved.
            Assert.Null(Find<taecg.tools.mobileFastShadow.MobileFastShadow>());
            Assert.Null(Find<RFX1_DistortionAndBloom>());
            // Resolution level 0 shows as 640 by 360, the true texture option as texture limit 1
            // and the saved rate as 60 fps.
            Assert.Equal((640, 360), (Screen.width, Screen.height));
            Assert.Equal(1, QualitySettings.masterTextureLimit);
            Assert.Equal(60, Application.targetFrameRate);
            NoFaults();
        }

        /// <summary>
        /// Level is private, static and generic, so reflection builds Level&lt;TrialMgr&gt; or
        /// Level&lt;FightMgr&gt; for each case. The fields action is typed for TrialMgr, and
        /// Action's contravariance lets it serve FightMgr too, as the cast of the found manager to
        /// TrialMgr requires.
        /// </summary>
        [Theory]
        [InlineData(typeof(TrialMgr))]
        [InlineData(typeof(FightMgr))]
        public void Trial_and_fight_levels_hand_the_player_the_trial_weapon_of_the_round(Type manager)
        {
            Boot();
            UnityHost.SceneBuilders["Stage_Trial_01"] = () => typeof(StageTests).GetMethod(nameof(Level), BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(manager).Invoke(null, new object[] { (Action<TrialMgr>)(t => t.weaponIndex = new[] { 30001, 0, 0, 0 }) });
            // The scene is loaded directly, without StageLoading, and four frames take it to Play.
            SceneManager.LoadScene("Stage_Trial_01");
            UnityHost.RunFrames(4);
            var gm = (TrialMgr)UnityEngine.Object.FindObjectOfType(manager);
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            Assert.Equal(30001, gm.LocalPlayerSpawner.GetWeaponData().Index);
            // The player carries Blade_02(Clone) rather than the Blade_01(Clone) the camp shows
            // for the equipped weapon.
            Assert.NotNull(Util.FindRecursively(gm.LocalPlayer.CachedTransform, "Blade_02(Clone)"));
            NoFaults();
        }

        /// <summary>
        /// No tip is shown at the start; 3.1 s in, a toss under gridTossTop contains the localized
        /// DIALOGUE_1_1.
        /// </summary>
        [Fact]
        public void Prologue_shows_its_start_tip_three_seconds_into_play()
        {
            PrologueMgr gm = Quest<PrologueMgr>(1, p => p.startGameTip_Localkey = "DIALOGUE_1_1");
            Assert.Equal(0, HudMng.gridTossTop.transform.childCount);
            UnityHost.RunSeconds(3.1f);
            PlayTossInfo tip = HudMng.gridTossTop.GetComponentInChildren<PlayTossInfo>();
            Assert.Contains(Util.LocalizedContentsString("DIALOGUE_1_1"), tip.m_labelTossInfo.text);
            NoFaults();
        }

        /// <summary>
        /// The prompt is read from the active combo sprites, whose sprite names parse as Command
        /// values. Struck with a wrong last blow, it gives no super combo and the last prompt
        /// sprite stays shown. The right prompt then gives the super combo, empties its gauge and
        /// hides every prompt sprite while keeping the container shown.
        /// </summary>
        [Fact]
        public void Prompted_combo_struck_through_the_attack_keys_lands_a_super_combo_and_a_wrong_last_blow_fails_it()
        {
            QuestMgr gm = Quest<QuestMgr>(1);
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            PlayerController p = gm.LocalPlayer;
            Command[] prompt = hud.m_listSpriteCombos.Where(s => s.gameObject.activeSelf).Select(s => Enum.Parse<Command>(s.spriteName)).ToArray();
            Command[] wrong = (Command[])prompt.Clone();
            // Only the last blow is flipped between Attack1 and Attack2; for example, Attack1,
            // Attack1, Attack2 becomes Attack1, Attack1, Attack1.
            wrong[wrong.Length - 1] = wrong[wrong.Length - 1] == Command.Attack1 ? Command.Attack2 : Command.Attack1;

            Attack(p, wrong);
            Assert.False(p.IsSuperCombo());
            Assert.True(hud.m_listSpriteCombos[prompt.Length - 1].gameObject.activeSelf);
            Attack(p, prompt);
            Assert.True(p.IsSuperCombo());
            Assert.Equal(0f, p.Status.NormalizeSuperCombo);
            Assert.All(hud.m_listSpriteCombos, s => Assert.False(s.gameObject.activeSelf));
            Assert.True(hud.m_containerCombos.gameObject.activeSelf);
            NoFaults();
        }

        /// <summary>
        /// sparing is set to the level's key mother. For each blade combo in the table, the
        /// training sprites show that combo while the mother stays idle. After the last combo the
        /// training prompt hides, the combo prompt shows and the mother attacks.
        /// </summary>
        [Fact]
        public void Training_prompts_the_weapons_combos_one_by_one_and_after_the_last_the_sparring_fight_starts()
        {
            TrainingMgr gm = Quest<TrainingMgr>(1, g => g.sparing = g.keyMothers[0]);
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            List<SDataComboAttack> combos = SystemDataMgr.Instance.ComboAttackMgr.Find(ItemType.Blade);
            Assert.True(hud.m_containerTraining.gameObject.activeSelf);
            foreach (SDataComboAttack combo in combos)
            {
                Assert.Equal(combo.Combo.Select(c => c.ToString()), hud.m_listSpriteTrainings.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName));
                Assert.Equal(Mother.State.Idle, gm.sparing.CurState);
                Attack(gm.LocalPlayer, combo.Combo);
            }
            Assert.False(hud.m_containerTraining.gameObject.activeSelf);
            Assert.True(hud.m_listSpriteCombos[0].gameObject.activeSelf);
            Assert.Equal(Mother.State.Attack, gm.sparing.CurState);
            NoFaults();
        }
    
        /// <summary>
        /// At a quarter health and full rage, the HP slider reads 0.25 and the skill shows ready.
        /// KeypadEnter uses a potion: the level count goes from 2 to 1, health is full once the
        /// orbs are gone, and the 50 owned potions are untouched.
        /// </summary>
        [Fact]
        public void Stage_HUD_gauges_follow_the_player_and_a_potion_is_counted_and_heals_through_its_orbs()
        {
            QuestMgr gm = Quest<QuestMgr>(1);
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            PlayerController player = gm.LocalPlayer;
            player.HP.SetHealth(player.HP.maxHealth / 4f);
            player.Rage.FillRage();
            UnityHost.Frame();
            // The third argument compares to three decimal places, since the slider value comes
            // from a float division.
            Assert.Equal(0.25f, hud.m_sliderHp.value, 3);
            Assert.Equal(0f, hud.m_spriteSkillDelay.fillAmount);
            Assert.True(hud.m_particleSkillReady.gameObject.activeSelf);

            UnityHost.RunSeconds(1f);
            Press(KeyCode.KeypadEnter);
            UnityHost.RunSeconds(3f);
            Assert.Equal("1", hud.m_labelPotionCount.text);
            Assert.Equal(1f, player.HP.NormalizedHP);
            Assert.Null(Find<Orb>());
            Assert.Equal(50, Player.Instance.InvenMgr.GetPotionCount());

            // R1 on full rage swaps the ready particle (shown since the rage filled) for the using one.
            Press(KeyCode.Keypad5);
            Assert.False(hud.m_particleSkillReady.gameObject.activeSelf);
            Assert.True(hud.m_particleSkillUsing.gameObject.activeSelf);
            NoFaults();
        }

        /// <summary>
        /// The mother's spawner is switched to monster 10101 with its HUD gauge on. Once the boss
        /// targets the player, the first boss gauge shows its localized name and full HP. Its death
        /// adds gold or drops to the run's record and puts a toss on the HUD.
        /// </summary>
        [Fact]
        public void Boss_gauge_shows_the_boss_and_its_death_drops_its_box_into_the_runs_loot()
        {
            QuestMgr gm = Quest<QuestMgr>(1, g =>
            {
                MonsterSpawner spawner = g.keyMothers[0].GetComponentInChildren<MonsterSpawner>();
                spawner.monsterIndex = 10101;
                spawner.prefab.GetComponent<MonsterController>().showGaugeOnHUD = true;
            });
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            var boss = (MonsterController)gm.keyMothers[0].GetComponentInChildren<MonsterSpawner>().SpawnedController;
            boss.SetTargetController(gm.LocalPlayer);
            UnityHost.Frame();
            BossGauge gauge = hud.m_listBossGauges[0];
            Assert.True(gauge.IsVisiable);
            Assert.Equal(Util.LocalizedNameString("MON_10101"), gauge.m_labelName.text);
            Assert.Equal(1f, gauge.m_sliderHp.value);

            boss.KillMySelf();
            Player.Recorder loot = Player.Instance.PlayRecorder;
            // Gold and drops are summed, so the check holds whichever of the two the box gives.
            RunUntil(() => loot.gold + loot.dicDrops.Count > 0, 10f);
            Assert.NotEqual(0, hud.m_gridToss.transform.childCount);
            NoFaults();
        }
    
        /// <summary>
        /// Places an object with a BoxCollider at x on the x axis; the trigger tests walk into such
        /// boxes by moving the player there.
        /// </summary>
        static T Box<T>(string name, float x) where T : Component
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<BoxCollider>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The triggers sit 10 units apart on the x axis, and walk moves the player onto one and
        /// runs two frames. Dialogue 1 shows the DIALOGUE_1_1 line, the tip shows DIALOGUE_1_2 and
        /// fills rage, and the respawn trigger moves the spawner to x 30. The door's collider is on
        /// while its keeper attacks, goes off once the keeper's monster dies, and stays off after a
        /// reset.
        /// </summary>
        [Fact]
        public void Triggers_show_dialogue_and_tips_move_the_respawn_point_and_the_door_follows_its_keeper()
        {
            Door door = null;
            QuestMgr gm = Quest<QuestMgr>(1, g =>
            {
                Box<ShowDialogTrigger>("Dialogue", 10f).showDialogIndex = 1;
                TipTrigger tip = Box<TipTrigger>("Tip", 20f);
                tip.localKey = "DIALOGUE_1_2";
                tip.fillRage = true;
                Box<RespawnTrigger>("Respawn", 30f);
                door = Box<Door>("Door", -10f);
                // A keeper switched off when the level starts is never handed the door.
                GameObject idle = UnityEngine.Object.Instantiate(g.keyMothers[0].gameObject);
                idle.SetActive(false);
                door.keepers = new[] { g.keyMothers[0], idle.GetComponent<Mother>() };
            });
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            PlayerController player = gm.LocalPlayer;
            Action<float> walk = x =>
            {
                player.CachedTransform.position = new Vector3(x, 0f, 0f);
                UnityHost.RunFrames(2);
            };

            walk(10f);
            Assert.True(hud.m_widgetDialogue.gameObject.activeSelf);
            Assert.Equal(Util.LocalizedContentsString("DIALOGUE_1_1"), hud.m_labelDialogue.text);
            walk(20f);
            Assert.Contains(Util.LocalizedContentsString("DIALOGUE_1_2"), HudMng.gridTossTop.GetComponentInChildren<PlayTossInfo>().m_labelTossInfo.text);
            Assert.True(player.Rage.IsFull());
            walk(30f);
            Assert.Equal(30f, gm.playerSpawner.transform.position.x);

            Collider wall = door.GetComponent<Collider>();
            gm.keyMothers[0].OnAttack();
            Assert.True(wall.enabled);
            ((MoveController)gm.keyMothers[0].GetComponentInChildren<MonsterSpawner>().SpawnedController).KillMySelf();
            RunUntil(() => !wall.enabled, 10f);
            gm.ResetGame();
            Assert.False(wall.enabled);
            NoFaults();
        }
    
        /// <summary>
        /// An ItemSpawner at x 5 holds 300 of 90001 and 2 of 85002. Both end in the run's record,
        /// each with a toss on the HUD, and no DropItem remains. UserPlayTime then grows within 3.1
        /// s without any explicit save call.
        /// </summary>
        [Fact]
        public void Placed_items_drop_fly_to_the_player_and_go_into_the_runs_loot_which_is_saved_soon_after()
        {
            QuestMgr gm = Quest<QuestMgr>(1, g => Box<ItemSpawner>("Items", 5f).items = new[]
            {
                new DropData { index = 90001, count = 300 },
                new DropData { index = 85002, count = 2 },
            });
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            Player.Recorder loot = Player.Instance.PlayRecorder;
            // gold turns nonzero only once the 90001 drop is collected; 3 s are allowed for it to
            // reach the player.
            RunUntil(() => loot.gold > 0, 3f);
            Assert.Equal(300, loot.gold);
            Assert.Equal(2, loot.dicDrops[85002].count);
            Assert.Equal(2, hud.m_gridToss.transform.childCount);
            Assert.Null(Find<DropItem>());

            SaveDataMgr.LoadUserData("UserPlayTime", out float before);
            UnityHost.RunSeconds(3.1f);
            SaveDataMgr.LoadUserData("UserPlayTime", out float after);
            Assert.True(after > before);
            NoFaults();
        }
    
        /// <summary>
        /// The volumes of 0.3 and 0.6 and the two audio categories are set before the level starts.
        /// The mother's track at priority 100 replaces the map music. An event track at 50 stays
        /// under it and takes over after ResetGame, and stopping the event track brings the map
        /// back. Reactivating the torch plays Hit_01 at the SFX volume.
        /// </summary>
        [Fact]
        public void Music_keeps_the_highest_priority_track_sounds_play_and_volumes_follow_the_options()
        {
            QuestMgr gm = Quest<QuestMgr>(1, g =>
            {
                GameCore.OptionBGM = 0.3f;
                GameCore.OptionSFX = 0.6f;
                Find<AudioController>().AudioCategories = new[]
                {
                    new AudioCategory { Name = "BGM", audioIDs = new[] { "BGM_Map_01", "BGM_Boss_01" } },
                    new AudioCategory { Name = "SFX", audioIDs = new[] { "Hit_01" } },
                };
                g.keyMothers[0].motherBGM = new BGM_Priority("BGM_Boss_01", 100);
                Box<PlayAudio>("Torch", 0f).audioName = "Hit_01";
            });
            Func<string> music = () => AudioController.GetCurrentMusic().audioID;
            Assert.Equal("BGM_Map_01", music());
            Assert.Equal(0.3f, AudioController.GetCurrentMusic().volume);

            gm.keyMothers[0].OnAttack();
            Assert.Equal("BGM_Boss_01", music());
            gm.PlayBGM(gm, "BGM_Event_01", 50);
            Assert.Equal("BGM_Boss_01", music());
            gm.ResetGame();
            Assert.Equal("BGM_Event_01", music());
            gm.StopBGM(gm, "BGM_Event_01");
            Assert.Equal("BGM_Map_01", music());

            GameObject torch = Find<PlayAudio>().gameObject;
            // Switching the torch off and on again plays its sound anew, and the test waits up to
            // 1 s to find it.
            torch.SetActive(false);
            torch.SetActive(true);
            RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioObject>(), a => a.audioID == "Hit_01" && a.volume == 0.6f), 1f);
            NoFaults();
        }
    
        /// <summary>
        /// The prefab is tagged Particle and has a label, a PlayAudio and a Light_Effect child. The
        /// acquired instance keeps Light_Effect only when UseParticleLight is on, and releases
        /// itself between 0.9 s and 1.1 s. The next Acquire returns the same object, with the audio
        /// name it was first given and its label reading HIT.
        /// </summary>
        [Fact]
        public void Pooled_effects_release_themselves_and_come_back_as_first_set_up()
        {
            Quest<QuestMgr>(1);
            GameObject prefab = UnityHost.CreateAsset("Hit", go =>
            {
                go.tag = "Particle";
                UILabel label = go.AddComponent<UILabel>();
                label.text = "hit";
                go.AddComponent<UpperLabel>().m_label = label;
                go.AddComponent<PlayAudio>().audioName = "Hit_01";
                var light = new GameObject("Light_Effect");
                light.transform.SetParent(go.transform, false);
            });
            Pools.AddToPool(prefab);
            GameObject hit = Pools.Acquire(prefab, new Vector3(1f, 2f, 3f), Quaternion.identity);
            Assert.Equal(new Vector3(1f, 2f, 3f), hit.transform.position);
            hit.GetComponent<PlayAudio>().audioName = "Changed";
            hit.GetComponent<UILabel>().text = "Changed";
            UnityHost.RunSeconds(0.9f);
            Assert.Equal(GameCore.UseParticleLight, Util.FindRecursively(hit.transform, "Light_Effect") != null);
            Assert.True(hit.activeSelf);
            UnityHost.RunSeconds(0.2f);
            Assert.False(hit.activeSelf);

            Assert.Same(hit, Pools.Acquire(prefab, Vector3.zero, Quaternion.identity));
            Assert.True(hit.activeSelf);
            Assert.Equal("Hit_01", hit.GetComponent<PlayAudio>().audioName);
            Assert.Equal("HIT", hit.GetComponent<UILabel>().text);

            // The next level played makes its own pools: its effects come out whole.
            SceneMgr.LoadAsyncAddScene("StageLoading", SceneMgr.CurrentScene);
            UnityHost.RunSeconds(3f);
            Pools.AddToPool(prefab);
            GameObject next = Pools.Acquire(prefab, Vector3.zero, Quaternion.identity);
            Assert.True(next && next.activeInHierarchy);
            NoFaults();
        }

        /// <summary>
        /// Built without Quest: one player holding weapon 30000, and a ghoul 1.6 units ahead facing
        /// it. The body's two materials get queues 3000 and 2000, and the Particle-tagged slash
        /// gets 3000. A hit turns the body's emission bright red, above 1 with less blue, and 0.3 s
        /// later it is back to the glow set on the prefab. The slash has no emission property to
        /// change.
        /// </summary>
        [Fact]
        public void A_struck_monster_flashes_its_meshes_and_fades_back_and_its_render_queues_are_set_slot_by_slot()
        {
            Host.Fresh();
            Host.LoadData();
            CombatScene.PlayerPrefab<BladePlayerAnimation>("Blade");
            PlayerController p = CombatScene.Single(30000, Vector3.zero).LocalPlayer;
            var glow = new Color(0.1f, 0.1f, 0.1f, 1f);
            GameObject prefab = CombatScene.CharacterPrefab<MonsterController, MonsterAnimation>("Ghoul", "Attack1", new NodeCanvas.Framework.Task[0], model =>
            {
                model.transform.parent.gameObject.AddComponent<BlinkOnDamage>();
                model.transform.parent.gameObject.AddComponent<SetRenderQueue>();
                var mesh = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
                mesh.transform.SetParent(model.transform, false);
                mesh.materials = new[] { new Material(mesh.material), new Material(mesh.material) };
                mesh.material.SetColor("_EmissionColor", glow);
                new GameObject("Slash") { tag = "Particle" }.AddComponent<MeshRenderer>().transform.SetParent(model.transform, false);
            });
            MonsterController m = CombatScene.Monster(10003, new Vector3(0f, 0f, 1.6f), -Vector3.forward, prefab);
            Renderer body = Util.FindRecursively(m.transform, "Body").GetComponent<Renderer>();
            Renderer slash = Util.FindRecursively(m.transform, "Slash").GetComponent<Renderer>();
            Assert.Equal(new[] { 3000, 2000 }, body.materials.Select(x => x.renderQueue));
            Assert.Equal(3000, slash.material.renderQueue);

            // Ninety frames pass before attacking, and the health read after them is the baseline
            // the hit is measured against.
            UnityHost.RunFrames(90);
            float hp = m.HP.health;
            // Attack1 is sent on the first three frames and then nothing, for at most 30 frames.
            // The loop stops as soon as health drops, so the flash is read one frame after the
            // hit.
            for (int i = 0; i < 30 && m.HP.health == hp; i++)
            {
                p.SetCommand(Vector2.zero, i < 3 ? Command.Attack1 : Command.None);
                UnityHost.Frame();
            }
            UnityHost.Frame();
            Color flash = body.material.GetColor("_EmissionColor");
            Assert.True(m.HP.health < hp && flash.r > 1f && flash.b < flash.r, flash.ToString());
            UnityHost.RunSeconds(0.3f);
            Assert.Equal(glow, body.material.GetColor("_EmissionColor"));
            Assert.False(slash.material.HasProperty("_EmissionColor"));
            NoFaults();
        }
    
        /// <summary>
        /// Potions are emptied and owned ones added before the level starts, then ResumePotion is
        /// called three times. With 5 owned, the label ends at 2, 4 stay owned, and
        /// TotalPotionCount is min(3, 5) minus the one owned used, that is 2. After ResetGame the
        /// label shows 2 again and the total becomes 2 plus min(3, 4), that is 5. With 0 or 1
        /// owned, both the label and the owned count end at 0.
        /// </summary>
        [Theory]
        [InlineData(0, "0", 0)]
        [InlineData(1, "0", 0)]
        [InlineData(5, "2", 4)]
        public void Free_potions_go_first_then_owned_ones_capped_by_what_is_owned_and_a_retry_refills_them(int owned, string left, int ownedAfter)
        {
            QuestMgr gm = Quest<QuestMgr>(1, g =>
            {
                Player.Instance.InvenMgr.RemoveTypes(ItemType.Potion);
                if (owned > 0)
                {
                    Player.Instance.InvenMgr.Generate(85002, owned);
                }
            });
            HUDState_StagePlay hud = Find<HUDState_StagePlay>();
            for (int i = 0; i < 3; i++)
            {
                gm.ResumePotion();
            }
            Assert.Equal(left, hud.m_labelPotionCount.text);
            Assert.Equal(ownedAfter, Player.Instance.InvenMgr.GetPotionCount());
            Assert.Equal(Math.Min(3, owned) - (owned - ownedAfter), gm.TotalPotionCount);

            gm.ResetGame();
            Assert.Equal("2", hud.m_labelPotionCount.text);
            Assert.Equal(2 + Math.Min(3, ownedAfter), gm.TotalPotionCount);
            NoFaults();
        }

        /// <summary>
        /// A second mother, copied from the key one but not in keyMothers, reaching End leaves the
        /// level in Play. The key mother's monster dying while paused moves the level straight to
        /// WaitEnd on Resume.
        /// </summary>
        [Fact]
        public void Only_key_mothers_end_the_level_and_one_dying_during_pause_resumes_into_the_end()
        {
            Mother other = null;
            QuestMgr gm = Quest<QuestMgr>(1, g =>
            {
                other = UnityEngine.Object.Instantiate(g.keyMothers[0].gameObject).GetComponent<Mother>();
                other.transform.position = new Vector3(-20f, 0f, 20f);
            });
            Func<Mother, MoveController> monster = m => m.GetComponentInChildren<MonsterSpawner>().SpawnedController;
            monster(other).KillMySelf();
            RunUntil(() => other.CurState == Mother.State.End, 10f);
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);

            gm.Pause();
            monster(gm.keyMothers[0]).KillMySelf();
            gm.Resume();
            Assert.Equal(GameMgr.GameProcess.WaitEnd, gm.CurProcess);
            NoFaults();
        }

        /// <summary>
        /// With enableAbove High, the grass stays active at High and is switched off at Low. The
        /// level is put back to Mid in finally, since it is static and carries over to later tests.
        /// </summary>
        [Theory]
        [InlineData(GraphicsLevel.Low, false)]
        [InlineData(GraphicsLevel.High, true)]
        public void Scene_details_above_the_graphics_option_switch_off(GraphicsLevel level, bool shown)
        {
            Boot();
            try
            {
                GameCore.Graphics_Level = level;
                SetRenderOption detail = Host.Place<SetRenderOption>("Grass", r => r.enableAbove = GraphicsLevel.High);
                Assert.Equal(shown, detail.gameObject.activeSelf);
            }
            finally
            {
                GameCore.Graphics_Level = GraphicsLevel.Mid;
            }
        }
    }
}
