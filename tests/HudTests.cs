/*
 * Boots the title HUD and a set of PlayMaker actions in code, drives them through simulated key,
 * touch and frame steps, and asserts the resulting state names, widget values and player data.
 * HudTests starts each case from Host.Fresh and TitleTests.Boot, taps keys over a press frame and
 * a release frame, and reads the HUD's current state by name. PlayMakerTests puts many configured
 * actions in one FsmState, enters it once, then runs further frames so the per-frame and timed
 * actions can finish. Most cases end by requiring that the host recorded no exceptions.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using InControl;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    public class HudTests
    {
        /// <summary>
        /// Holds the key for exactly one frame, then releases it for one more. Code that reacts to
        /// a key going down sees it once, and the next tap starts from a released key. Without the
        /// release, the key would stay held into the next tap.
        /// </summary>
        static void Tap(KeyCode key)
        {
            Input.SetKey(key, true);
            UnityHost.Frame();
            Input.SetKey(key, false);
            UnityHost.Frame();
        }

        /// <summary>
        /// Compares by name, the same strings that ChangeState, NextState and SetState accept,
        /// rather than by state object.
        /// </summary>
        static string Current(TitleScene s)
        {
            return s.hud.GetCurState().StateName;
        }

        [Fact]
        public void Hud_states_move_by_name_and_back()
        {
            Host.Fresh();
            TitleScene s = TitleTests.Boot();
            Assert.Equal("Title", Current(s));

            Tap(KeyCode.Escape);
            Assert.Equal("PopupContinue", Current(s));
            // Escape records the state it left: GetPrevState returns the very title state object,
            // not just one with the same name.
            Assert.Same(s.title, s.hud.GetPrevState());
            // Keypad2 acts as the pad's cancel here, and with no fade running it closes the popup
            // back to Title.
            Tap(KeyCode.Keypad2);
            Assert.Equal("Title", Current(s));
            Tap(KeyCode.Escape);
            Assert.Equal("PopupContinue", Current(s));

            // NextState records PopupContinue as previous, so PrevState returns to it. After
            // ChangeState, PrevState lands on Title instead, so ChangeState does not store the
            // state it leaves as the previous one.
            s.hud.NextState("PopupConfirm");
            s.hud.PrevState();
            Assert.Equal("PopupContinue", Current(s));
            s.hud.ChangeState("PopupConfirm");
            s.hud.PrevState();
            Assert.Equal("Title", Current(s));

            // Trace: NextState moves to PopupConfirm with PopupContinue as previous, and SetState
            // jumps back to PopupContinue. The PrevState after it changes nothing, and SetState
            // with an unknown name keeps PopupContinue current. The final checks show that the
            // history is empty and that the bad name raised no exception.
            s.hud.NextState("PopupConfirm");
            s.hud.SetState("PopupContinue");
            s.hud.PrevState();
            s.hud.SetState("NoSuchState");
            Assert.Equal("PopupContinue", Current(s));
            Assert.Null(s.hud.GetPrevState());
            Assert.Empty(UnityHost.Exceptions);
        }

        /// <summary>
        /// The fade sprite's active flag gates the pad cancel only: inactive lets Keypad2 close the
        /// popup, active leaves it open. The mouse click on the cancel button closes it in both
        /// cases.
        /// </summary>
        [Theory]
        [InlineData(false, "Title")]
        [InlineData(true, "PopupContinue")]
        public void Pad_cancel_closes_the_popup_only_when_no_fade_is_running(bool fading, string after)
        {
            Host.Fresh();
            TitleScene s = TitleTests.Boot();
            Tap(KeyCode.Escape);
            // Set after Escape has shown the popup, so the flag is already in place when Keypad2
            // arrives.
            s.popup.m_spriteFade.gameObject.SetActive(fading);

            Tap(KeyCode.Keypad2);
            Assert.Equal(after, Current(s));

            // UICamera.Click returns whether the object took the click. True means the cancel
            // button is live even while the fade sprite is active.
            Assert.True(UICamera.Click(s.cancel.gameObject));
            Assert.Equal("Title", Current(s));
            // Cancel only closes the popup; it must not end the application.
            Assert.False(Application.HasQuit);
        }

        [Fact]
        public void A_touch_stick_moves_the_menu_without_showing_pad_prompts()
        {
            Host.Fresh();
            TitleScene s = TitleTests.Boot();
            // Orthographic size 1 makes the camera's view two world units tall, so a drag from mid
            // height to the bottom edge is one unit straight down.
            Camera cam = Host.Place<Camera>("TouchCamera", c => c.orthographicSize = 1f);
            Host.Place<TouchManager>("TouchManager", t => t.touchCamera = cam);
            // The ring position is set at placement, before any touch, so TouchBegan measures from
            // it.
            CustomTouchStickControl stick = Host.Place<CustomTouchStickControl>("Stick", c =>
            {
                c.uiCam = cam;
                c.RingPosition = new Vector3(-0.889f, 0f, 0f);
            });

            // On the ring, a quarter across the screen at mid height, then down to the bottom edge.
            var touch = new InControl.Touch { position = new Vector2(Screen.width / 4f, Screen.height / 2f) };
            stick.TouchBegan(touch);
            touch.position = new Vector2(Screen.width / 4f, 0f);
            stick.TouchMoved(touch);
            UnityHost.Frame();
            // Dragging one unit down reads as full down: y is -1 to three decimals. The binding
            // set still reports DeviceBindingSource, and the pad-control FSM's last event is
            // Event_MenuOff, so the touch counts as device input while the pad prompts stay
            // hidden.
            Assert.Equal(-1f, stick.Value.y, 3);
            Assert.Equal(BindingSourceType.DeviceBindingSource, s.hud.m_bindControls.PlayerActions.LastInputType);
            Assert.Equal("Event_MenuOff", s.hud.m_fsmPadControl.Fsm.LastEvent);
            // Ends the touch and runs a frame so the stick is released before the key confirm that
            // follows.
            stick.TouchEnded(touch);
            UnityHost.Frame();

            // Keypad1 confirms on the title; 1.2 s of frames is enough for the StageLoading scene
            // to become active.
            Tap(KeyCode.Keypad1);
            UnityHost.RunSeconds(1.2f);
            Assert.Equal("StageLoading", UnityHost.ActiveSceneName);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void UpperLabel_and_researchChildLabel_keep_their_labels()
        {
            Host.Fresh();
            // Labels are made before the components that hold them, so each component finds its
            // label already set on its first frame.
            UILabel once = new GameObject("Once").AddComponent<UILabel>();
            UILabel always = new GameObject("Always").AddComponent<UILabel>();
            once.text = "quest";
            always.text = "camp";
            Host.Place<UpperLabel>("U1", u => u.m_label = once);
            Host.Place<UpperLabel>("U2", u => { u.m_label = always; u.bEveryFrame = true; });
            UILabel parent = new GameObject("Parent").AddComponent<UILabel>();
            parent.text = "Gold";
            parent.depth = 5;
            var child = new GameObject("Shadow");
            child.transform.SetParent(parent.transform, false);
            UILabel shadow = child.AddComponent<UILabel>();
            child.AddComponent<researchChildLabel>();
            // After one frame, the "once" holder has uppercased its label, and the every-frame
            // holder has too. The shadow label took the parent's text and depth 5, and the parent
            // moved up one to 6, so the shadow draws beneath it.
            UnityHost.Frame();

            Assert.Equal("QUEST", once.text);
            Assert.Equal("CAMP", always.text);
            Assert.Equal(6, parent.depth);
            Assert.Equal(5, shadow.depth);
            Assert.Equal("Gold", shadow.text);

            // All three texts change after the first frame. The once-only label keeps "later" as
            // written, the every-frame one uppercases it again, and the shadow copies the parent's
            // new text, so that copy also runs after the first frame.
            once.text = always.text = parent.text = "later";
            UnityHost.Frame();
            Assert.Equal("later", once.text);
            Assert.Equal("LATER", always.text);
            Assert.Equal("later", shadow.text);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void TestMenu_and_TestGame_answer_F5_and_F6()
        {
            Host.Fresh();
            // The build list gives the F5 handlers their scene names: MenuTest for TestMenu and
            // GameTest for TestGame.
            UnityHost.BuildScenes.AddRange(new[] { "Boot", "MenuTest", "GameTest" });
            // The Impact_Ground asset is registered under this resource path and tagged Particle,
            // so it can be found by tag. The null check before F6 shows that F6 is what creates
            // it.
            Resources.Register("Particle/DualBlade/None/Impact_Ground", UnityHost.CreateAsset("Impact_Ground", g => g.tag = "Particle"));
            Host.Place<TestMenu>("TestMenu");
            Tap(KeyCode.F5);
            // One extra frame after the tap lets the scene load settle before the active scene
            // name is read.
            UnityHost.Frame();
            Assert.Equal("MenuTest", UnityHost.ActiveSceneName);

            Host.Place<TestGame>("TestGame");
            Assert.Null(GameObject.FindWithTag("Particle"));
            Tap(KeyCode.F6);
            // F6 spawns the particle at the world origin.
            Assert.Equal(Vector3.zero, GameObject.FindWithTag("Particle").transform.position);
            Tap(KeyCode.F5);
            UnityHost.Frame();
            Assert.Equal("GameTest", UnityHost.ActiveSceneName);
            Assert.Empty(UnityHost.Exceptions);
        }
    }

    public class PlayMakerTests
    {
        /// <summary>
        /// Targets an explicit GameObject, so each action works on that widget rather than on the
        /// FSM's own object.
        /// </summary>
        static FsmOwnerDefault Own(GameObject go)
        {
            return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } };
        }

        /// <summary>
        /// Reset fills the action's defaults first, then the lambda overrides only the fields a
        /// case cares about. Calling Reset after the lambda would wipe those settings.
        /// </summary>
        static T Act<T>(System.Action<T> fields) where T : FsmStateAction, new()
        {
            var a = new T();
            a.Reset();
            fields(a);
            return a;
        }

        /// <summary>
        /// Each call makes a new, separate GameObject holding one component of type T.
        /// </summary>
        static T W<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        [Fact]
        public void The_NGUI_and_custom_actions_do_their_work_when_a_state_runs_them()
        {
            Host.Fresh();
            UISprite sprite = W<UISprite>("Sprite");
            UIButton button = sprite.gameObject.AddComponent<UIButton>();
            UISprite tinted = W<UISprite>("Tinted");
            UILabel label = W<UILabel>("Label");
            UITexture tex = W<UITexture>("Tex");
            UIInput empty = W<UIInput>("Empty");
            UIInput name = W<UIInput>("Name");
            name.value = "Hero";
            UISlider slider = W<UISlider>("Slider");
            // The button's own collider: EnableButton switching the button off is observed through
            // it.
            BoxCollider btCollider = button.gameObject.AddComponent<BoxCollider>();
            BoxCollider collider = W<BoxCollider>("Collider");
            UIPanel panel = W<UIPanel>("ScrollView");
            // The clip region is 200 wide, centred on the panel. The content is 400 wide at local
            // x 100, spanning -100 to 300, so there is 200 of overflow to scroll through. Moving
            // the panel to x -100 is half of that, so the horizontal bar should read 0.5.
            panel.clipping = UIPanel.Clipping.SoftClip;
            panel.baseClipRegion = new Rect(-100f, -50f, 200f, 100f);
            UIScrollView scroll = panel.gameObject.AddComponent<UIScrollView>();
            scroll.horizontalScrollBar = W<UIProgressBar>("HBar");
            UIWidget content = W<UIWidget>("Content");
            content.transform.SetParent(panel.transform, false);
            content.transform.localPosition = new Vector3(100f, 0f, 0f);
            content.width = 400;
            // The scroll bar actions size their bars from this 200-wide background and a length of
            // 400. The expected results are a bar 100 wide at x 50 for the default type, and 100
            // by 25 for the Height variant.
            UISprite barBack = W<UISprite>("BarBack");
            barBack.width = 200;
            UISprite bar = W<UISprite>("Bar");
            UISprite vbar = W<UISprite>("VBar");
            Player.Instance.Coin = 4321;
            Player.Instance.Level = 7;
            Player.Instance.Memoryshard = 88;
            // Starting each slot at -1 makes each DefineSetPlayer write visible: the default type
            // reads Coin, then Level and MemoryShard read 4321, 7 and 88.
            FsmInt[] owned = { new FsmInt { Value = -1 }, new FsmInt { Value = -1 }, new FsmInt { Value = -1 } };

            var counter = new FsmInt();
            var floatVar = new FsmFloat();
            var isEmpty = new FsmBool();
            var typed = new FsmString();
            PlayMakerFSM fsm = W<PlayMakerFSM>("FSM");
            // Entering the state runs every action's enter step in listed order. Actions with
            // everyFrame, a time or a target then keep working on later frames until the state is
            // left.
            var run = new FsmState(fsm.Fsm,
                Act<NguiSpriteSetAlpha>(a => { a.gameObject = Own(sprite.gameObject); a.alpha = 0.3f; }),
                Act<NguiSpriteSetName>(a => { a.gameObject = Own(sprite.gameObject); a.spriteName = new FsmString { Value = "Btn_On" }; }),
                Act<NguiSpriteSetColor>(a => { a.gameObject = Own(tinted.gameObject); a.color = Color.red; }),
                Act<NguiLabelShadowAlpha>(a => { a.gameObject = Own(label.gameObject); a.alpha = 0.5f; }),
                Act<NguiTexSetName>(a => { a.gameObject = Own(tex.gameObject); a.texName = new FsmString { Value = "Bg_Camp" }; }),
                Act<NguiInputNullEmpty>(a => { a.gameObject = Own(empty.gameObject); a.test = isEmpty; }),
                Act<NguiInputGetValue>(a => { a.gameObject = Own(name.gameObject); a.text = typed; }),
                Act<NguiSliderSetFillAmount>(a => { a.gameObject = Own(slider.gameObject); a.value = 0.4f; }),
                Act<EnableButton>(a => { a.gameObject = Own(button.gameObject); a.enable = false; }),
                Act<EnableCollider>(a => { a.gameObject = Own(collider.gameObject); a.enable = false; }),
                Act<DefineSetPlayer>(a => a.value = owned[0]),
                Act<DefineSetPlayer>(a => { a.value = owned[1]; a.types = AnimusPlayerType.Level; }),
                Act<DefineSetPlayer>(a => { a.value = owned[2]; a.types = AnimusPlayerType.MemoryShard; }),
                Act<AnimateFloatLimit>(a =>
                {
                    // The curve rises from 0 to 10 over one second and is clamped to 1..5. Its
                    // starting 0 is raised to 1 on enter, and once the curve passes 5 the variable
                    // holds at 5.
                    a.animCurve = new FsmAnimationCurve { curve = AnimationCurve.Linear(0f, 0f, 1f, 10f) };
                    a.floatVariable = floatVar;
                    a.floatLimitMin = 1f;
                    a.floatLimitMax = 5f;
                }),
                Act<NguiScrollViewMove>(a =>
                {
                    a.gameObject = Own(panel.gameObject);
                    // fromPos is an empty variable; only the destination -100 and the 0.5 s
                    // duration are set.
                    a.fromPos = new FsmVector3();
                    a.toPos = new FsmVector3 { Value = new Vector3(-100f, 0f, 0f) };
                    a.time = 0.5f;
                    a.everyFrame = true;
                }),
                Act<SM_NguiScrollBar>(a => { a.background = barBack; a.bar = bar; a.scrollView = panel; a.length = 400f; a.everyFrame = true; }),
                Act<SM_NguiScrollBar>(a => { a.background = barBack; a.bar = vbar; a.scrollView = panel; a.length = 400f; a.types = ScrollBarTypes.Height; a.everyFrame = true; }),
                Act<IntegerTo>(a =>
                {
                    // The counter counts toward 100, and on arrival it sends Done. The transition
                    // added just below turns that event into leaving the state.
                    a.intVariable = counter;
                    a.integerTo = new FsmInt { Value = 100 };
                    a.changed = new FsmBool();
                    a.finishEvent = new FsmEvent("Done");
                }));
            // Done needs a target state so that the run state is left. Leaving it is what the end
            // checks rely on: both colliders are enabled again, so EnableButton and EnableCollider
            // restore their objects on exit.
            run.AddTransition("Done", new FsmState(fsm.Fsm));
            run.Enter();

            Assert.Equal(0.3f, sprite.alpha);
            Assert.Equal("Btn_On", button.normalSprite);
            Assert.Equal(Color.red, tinted.color);
            Assert.Equal(0.5f, label.effectColor.a);
            Assert.Equal("Bg_Camp", tex.mainTexture.name);
            Assert.True(isEmpty.Value);
            Assert.Equal("Hero", typed.Value);
            Assert.Equal(0.4f, slider.value);
            Assert.False(btCollider.enabled);
            Assert.False(collider.enabled);
            Assert.Equal(1f, floatVar.Value);
            Assert.Equal(new[] { 4321, 7, 88 }, System.Array.ConvertAll(owned, v => v.Value));

            UnityHost.RunFrames(6);
            // After six frames the panel has gone -40 of the -100, 40 % of the way, as a linear
            // move would be after 0.2 of its 0.5 s.
            Assert.Equal(-40f, panel.transform.localPosition.x, 3);
            UnityHost.RunFrames(9);
            // After 15 frames in all, the counter is partway there, between 40 and 50, and the
            // clamped float has reached its 5 ceiling.
            Assert.InRange(counter.Value, 40, 50);
            Assert.Equal(5f, floatVar.Value);
            // Another 0.6 s carries the move and the count to their ends, so Done fires and the
            // state is left.
            UnityHost.RunSeconds(0.6f);

            Assert.Equal(100, counter.Value);
            Assert.Equal("Done", fsm.Fsm.LastEvent);
            Assert.True(btCollider.enabled);
            Assert.True(collider.enabled);
            Assert.Equal(new Vector3(-100f, 0f, 0f), panel.transform.localPosition);
            Assert.Equal(0.5f, scroll.horizontalScrollBar.value, 3);
            Assert.Equal(100, bar.width);
            Assert.Equal(50f, bar.transform.localPosition.x, 3);
            Assert.Equal(new[] { 100, 25 }, new[] { vbar.width, vbar.height });
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData(0, 100, 30, true)]
        [InlineData(100, 0, 70, false)]
        public void IntegerTo_steps_at_most_once_a_frame_then_snaps_to_the_target(int from, int to, int afterThreeFrames, bool up)
        {
            Host.Fresh();
            PlayMakerFSM fsm = W<PlayMakerFSM>("FSM");
            var counter = new FsmInt { Value = from };
            var changed = new FsmBool();
            // Entered directly with no transitions; only the counter and the changed flag are
            // observed.
            new FsmState(fsm.Fsm, Act<IntegerTo>(a => { a.intVariable = counter; a.integerTo = new FsmInt { Value = to }; a.changed = changed; })).Enter();

            // Three quarter-second frames move the counter 30 either way, 10 per frame: 0 becomes
            // 30, and 100 becomes 70. The changed flag is true when counting up and false when
            // counting down.
            UnityHost.RunFrames(3, 0.25f);
            Assert.Equal(afterThreeFrames, counter.Value);
            Assert.Equal(up, changed.Value);
            // A fourth quarter-second frame, 1 s in total, lands the counter exactly on the
            // target.
            UnityHost.Frame(0.25f);
            Assert.Equal(to, counter.Value);
        }
    }
}
