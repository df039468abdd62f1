/*
 * Runs the main menu list screen. Initialize stores the manager once. StateEnable subscribes
 * handlers to the manager's shared input binder and to the on-screen buttons, and StateDisable
 * removes those same handlers. Each button handler takes either a PlayerAction, which acts only on
 * the frame it was pressed, or a HUDEventControl, and asks HudMng to move to a named state,
 * usually after sending "Event_In" to the game manager's animation FSM. The shop button first
 * checks InAppPurchaseMgr.CanPurchase and opens a confirm popup when it fails. Device changes
 * switch the pad-control FSM between its confirm-on and confirm-off events.
 */
using UnityEngine;
using InControl;

namespace SA2
{
    public class HUDState_MainMenuListFade : HUDState
    {
        [Space(10)]
        public UISprite m_spriteFade;
        /// <summary>
        /// Back input from the pad is ignored while this sprite's GameObject is active. The
        /// on-screen exit and back buttons do not check it.
        /// </summary>
        public UISprite m_sprFadeFront;

        [Header("Buttons")]
        [Space(10)]
        public HUDEventControlButton m_btSkillImbue;
        public HUDEventControlButton m_btInven;
        public HUDEventControlButton m_btAnvil;
        public HUDEventControlButton m_btMarket;
        public HUDEventControlButton m_btShop;
        public HUDEventControlButton m_btSetting;
        public HUDEventControlButton m_btExit;
        /// <summary>
        /// The exit and back buttons are both wired to OnExit, so they behave the same.
        /// </summary>
        public HUDEventControlButton m_btBack;

        [Header("FSMs")]
        [Space(10)]
        public PlayMakerFSM m_fsmAction;

        [Header("States")]
        [Space(10)]
        public HUDState_PopupConfirm m_statePopup;

        //=======================
        private void Awake()
        {
            // Set in Awake so the name is ready before the manager calls Initialize or
            // StateEnable. StateEnable writes it to the log.
            m_stateName = "MainMenuListFade";
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="hudMng">Hud mng.</param>
        /// <param name="state">State.</param>
        public override void Initialize(HudMng hudMng, int state)
        {
            // A repeated Initialize returns here. It keeps the first manager and state index and
            // does not run HUD_Initialize again.
            if (m_bInitialize)
            {
                return;
            }
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        /// <summary>
        /// State 활성화
        /// </summary>
        public override void StateEnable()
        {
            Debug.Log("========== State : " + m_stateName);

            // Event 연결
            this.LinkEventControls();
            // The device-change event only reports later switches. Passing LastInputType here once
            // makes the confirm prompt match the device in use when the state is enabled.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// State 비활성화
        /// </summary>
        public override void StateDisable()
        {
            // Event 해제
            UnLinkEventControls();
        }

        /// <summary>
        /// State 반복 처리 구간
        /// </summary>
        public override void UpdateProcessing()
        {
        }

        /// <summary>
        /// State 제거
        /// </summary>
        public override void Destroy()
        {
            HUD_Destroy();
        }

        private void HUD_Initialize()
        {

        }

        private void HUD_Destroy()
        {

        }

        //------------------------------------------------------
        /// <summary>
        /// 사용할 Event control 들을 연걸한다.
        /// </summary>
        protected virtual void LinkEventControls()
        {
            // Every += here has a matching -= in UnLinkEventControls. C# events keep duplicate
            // subscriptions, so a second Link without an Unlink in between would make each handler
            // fire twice per input.
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            // The face buttons, both shoulder pairs and pause all share OnNextScene.
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;

            // The hardware back action goes to the same handler as the two on-screen exit buttons.
            m_hudMng.m_bindControls.OnBack += OnExit;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

            m_btExit.OnEventClick += OnExit;
            m_btBack.OnEventClick += OnExit;

            // Each menu button gets its own handler. The handler decides what to do from the
            // runtime type of the argument it receives.
            m_btSkillImbue.OnEventClick += OnSkillImbue;
            m_btInven.OnEventClick += OnInven;
            m_btAnvil.OnEventClick += OnAnvil;
            m_btMarket.OnEventClick += OnMarket;
            m_btShop.OnEventClick += OnShop;
            m_btSetting.OnEventClick += OnSetting;
        }

        /// <summary>
        /// Must remove exactly what LinkEventControls added. Removing a delegate that is not
        /// subscribed leaves the event unchanged.
        /// </summary>
        protected virtual void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;

            m_hudMng.m_bindControls.OnBack -= OnExit;
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

            m_btExit.OnEventClick -= OnExit;
            m_btBack.OnEventClick -= OnExit;

            m_btSkillImbue.OnEventClick -= OnSkillImbue;
            m_btInven.OnEventClick -= OnInven;
            m_btAnvil.OnEventClick -= OnAnvil;
            m_btMarket.OnEventClick -= OnMarket;
            m_btShop.OnEventClick -= OnShop;
            m_btSetting.OnEventClick -= OnSetting;
        }

        // Event

        //----Input system
        // Event

        private void OnActionNone(object args)
        {
        }

        private void OnNextScene(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
            }
        }

        /// <summary>
        /// There are two paths. A PlayerAction acts only on its WasPressed frame and only while
        /// m_sprFadeFront is inactive; it notifies m_fsmAction and then calls PrevState. A
        /// HUDEventControl calls PrevState directly, with no fade check and no FSM event. For
        /// example, if back is held for three frames, WasPressed is true only on the first, so
        /// PrevState runs once.
        /// </summary>
        private void OnExit(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if(pa.WasPressed)
                {
                    // Blocks pad back while the front fade sprite is shown, so a back press during
                    // that time does not change state.
                    if (m_sprFadeFront.gameObject.activeSelf == false)
                    {
                        m_fsmAction.SendEvent("NGUI / ON CLICK");
                        m_hudMng.PrevState();
                    }
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                m_hudMng.PrevState();
            }
        }

        /// <summary>
        /// Needs m_hudMng to actually be a HudMainMenuMng. Otherwise the as-cast yields null and
        /// reading m_gameMgr throws. "Event_In" is sent before NextState so the animation starts as
        /// the state switches to "MenuInven".
        /// </summary>
        private void OnInven(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                    m_hudMng.NextState("MenuInven");
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                m_hudMng.NextState("MenuInven");
            }
        }
        /// <summary>
        /// Same pattern as OnInven, with "MenuSkill" as the target state.
        /// </summary>
        private void OnSkillImbue(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                    m_hudMng.NextState("MenuSkill");
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                m_hudMng.NextState("MenuSkill");
            }
        }
        /// <summary>
        /// Same pattern as OnInven, with "MenuAnvil" as the target state.
        /// </summary>
        private void OnAnvil(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                    m_hudMng.NextState("MenuAnvil");
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                m_hudMng.NextState("MenuAnvil");
            }
        }

        /// <summary>
        /// Same pattern as OnInven, with the market screen "MenuShopMarket" as the target state.
        /// </summary>
        private void OnMarket(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                    m_hudMng.NextState("MenuShopMarket");
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                m_hudMng.NextState("MenuShopMarket");
            }
        }

        /// <summary>
        /// When purchasing is possible, the shop button's own PlayMakerFSM gets "CLICK" and the
        /// manager moves to "MenuShopInApp". When it is not possible, the confirm popup is shown
        /// instead.
        /// </summary>
        private void OpenShop()
        {
            if(InAppPurchaseMgr.CanPurchase() == true)
            {
                // If the shop button has no PlayMakerFSM component, nothing happens at all, even
                // when purchasing is possible.
                PlayMakerFSM tempFSM = m_btShop.GetComponent<PlayMakerFSM>();
                if (tempFSM != null)
                {
                    tempFSM.SendEvent("CLICK");

                    (m_hudMng as HudMainMenuMng).m_gameMgr.m_fsmAnim.SendEvent("Event_In");
                    m_hudMng.NextState("MenuShopInApp");
                }
            }
            else
            {
                // The popup gets its message key and callback before NextState, so they are
                // already set when the manager enables it.
                m_statePopup.SetInit("Shop_Error", CallbackDontOpenShop);
                m_hudMng.NextState("PopupConfirm");
                // These activations come after NextState. They make the popup's fade sprite and
                // widget visible whatever state the popup's own enable left them in.
                m_statePopup.m_sprFadeFront.gameObject.SetActive(true);
                m_statePopup.m_widget.gameObject.SetActive(true);
            }
        }

        private void CallbackDontOpenShop()
        {

        }

        /// <summary>
        /// Both input kinds end up in OpenShop. A PlayerAction counts only on its pressed frame.
        /// </summary>
        private void OnShop(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    OpenShop();
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                OpenShop();
            }
        }

        /// <summary>
        /// Unlike the other menu handlers, this one sends no "Event_In" to the animation FSM before
        /// moving to "MenuSetting".
        /// </summary>
        private void OnSetting(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    m_hudMng.NextState("MenuSetting");
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                m_hudMng.NextState("MenuSetting");
            }
        }

        /// <summary>
        /// Maps the input type to a confirm prompt. No mouse (MouseBindingSource) and
        /// BindingSourceType.None both turn the prompt off. A named controller
        /// (DeviceBindingSource) turns it on. A touch device or a device named "None" turns it off.
        /// Any other type, such as KeyBindingSource for a keyboard, also turns it off.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
            // Menus whose manager has no pad-control FSM skip the prompt update entirely.
            if (m_hudMng.m_fsmPadControl == null)
            {
                return;
            }

            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // The null check comes first, so a missing active device never has its Name read.
                // Touch input also reports as DeviceBindingSource, which is why the name test is
                // needed here.
                if(m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null 
                    && ""+m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
                    && ""+m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None" )
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }

        }
    }
}
