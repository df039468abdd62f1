/*
 * Runs the quest menu frame that hosts the quest tab sub-states. Enabling it subscribes input and
 * button handlers, syncs the pad confirm prompt, and opens the Main tab at once. SelectQuest
 * stores the chosen tab, passes it to the child state that shows it, and then asks HudMng to
 * change to that state. The Main tab uses "MenuQuestMain"; the Proof and Trial tabs share
 * "MenuQuestSub". The multi button opens a confirm popup, and back input returns to the previous
 * state. Disabling the frame removes every subscription that enabling added.
 */
using UnityEngine;
using InControl;

namespace SA2
{
    public class HUDState_MainMenuQuestFade : HUDState
    {
        [Space(10)]
        public UISprite m_spriteFade;
        /// <summary>
        /// Pad back presses are ignored while this sprite's GameObject is active. Clicks on the
        /// exit and back buttons are not.
        /// </summary>
        public UISprite m_sprFadeFront;

        [Space(10)]
        [Header("Buttons")]
        public HUDEventControlButton m_btMainQuest;
        /// <summary>
        /// These two buttons open the Proof tab and the Trial tab respectively.
        /// </summary>
        public HUDEventControlButton m_btSubQuest1;
        public HUDEventControlButton m_btSubQuest2;
        public HUDEventControlButton m_btMulti;
        public HUDEventControlButton m_btAcheivement;
        public HUDEventControlButton m_btExit;
        public HUDEventControlButton m_btBack;

        [Header("States")]
        [Space(10)]
        public HUDState_MenuQuestMain m_stateMainQuest;
        /// <summary>
        /// Shared by the Proof and Trial tabs. Only the TabQuest it receives tells them apart.
        /// </summary>
        public HUDState_MenuQuestSub m_stateMainSub;
        /// <summary>
        /// Configured by SelectMulti before the manager switches to "PopupConfirm".
        /// </summary>
        public HUDState_PopupConfirm m_statePopup;


        [Header("FSMs")]
        [Space(10)]
        public PlayMakerFSM m_fsmAction;

        //-------------------------------
        protected QuestType m_tabQuest;

        /// <summary>
        /// Write-only. A value set here before StateEnable is overwritten with Main, because
        /// enabling always selects the Main tab while m_stateName still holds the name Awake gave
        /// it.
        /// </summary>
        public QuestType TabQuest
        {
            set { m_tabQuest = value; }
        }

        //=======================
        private void Awake()
        {
            // Assigned in Awake so the name exists before StateEnable logs it and compares it.
            m_stateName = "MainMenuQuestFade";
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="hudMng">Hud mng.</param>
        /// <param name="state">State.</param>
        public override void Initialize(HudMng hudMng, int state)
        {
            // A repeated Initialize returns early and keeps the first manager and state index.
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
            // Syncs the confirm prompt with the device in use now, since the change event only
            // reports later switches.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

            // True whenever Awake's name is unchanged. So each enable opens the quest frame on the
            // Main tab and its "MenuQuestMain" child state.
            if (m_stateName == "MainMenuQuestFade")
            {
                SelectQuest(QuestType.Main);
            }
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
            // Every subscription here is mirrored in UnLinkEventControls. C# events keep
            // duplicates, so linking twice without unlinking would make each handler run twice.
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;

            // Hardware back and the two on-screen exit buttons all go to OnExit.
            m_hudMng.m_bindControls.OnBack += OnExit;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

            m_btExit.OnEventClick += OnExit;
            m_btBack.OnEventClick += OnExit;

            // The three quest tab buttons all end in SelectQuest and differ only in the QuestType
            // they pass.
            m_btMainQuest.OnEventClick += OnMainQuest;
            m_btSubQuest1.OnEventClick += OnProofQuest;
            m_btSubQuest2.OnEventClick += OnTrialQuest;
            m_btMulti.OnEventClick += OnMulti;
            m_btAcheivement.OnEventClick += OnAcheivement;
        }

        /// <summary>
        /// Must remove exactly the delegates LinkEventControls added. Removing one that was never
        /// added changes nothing.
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

            m_btMainQuest.OnEventClick -= OnMainQuest;
            m_btSubQuest1.OnEventClick -= OnProofQuest;
            m_btSubQuest2.OnEventClick -= OnTrialQuest;
            m_btMulti.OnEventClick -= OnMulti;
            m_btAcheivement.OnEventClick -= OnAcheivement;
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
        /// A pad back press acts only on its WasPressed frame and only while the front fade sprite
        /// is hidden; it sends "NGUI / ON CLICK" to m_fsmAction and then calls PrevState. A
        /// HUDEventControl calls PrevState directly, with no fade check.
        /// </summary>
        private void OnExit(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if(pa.WasPressed)
                {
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
        /// Stores the tab first, then switches on it. For Proof, m_stateMainSub.TabQuest becomes
        /// Proof and the manager changes to "MenuQuestSub". Trial goes to the same state with
        /// TabQuest set to Trial. A QuestType not listed here is stored but changes no state.
        /// </summary>
        public void SelectQuest(QuestType type)
        {
            m_tabQuest = type;

            switch (m_tabQuest)
            {
                case QuestType.Main:
                    // The child state gets its tab before ChangeState, so the value is in place
                    // when the manager switches to it.
                    m_stateMainQuest.TabQuest = type;
                    m_hudMng.ChangeState("MenuQuestMain", true);
                    break;


                case QuestType.Proof:
                    m_stateMainSub.TabQuest = type;
                    m_hudMng.ChangeState("MenuQuestSub", true);
                    break;

                case QuestType.Trial:
                    m_stateMainSub.TabQuest = type;
                    m_hudMng.ChangeState("MenuQuestSub", true);
                    break;
            }
        }

        /// <summary>
        /// Both input kinds select the Main tab. A PlayerAction counts only on the frame it was
        /// pressed.
        /// </summary>
        private void OnMainQuest(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    SelectQuest(QuestType.Main);
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                SelectQuest(QuestType.Main);
            }
        }

        /// <summary>
        /// Both input kinds select the Proof tab through SelectQuest.
        /// </summary>
        private void OnProofQuest(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    SelectQuest(QuestType.Proof);
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                SelectQuest(QuestType.Proof);
            }
        }

        /// <summary>
        /// Both input kinds select the Trial tab through SelectQuest.
        /// </summary>
        private void OnTrialQuest(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    SelectQuest(QuestType.Trial);
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                SelectQuest(QuestType.Trial);
            }
        }

        /// <summary>
        /// Sets the popup's message key and callback before NextState, so they are ready when
        /// "PopupConfirm" is entered.
        /// </summary>
        private void SelectMulti()
        {
            m_statePopup.SetInit("COMINGSOON", CallbackMulit);
            m_hudMng.NextState("PopupConfirm");
        }

        private void CallbackMulit()
        {

        }

        /// <summary>
        /// Both input kinds open the multi popup through SelectMulti.
        /// </summary>
        private void OnMulti(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    SelectMulti();
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                SelectMulti();
            }
        }

        private void OnAcheivement(object args)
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
        /// Sets the pad confirm prompt the same way as the list menu. It is turned on only for a
        /// DeviceBindingSource whose active device exists and is neither "Touch Input Device" nor
        /// "None". Every other case, including a missing pad-control FSM, sends off or returns
        /// early.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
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
                // The null test short-circuits first, so Name is read only when an active device
                // exists.
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null
                    && "" + m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
                    && "" + m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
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
