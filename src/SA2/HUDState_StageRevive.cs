/*
 * Shows the revive screen during a stage. Enabling it dims the view with a half-transparent front
 * sprite, shows gold and memory shard totals from the play recorder, records and saves one more
 * death, and binds pad and on-screen buttons. Revive asks the game manager to reset the game. The
 * HUD returns to "StagePlay" only when the single-play manager raises OnEventResetGame, which
 * HUD_Initialize subscribes to once a GameMgr exists, possibly later from UpdateProcessing. Exit
 * unlinks input first and then hands a scene load to WaitForMethod.
 */
namespace SA2
{
    using InControl;
    using UnityEngine;

    public class HUDState_StageRevive : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront;
        public TouchManager m_touchMgr;
        
        [Header("Controls")]
        [Space(10)]
        public HUDEventControlButton m_btExit;
        public HUDEventControlButton m_btRevive;

        [Space(10)]
        public UILabel m_labelCoinValue;
        public UILabel m_labelMemorysharValue;

        [Space(10)]
        public UILabel m_labelDescription;
        
        /// <summary>
        /// Found by a type search over the scene; m_singleMgr is the same object cast to
        /// SinglePlayMgr, and stays null for any other manager type, which turns off both the
        /// reset-complete subscription and the play time reset.
        /// </summary>
        private GameMgr m_gameMgr;
        private SinglePlayMgr m_singleMgr;
        private InventoryData m_invenRevive;
        private int m_limitRevive = 1;

        private void Awake()
        {
            m_stateName = "StageRevive";
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            // The guard keeps a second Initialize from subscribing OnReviveComplete a second time,
            // which would switch state twice per reset.
            if (m_bInitialize == true)
            {
                return;
            }
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            m_limitRevive = 1;

            // The lookup must come before HUD_Initialize. If no GameMgr exists yet,
            // UpdateProcessing repeats the lookup and the revive-complete subscription later.
            FindGameManager();

            HUD_Initialize();
        }

        /// <summary>
        /// Returns early once a manager is known. FindObjectOfType gives null when no active
        /// GameMgr exists, leaving both fields null so UpdateProcessing keeps retrying.
        /// </summary>
        private void FindGameManager()
        {
            if (m_gameMgr != null)
            {
                return;
            }
            m_gameMgr = GameObject.FindObjectOfType<GameMgr>();
            m_singleMgr = m_gameMgr as SinglePlayMgr;
        }
        
        private void Init()
        {
            // Both labels show a plus sign before the total, e.g. a recorded gold of 120 gives "+
            // 120".
            m_labelCoinValue.text = Util.AppendString("+ ", Player.Instance.PlayRecorder.gold.ToString());
            m_labelMemorysharValue.text = Util.AppendString("+ ", Player.Instance.PlayRecorder.memoryShard.ToString());
        }

        /// <summary>
        /// Runs from every StateEnable, so each opening of this screen adds exactly one to
        /// DiedCount and writes the player data again.
        /// </summary>
        private void SaveUserData()
        {
            // 통계
            Player.Instance.DiedCount++;
            Player.Instance.WritePlayerDied();

            Player.Instance.SaveData();
        }

        public override void StateEnable()
        {
            m_sprFadeFront.cachedGameObject.SetActive(true);
            m_sprFadeFront.alpha = 0.5f;

            m_widget.gameObject.SetActive(true);

            Init();

            SaveUserData();

            // 각종 이벤트 매니저 준비
            LinkEventControls();

            // Syncs the pad prompt with the device used last, since OnChangedDevice otherwise
            // fires only when the device changes.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        public override void StateDisable()
        {
            m_invenRevive = null;

            // 각종 이벤트 매니저 리셋
            UnLinkEventControls();

            m_widget.gameObject.SetActive(false);
            m_sprFadeFront.cachedGameObject.SetActive(false);
        }

        public override void UpdateProcessing()
        {
            // Retries each update while no manager is known. Once one is found, this branch stops
            // running, so HUD_Initialize subscribes only once from here.
            if (m_gameMgr == null)
            {
                FindGameManager();
                HUD_Initialize();
            }
        }

        public override void Destroy()
        {
            // Removes the reset-complete subscription so the manager no longer calls into a
            // destroyed HUD.
            HUD_Destroy();
        }

        void HUD_Initialize()
        {
            if (m_gameMgr == null)
            {
                return;
            }

            // A GameMgr that is not a SinglePlayMgr gets no subscription, so the switch back to
            // "StagePlay" never comes from this path.
            if (m_singleMgr != null)
            {
                m_singleMgr.OnEventResetGame += OnReviveComplete;
            }
        }

        void HUD_Destroy()
        {
            if (m_gameMgr == null)
            {
                return;
            }

            if (m_singleMgr != null)
            {
                m_singleMgr.OnEventResetGame -= OnReviveComplete;
            }
        }

        /// <summary>
        /// A exits and X revives; every other face, shoulder and system button goes to OnNextScene.
        /// Each call adds handlers again, so it must stay paired with UnLinkEventControls, or a
        /// single press would run its handler twice.
        /// </summary>
        private void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone            += OnActionNone;
            m_hudMng.m_bindControls.OnActionA               += OnExit;
            m_hudMng.m_bindControls.OnActionB               += OnNextScene;
            m_hudMng.m_bindControls.OnActionX               += OnRevive;
            m_hudMng.m_bindControls.OnActionY               += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1              += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2              += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1              += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2              += OnNextScene;

            m_hudMng.m_bindControls.OnStart                 += OnNextScene;
            m_hudMng.m_bindControls.OnPause                 += OnNextScene;
            m_hudMng.m_bindControls.OnBack                  += OnNextScene;

            m_btRevive.OnEventClick                         += OnRevive;
            m_btExit.OnEventClick                           += OnExit;

            m_hudMng.m_bindControls.OnChangedDevice         += OnChangedDevice;
        }

        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone            -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA               -= OnExit;
            m_hudMng.m_bindControls.OnActionB               -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX               -= OnRevive;
            m_hudMng.m_bindControls.OnActionY               -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1              -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2              -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1              -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2              -= OnNextScene;

            m_hudMng.m_bindControls.OnStart                 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause                 -= OnNextScene;
            m_hudMng.m_bindControls.OnBack                  -= OnNextScene;

            m_btRevive.OnEventClick                         -= OnRevive;
            m_btExit.OnEventClick                           -= OnExit;

            m_hudMng.m_bindControls.OnChangedDevice         -= OnChangedDevice;
        }

        private void OnActionNone(object args)
        {
        }

        private void Exit()
        {
            SceneMgr.LoadAsyncAddScene("cleanup", "Camp_UI_01");
        }

        /// <summary>
        /// Pad input counts only on the frame the button goes down; an on-screen button click
        /// counts at once. Unlinking before the delay stops further presses from starting a second
        /// exit while WaitForMethod runs with 0.3.
        /// </summary>
        private void OnExit(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {   
                    SaveRecord();
                    UnLinkEventControls();

                    StartCoroutine(WaitForMethod(0.3f, Exit));
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
                SaveRecord();
                UnLinkEventControls();

                StartCoroutine(WaitForMethod(0.3f, Exit));
            }
        }

        #region 부활
        /// <summary>
        /// ResetGame runs first for every manager type. Only for single play, the current quest is
        /// looked up by its index; for Trial or Proof quests the play time goes back to 0, other
        /// quest types keep their time, and an unknown index skips the check.
        /// </summary>
        private void Revive()
        {
            m_gameMgr.ResetGame();

            if (m_singleMgr != null)
            {
                SDataQuest questData = SystemDataMgr.Instance.QuestMgr.Find(Player.Instance.PlayRecorder.questIndx);
                if (questData != null)
                {
                    if (questData.QuestType == QuestType.Trial || questData.QuestType == QuestType.Proof)
                    {
                        m_singleMgr.PlayTime = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Same input rule as OnExit, but input stays linked, and the screen leaves only when
        /// OnReviveComplete runs.
        /// </summary>
        private void OnRevive(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    Revive();
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
                Revive();
            }
        }

        /// <summary>
        /// Called by OnEventResetGame after ResetGame has finished.
        /// </summary>
        private void OnReviveComplete()
        {
            m_hudMng.SetState("StagePlay");
        }
        #endregion

        private void OnNextScene(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
            }
        }

        private void SaveRecord()
        {
            if (GameCore.IsInitialized == false)
            {
                return;
            }
        }

        /// <summary>
        /// Sends "Event_ReviveOn" only for a device binding whose active device exists and is named
        /// neither "Touch Input Device" nor "None"; mouse, none, touch and any other source get
        /// "Event_ReviveOff". With no pad FSM nothing is sent.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null)
            {
                return;
            }

            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
            }
        }
    }
}
