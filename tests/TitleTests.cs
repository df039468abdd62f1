/*
 * Tests of the title screen run through a simulated Unity host. TitleScene builds the Title HUD's
 * object tree by hand, and Boot registers it as the builder for the "Title" scene, then lets
 * GameCore start up until that scene is loaded. Each test starts from Host.Fresh, optionally
 * writes a save and restarts, and drives clicks, keys, pad controls and frames. It then checks
 * active scenes, stored data, FSM events and host exceptions. Tap and RunUntil advance the host
 * frame by frame so that input and network answers are seen between updates.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using InControl;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    /// <summary>The "Title" scene as it holds the title HUD: the manager, its input and fade FSMs, the title state and its popups.</summary>
    public class TitleScene
    {
        /// <summary>
        /// Handles the tests read and click after boot; they point into the tree Build wires, not
        /// into a loaded scene asset.
        /// </summary>
        public HudTitleMng hud;
        public HUDState_Title title;
        public HUDState_PopupContinue popup;
        public HUDEventControlButton newGame, continueGame, confirm, cancel;
        public UILabel version;

        /// <summary>
        /// The object is parented with worldPositionStays false, so it keeps a local identity
        /// transform under the parent. Its active flag is set before the component is added, so on
        /// an inactive object the component's Awake waits until the object becomes active.
        /// </summary>
        public static T Child<T>(Component parent, string name, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go.AddComponent<T>();
        }

        static HUDEventControlButton Button(Component parent, string name)
        {
            // Each button is a sprite child that also carries the HUD button behaviour, a
            // BoxCollider and a UIButton.
            HUDEventControlButton bt = Child<UISprite>(parent, name).gameObject.AddComponent<HUDEventControlButton>();
            bt.gameObject.AddComponent<BoxCollider>();
            bt.gameObject.AddComponent<UIButton>();
            return bt;
        }

        public static TitleScene Build()
        {
            var s = new TitleScene();
            var root = new GameObject("UI Root");
            // The root stays inactive while every reference is assigned, so no component's Awake
            // or OnEnable runs against half-wired fields; it is switched on only at the end of
            // Build.
            root.SetActive(false);
            s.hud = root.AddComponent<HudTitleMng>();
            s.hud.m_uiCamera = Child<Camera>(s.hud, "Camera");
            s.hud.m_tempCamera = Child<Camera>(s.hud, "TempCamera");
            s.hud.m_bindControls = Child<BindingControls>(s.hud, "BindingControls");
            s.hud.m_fsmPadControl = Child<PlayMakerFSM>(s.hud, "PadControl");
            s.hud.m_fsmFadeInOut = Child<PlayMakerFSM>(s.hud, "FadeInOut");

            HUDState_Title t = s.title = Child<HUDState_Title>(s.hud, "Title");
            t.m_widget = t.gameObject.AddComponent<UIWidget>();
            t.m_gridMenu = Child<UIGrid>(t, "Menu");
            s.continueGame = t.m_controlContinue = Button(t.m_gridMenu, "Continue");
            s.newGame = t.m_controlNew = Button(t.m_gridMenu, "NewGame");
            // The Option button only fills a third slot in the menu grid; no test keeps a
            // reference to it.
            Button(t.m_gridMenu, "Option");
            t.m_texLimitAge = Child<UITexture>(t, "LimitAge");
            s.version = t.m_labelVersion = Child<UILabel>(t, "Version");
            t.m_texTitle = Child<UITexture>(t, "TitleText");

            HUDState_PopupContinue p = s.popup = t.m_statePopup = Child<HUDState_PopupContinue>(s.hud, "PopupContinue");
            // The popup parts start inactive. The tests detect that a popup has opened when its
            // container's activeSelf turns true.
            p.m_widget = Child<UIWidget>(p, "Container", false);
            p.m_sprFadeFront = Child<UISprite>(p, "FadeFront", false);
            p.m_spriteFade = Child<UISprite>(p.m_widget, "Fade", false);
            s.cancel = p.m_btCancel = Button(p.m_widget, "Cancel");
            // Only the cancel button of this popup gets its own PlayMakerFSM.
            s.cancel.gameObject.AddComponent<PlayMakerFSM>();
            s.confirm = p.m_btConfirm = Button(p.m_widget, "Confirm");
            p.m_labelTitle = Child<UILabel>(p.m_widget, "Title");
            p.m_labelDescription = Child<UILabel>(p.m_widget, "Description");

            // The confirm popup is wired into the title state but not exposed on TitleScene.
            HUDState_PopupConfirm c = t.m_stateConfirm = Child<HUDState_PopupConfirm>(s.hud, "PopupConfirm");
            c.m_widget = Child<UIWidget>(c, "Container", false);
            c.m_btConfirm = Button(c.m_widget, "Confirm");
            c.m_labelTitle = Child<UILabel>(c.m_widget, "Title");
            c.m_labelDescription = Child<UILabel>(c.m_widget, "Description");

            root.SetActive(true);
            return s;
        }
    }

    public class TitleTests
    {
        /// <summary>Boots as the game does: GameCore waits for the OBB, loads "Title", and the title loads its data.</summary>
        internal static TitleScene Boot()
        {
            TitleScene scene = null;
            // The lambda captures the local, so the instance built when GameCore loads "Title" is
            // the one Boot returns.
            UnityHost.SceneBuilders["Title"] = () => scene = TitleScene.Build();
            Directory.CreateDirectory(GooglePlayDownloader.ExpansionFolder);
            // An empty file with the expected expansion name is enough for the OBB wait to pass.
            File.WriteAllText(Path.Combine(GooglePlayDownloader.ExpansionFolder, "main.1.com.example.animus2.obb"), "");
            // This bundle version is what the title later shows as "v1.0.1".
            Host.Place<GameCore>("GameCore", c => c.bundleversion = "1.0.1");
            // Two simulated seconds cover the OBB wait, the load of "Title" and the title's data
            // load.
            UnityHost.RunSeconds(2f);
            Assert.NotNull(scene);
            return scene;
        }

        /// <summary>A save left by an earlier session: the player was at quest 3 with 1234 coins.</summary>
        static void SaveGame()
        {
            SaveDataMgr.WriteUserData("CurQuestIndex", 3);
            SaveDataMgr.WriteUserData("keyUserCoin", 1234);
            SaveDataMgr.SaveUserData();
            // The restart makes the next boot read the save from storage, as a new session would.
            Host.Restart();
        }

        static void Tap(KeyCode key)
        {
            // The key is held for exactly one frame, then released and one more frame runs, so
            // each Tap counts as a single press.
            Input.SetKey(key, true);
            UnityHost.Frame();
            Input.SetKey(key, false);
            UnityHost.Frame();
        }

        /// <summary>Runs frames, the clock going on while the network answers, until done.</summary>
        static void RunUntil(Func<bool> done)
        {
            // The limit is 500 frames with a 10 ms sleep each, so about five seconds of real time,
            // before the test fails with "timed out".
            for (int i = 0; !done(); ++i)
            {
                Assert.True(i < 500, "timed out");
                UnityHost.Frame();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void GameCore_asks_again_for_the_server_address_while_no_answer_comes()
        {
            Host.Fresh();
            // Port 0 lets the OS choose a free port. Stopping the probe releases it, leaving an
            // address on which nothing listens until the HttpListener starts.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // The previous redirect is kept so the finally block can restore it for later tests.
            string redirect = WWW.Redirect;
            WWW.Redirect = address;
            var server = new HttpListener();
            try
            {
                // Nothing answers at first: the game asks again a second later and sends no one to the store.
                Boot();
                int frames = 0;
                // Sixty frames with their sleeps span at least 0.6 s of wall time, long enough for
                // the first request to go unanswered.
                RunUntil(() => ++frames > 60);
                Assert.Empty(Application.OpenedUrls);
                server.Prefixes.Add(address);
                server.Start();
                // BeginGetContext is called once, so only one request is answered, and its body is
                // the address itself.
                server.BeginGetContext(r =>
                {
                    HttpListenerResponse answer = server.EndGetContext(r).Response;
                    answer.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(address));
                    answer.Close();
                }, null);
                // The private "server" field is read by reflection. The loop ends once
                // PacketController holds the address the server sent back.
                FieldInfo kept = typeof(PacketController).GetField("server", BindingFlags.NonPublic | BindingFlags.Instance);
                RunUntil(() => address.Equals(kept.GetValue(PacketController.Instance)));
            }
            finally
            {
                server.Close();
                WWW.Redirect = redirect;
            }
        }

        [Theory]
        [InlineData(-1, SystemLanguage.Japanese, GameLanguage.JP)]
        [InlineData(-1, SystemLanguage.Dutch, GameLanguage.EN)]
        [InlineData((int)GameLanguage.KR, SystemLanguage.French, GameLanguage.KR)]
        public void Title_starts_GameCore_decides_the_language_loads_the_data_and_dims_Continue_without_a_save(int saved, SystemLanguage system, GameLanguage expected)
        {
            Host.Fresh();
            // A saved value of -1 stands for no stored language. Japanese then gives JP and Dutch
            // falls back to EN, while a stored KR wins over a French system.
            if (saved >= 0)
            {
                SaveDataMgr.WriteApplicationData("OptionLanguage", saved);
                SaveDataMgr.SaveApplicationData();
            }
            Application.systemLanguage = system;
            TitleScene s = Boot();

            Assert.True(GameCore.IsInitialized);
            Assert.Equal(expected, GameCore.optionLanguage);
            Assert.Equal("Animus2_Text_" + expected, s.title.m_texTitle.mainTexture.name);
            Assert.Equal("v1.0.1", s.version.text);
            Assert.Equal(1, SystemDataMgr.Instance.QuestMgr.Find(1).Index);
            // English text comes unprefixed, and other languages carry their code in brackets,
            // e.g. "[JP] Quit".
            Assert.Equal(expected == GameLanguage.EN ? "Quit" : "[" + expected + "] Quit", Util.LocalizedNameString("EXITGAME"));
            Assert.True(s.newGame.gameObject.activeSelf);
            // Without a save, Continue is shown at 0.25 alpha and a click on it is not taken.
            Assert.Equal(0.25f, s.continueGame.widget.alpha);
            Assert.False(UICamera.Click(s.continueGame.gameObject));
            Assert.Equal("Event_In", s.hud.m_fsmFadeInOut.Fsm.LastEvent);

            // After the restart, the chosen language must still be found in application data.
            Host.Restart();
            Assert.True(SaveDataMgr.LoadApplicationData("OptionLanguage", out int kept));
            Assert.Equal(expected, (GameLanguage)kept);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void New_game_over_a_save_asks_first_then_saves_quest_1_and_loads_its_stage()
        {
            Host.Fresh();
            SaveGame();
            TitleScene s = Boot();
            // With a save present, Continue is drawn at full alpha.
            Assert.Equal(1f, s.continueGame.widget.alpha);

            Assert.True(UICamera.Click(s.newGame.gameObject));
            UnityHost.Frame();
            Assert.True(s.popup.m_widget.gameObject.activeSelf);
            Assert.Equal("New Game", s.popup.m_labelTitle.text);
            // The existing save is untouched while the popup asks.
            Assert.True(SaveDataMgr.ExistUserData("CurQuestIndex"));

            Assert.True(UICamera.Click(s.confirm.gameObject));
            // 1.2 seconds cover the fade-out and the switch to the loading scene.
            UnityHost.RunSeconds(1.2f);

            Assert.Equal("StageLoading", UnityHost.ActiveSceneName);
            Assert.Equal("Stage_Main_01", SceneMgr.GetAsyncScene());
            Host.Restart();
            Assert.True(SaveDataMgr.LoadUserData("CurQuestIndex", out int quest));
            Assert.Equal(1, quest);
            Assert.True(SaveDataMgr.LoadUserData("UserExp", out int level));
            Assert.Equal(1, level);
            Assert.True(SaveDataMgr.LoadUserData("keyUserCoin", out int coin));
            // A new game overwrites the old save, so quest 1, UserExp 1 and 0 coins replace quest
            // 3 and 1234 coins.
            Assert.Equal(0, coin);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void Continue_loads_the_profile_and_goes_to_the_camp()
        {
            Host.Fresh();
            SaveGame();
            TitleScene s = Boot();

            Assert.True(UICamera.Click(s.continueGame.gameObject));
            UnityHost.RunSeconds(1.2f);

            Assert.Equal(1234, Player.Instance.Coin);
            // Continue passes through the "cleanup" scene, with "Camp_UI_01" queued as the async
            // target.
            Assert.Equal("cleanup", UnityHost.ActiveSceneName);
            Assert.Equal("Camp_UI_01", SceneMgr.GetAsyncScene());
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void Back_asks_to_quit_and_confirming_quits()
        {
            Host.Fresh();
            TitleScene s = Boot();

            // Escape acts as the back key on the title and opens the same popup, titled "Quit".
            Tap(KeyCode.Escape);
            Assert.True(s.popup.m_widget.gameObject.activeSelf);
            Assert.Equal("Quit", s.popup.m_labelTitle.text);
            Assert.False(Application.HasQuit);

            Assert.True(UICamera.Click(s.confirm.gameObject));
            Assert.True(Application.HasQuit);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void Keyboard_and_pad_move_through_the_menu_and_A_runs_the_chosen_item()
        {
            Host.Fresh();
            TitleScene s = Boot();
            var pad = new InputDevice("Pad");

            // Two presses of S and one DPad up leave the cursor on the item that starts a new
            // game, as the final scene check shows.
            Tap(KeyCode.S);
            Tap(KeyCode.S);
            pad.SetControl(InputControlType.DPadUp, 1f);
            UnityHost.Frame();
            pad.SetControl(InputControlType.DPadUp, 0f);
            UnityHost.Frame();
            Assert.Equal("Event_MenuOn", s.hud.m_fsmPadControl.Fsm.LastEvent);
            // Action1 is left held, and the 1.2 seconds that follow let the chosen item run and
            // the scene change.
            pad.SetControl(InputControlType.Action1, 1f);
            UnityHost.RunSeconds(1.2f);

            Assert.Equal("StageLoading", UnityHost.ActiveSceneName);
            Assert.Equal("Stage_Main_01", SceneMgr.GetAsyncScene());
            Assert.Empty(UnityHost.Exceptions);
        }

        /// <summary>
        /// The angle from straight down is atan(right/down). For 0.3/0.9 it is about 18°, for
        /// 0.7/0.7 it is 45°, and both move down to the new-game item. For 0.9/0.3 it is about 72°,
        /// so the cursor stays and A leaves the game on Title.
        /// </summary>
        [Theory]
        [InlineData(0.3f, 0.9f, "StageLoading")]
        [InlineData(0.7f, 0.7f, "StageLoading")]
        [InlineData(0.9f, 0.3f, "Title")]
        public void The_stick_moves_down_the_menu_only_within_60_degrees_of_down(float right, float down, string scene)
        {
            Host.Fresh();
            Boot();
            var pad = new InputDevice("Pad");
            pad.SetControl(InputControlType.LeftStickRight, right);
            pad.SetControl(InputControlType.LeftStickDown, down);
            UnityHost.Frame();
            // The stick is released before A is held, so it gives at most one move.
            pad.SetControl(InputControlType.LeftStickRight, 0f);
            pad.SetControl(InputControlType.LeftStickDown, 0f);
            pad.SetControl(InputControlType.Action1, 1f);
            UnityHost.RunSeconds(1.2f);

            Assert.Equal(scene, UnityHost.ActiveSceneName);
        }
    }
}
