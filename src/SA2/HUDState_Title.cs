/*
 * Runs the title screen. Awake hides the menu buttons, registers the continue, new and option
 * actions in that order, picks the language from saved application data or the system language,
 * starts resource setup and loads the localized title texture. Initialize starts WaitLoad, which
 * loads the default data and localization asset bundles before showing the buttons, greying out
 * Continue without a saved quest, setting m_bLoaded, fading in and playing the intro audio. Until
 * m_bLoaded is set, menu movement, selection and clicks are ignored. New clears the save and
 * starts quest 1; Continue initializes the player and loads the camp scene; Back opens an exit
 * popup.
 */
namespace SA2
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using InControl;
    using UnityEngine;

    public class HUDState_Title : HUDState
    {
        [Header("Controls")]
        public HUDEventControlButton m_controlNew;
        public HUDEventControlButton m_controlContinue;
        public UIGrid m_gridMenu;
        
        public UITexture m_texLimitAge;
        
        [Space(10)]
        [Header("Texts")]
        public UILabel m_labelVersion;
        public UITexture m_texTitle;

        [Header("States")]
        [Space(10)]
        public HUDState_PopupContinue m_statePopup;
        public HUDState_PopupConfirm m_stateConfirm;

        /// <summary>
        /// Set only at the end of WaitLoad; gates OnSelect, MenuUp, MenuDown and the click
        /// handlers, so no menu action runs before the default and localized data exist.
        /// </summary>
        private bool m_bLoaded = false;
        private string m_resPathTitle;

        /// <summary>
        /// Selected pad menu entry, starting at 0 and moved one step by MenuUp and MenuDown;
        /// OnSelect uses it as an index into m_listMenuAction.
        /// </summary>
        private int m_indxMenu;
        private Vector3 m_vec3Revision = new Vector3(0f, 40f, 0f);
        /// <summary>
        /// Order fixes the index meaning used by OnSelect: 0 runs ExcuteContinue, 1 ExcuteNew and 2
        /// ExcuteOption.
        /// </summary>
        private List<Action> m_listMenuAction = new List<Action>();

        /// <summary>
        /// Last stick direction, normalized and passed through SetVector2Epsilon before the
        /// direction tests in OnMove.
        /// </summary>
        private Vector2 m_vec2Move = Vector2.zero;

        /// <summary>
        /// Order matters here: LoadLanguage must set GameCore.optionLanguage before SetTitle builds
        /// the language-specific texture path.
        /// </summary>
        private void Awake()
        {
            // The menu buttons and the age image stay hidden until WaitLoad shows the buttons
            // after the data bundles are loaded.
            m_controlContinue.gameObject.SetActive(false);
            m_controlNew.gameObject.SetActive(false);
            m_texLimitAge.gameObject.SetActive(false);
            
            m_stateName = "Title";

            m_listMenuAction.Add(ExcuteContinue);
            m_listMenuAction.Add(ExcuteNew);
            m_listMenuAction.Add(ExcuteOption);

            LoadLanguage();

            SaveDataMgr.SaveApplicationData();

            StartCoroutine(ResourcesMgr.Initialize());

            SetTitle();
        }
        
        private void SetTitle()
        {
            // The path ends with the language enum name, e.g. language EN gives the parts
            // "UI/Title/", "Animus2_Text_" and "EN".
            m_resPathTitle = Util.AppendString("UI/Title/", "Animus2_Text_", GameCore.optionLanguage.ToString());
            Texture tex = ResourcesMgr.LoadTexture(m_resPathTitle);
            m_texTitle.mainTexture = tex;
            // MakePixelPerfect sizes the NGUI widget to the loaded texture, so each language's
            // title image keeps its own dimensions.
            m_texTitle.MakePixelPerfect();
        }

        /// <summary>
        /// A saved "OptionLanguage" value always wins. Without one, the system language is mapped
        /// to a game language, English and any unlisted language fall back to EN, and the choice is
        /// written back so later launches read it instead of the system language; e.g. a French
        /// system with no saved value stores FR as its int.
        /// </summary>
        private void LoadLanguage()
        {
            int curLanguage;
            bool bExist = SaveDataMgr.LoadApplicationData<int>("OptionLanguage", out curLanguage);
            if (bExist == true)
            {
                GameCore.optionLanguage = (GameLanguage)curLanguage;
            }
            else
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Korean:
                        GameCore.optionLanguage = GameLanguage.KR;
                        break;
                    case SystemLanguage.Japanese:
                        GameCore.optionLanguage = GameLanguage.JP;
                        break;
                    case SystemLanguage.ChineseSimplified:
                        GameCore.optionLanguage = GameLanguage.CS;
                        break;
                    case SystemLanguage.ChineseTraditional:
                        GameCore.optionLanguage = GameLanguage.CT;
                        break;
                    case SystemLanguage.Portuguese:
                        GameCore.optionLanguage = GameLanguage.BR;
                        break;
                    case SystemLanguage.Spanish:
                        GameCore.optionLanguage = GameLanguage.ES;
                        break;
                    case SystemLanguage.Russian:
                        GameCore.optionLanguage = GameLanguage.RU;
                        break;
                    case SystemLanguage.Thai:
                        GameCore.optionLanguage = GameLanguage.TH;
                        break;
                    case SystemLanguage.Vietnamese:
                        GameCore.optionLanguage = GameLanguage.VN;
                        break;
                    case SystemLanguage.Italian:
                        GameCore.optionLanguage = GameLanguage.IT;
                        break;
                    case SystemLanguage.German:
                        GameCore.optionLanguage = GameLanguage.DE;
                        break;
                    case SystemLanguage.French:
                        GameCore.optionLanguage = GameLanguage.FR;
                        break;
                    case SystemLanguage.English:
                    default:
                        GameCore.optionLanguage = GameLanguage.EN;
                        break;
                }

                SaveDataMgr.WriteApplicationData<int>("OptionLanguage", (int)GameCore.optionLanguage);
            }
        }

        /// <summary>
        /// The buttons appear only after DownloadAssets has finished and one frame end has passed.
        /// CheckConinue runs after the buttons are active, and m_bLoaded is set before the fade-in,
        /// so input is accepted from the first visible frame.
        /// </summary>
        private IEnumerator WaitLoad()
        {
            m_labelVersion.text = Util.AppendString("v", ResourcesMgr.version);

            yield return StartCoroutine(DownloadAssets());

            yield return new WaitForEndOfFrame();

            m_controlContinue.gameObject.SetActive(true);
            m_controlNew.gameObject.SetActive(true);

            CheckConinue();
            
            m_bLoaded = true;

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_In");
            AudioController.Play("Animus_Intro");
        }

        /// <summary>
        /// Without a "CurQuestIndex" save, Continue is drawn at alpha 0.25 and its collider is
        /// turned off, so pointer clicks cannot reach it; with a save both are restored. A missing
        /// BoxCollider leaves the button unchanged.
        /// </summary>
        private void CheckConinue()
        {
            BoxCollider collider = m_controlContinue.GetComponent<BoxCollider>();
            if (collider != null)
            {
                if (!SaveDataMgr.ExistUserData("CurQuestIndex"))
                {
                    m_controlContinue.widget.alpha = 0.25f;
                    collider.enabled = false;
                }
                else
                {
                    m_controlContinue.widget.alpha = 1f;
                    collider.enabled = true;                    
                }
            }
        }

        /// <summary>
        /// 고정 에셋번들을 다운로드 한다.(local)
        /// </summary>
        private IEnumerator DownloadAssets()
        {
            Debug.Log("================ ASSET VERSION : " + GameCore.Assetversion);

            // 초기 데이터
            string key = "defaultdata.telrenix";
            yield return ResourcesMgr.LoadAssetBundle(key, GameCore.Assetversion);

            SystemDataMgr.Instance.InitializeDefaultData();
            ResourcesMgr.UnloadAssetBundle(key);

            // 로컬 데이터
            string local = string.Empty;
            GameLanguage language = GameCore.optionLanguage;
            string local_key = Util.AppendString("localize.", language.ToString().ToLower());

            yield return ResourcesMgr.LoadAssetBundle(local_key, GameCore.Assetversion);

            SystemData_Localize data = ResourcesMgr.GetAssetBundle(local_key, Util.AppendString("SystemData_Localize_", language.ToString())) as SystemData_Localize;

            SystemDataMgr.Instance.LocalizeMgr.Initialize(data.data);

            ResourcesMgr.UnloadAssetBundle(local_key);
        }

        /// <summary>
        /// Guarded so a repeated Initialize does not start a second WaitLoad and load the bundles
        /// twice.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true)
            {
                return;
            }
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
            StartCoroutine(WaitLoad());
        }

        /// <summary>
        /// Links input and sets the pad menu hint for the current device each time the title
        /// becomes active, e.g. when returning from a popup.
        /// </summary>
        public override void StateEnable()
        {
            // 각종 이벤트 매니저 준비
            LinkEventControls();

            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// Unlinking here keeps title handlers from reacting while a popup or another state owns
        /// input; the pad menu hint is hidden as well.
        /// </summary>
        public override void StateDisable()
        {
            // 각종 이벤트 매니저 리셋
            UnLinkEventControls();

            if (m_hudMng.m_fsmPadControl != null)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
            }
        }

        public override void UpdateProcessing()
        {
        }

        /// <summary>
        /// Unloads every resource held by the resource manager before the title is destroyed.
        /// </summary>
        public override void Destroy()
        {
            ResourcesMgr.UnloadAll();
            HUD_Destroy();
        }

        void HUD_Initialize()
        {
        }

        void HUD_Destroy()
        {
        }

        /// <summary>
        /// A selects, pad up/down and the stick move the menu, and Back opens the exit popup. The
        /// remaining buttons go to the empty OnActionNone. Must stay balanced with
        /// UnLinkEventControls, since each call adds handlers again.
        /// </summary>
        private void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone        += OnActionNone;

            m_hudMng.m_bindControls.OnActionA           += OnSelect;
            m_hudMng.m_bindControls.OnActionB           += OnActionNone;
            m_hudMng.m_bindControls.OnActionX           += OnActionNone;
            m_hudMng.m_bindControls.OnActionY           += OnActionNone;

            m_hudMng.m_bindControls.OnActionL1          += OnActionNone;
            m_hudMng.m_bindControls.OnActionL2          += OnActionNone;
            m_hudMng.m_bindControls.OnActionL3          += OnActionNone;
            m_hudMng.m_bindControls.OnActionR1          += OnActionNone;
            m_hudMng.m_bindControls.OnActionR2          += OnActionNone;
            m_hudMng.m_bindControls.OnActionR3          += OnActionNone;

            m_hudMng.m_bindControls.OnPadDown           += OnMenuDown;
            m_hudMng.m_bindControls.OnPadUp             += OnMenuUp;
            m_hudMng.m_bindControls.OnMove              += OnMove;

            m_hudMng.m_bindControls.OnPause             += OnActionNone;
            m_hudMng.m_bindControls.OnBack              += OnGameExit;

            m_controlNew.OnEventClick                   += OnClickNew;
            m_controlContinue.OnEventClick              += OnClickContinue;

            m_hudMng.m_bindControls.OnChangedDevice     += OnChangedDevice;
        }
        
        private void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone        -= OnActionNone;

            m_hudMng.m_bindControls.OnActionA           -= OnSelect;
            m_hudMng.m_bindControls.OnActionB           -= OnActionNone;
            m_hudMng.m_bindControls.OnActionX           -= OnActionNone;
            m_hudMng.m_bindControls.OnActionY           -= OnActionNone;

            m_hudMng.m_bindControls.OnActionL1          -= OnActionNone;
            m_hudMng.m_bindControls.OnActionL2          -= OnActionNone;
            m_hudMng.m_bindControls.OnActionL3          -= OnActionNone;
            m_hudMng.m_bindControls.OnActionR1          -= OnActionNone;
            m_hudMng.m_bindControls.OnActionR2          -= OnActionNone;
            m_hudMng.m_bindControls.OnActionR3          -= OnActionNone;

            m_hudMng.m_bindControls.OnPadDown           -= OnMenuDown;
            m_hudMng.m_bindControls.OnPadUp             -= OnMenuUp;
            m_hudMng.m_bindControls.OnMove              -= OnMove;

            m_hudMng.m_bindControls.OnPause             -= OnActionNone;
            m_hudMng.m_bindControls.OnBack              -= OnGameExit;

            m_controlNew.OnEventClick                   -= OnClickNew;
            m_controlContinue.OnEventClick              -= OnClickContinue;
            
            m_hudMng.m_bindControls.OnChangedDevice     -= OnChangedDevice;
        }
        
        private void OnActionNone(object args)
        {
        }

        private void ExitGame()
        {
            Application.Quit();
        }

        /// <summary>
        /// Reacts only on the pad press frame. The popup gets the "EXITGAME" key and ExitGame as
        /// its callback, its widget and fade are shown, and then the HUD moves to "PopupContinue".
        /// </summary>
        private void OnGameExit(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    m_statePopup.SetInit("EXITGAME", ExitGame);
                    m_statePopup.m_widget.gameObject.SetActive(true);
                    m_statePopup.m_sprFadeFront.gameObject.SetActive(true);
                    m_hudMng.NextState("PopupContinue");
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
            }
        }

        /// <summary>
        /// Handles only pad actions; pointer clicks reach the same actions through OnClickNew and
        /// OnClickContinue.
        /// </summary>
        private void OnSelect(object args)
        {
            if (m_bLoaded == false)
            {
                return;
            }

            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    // m_indxMenu stays within 0 to childCount-1 through MenuUp and MenuDown, so it
                    // indexes the three actions when the grid has three children.
                    // Continue stays unavailable without a save, as it is for the pointer.
                    if (m_indxMenu == 0 && !SaveDataMgr.ExistUserData("CurQuestIndex"))
                    {
                        return;
                    }
                    m_listMenuAction[m_indxMenu]();
                }
            }
        }

        /// <summary>
        /// Reacts only on the frame the stick is pressed. A dot product above 0.5 means the
        /// direction lies within 60 degrees of that axis; up is tested before down, e.g. (0.6, 0.8)
        /// gives dotUp 0.8 and moves up, while (0.8, 0.6) only passes the right test and changes
        /// nothing.
        /// </summary>
        private void OnMove(object args)
        {
            PlayerTwoAxisAction action = args as PlayerTwoAxisAction;
            if (action != null)
            {
                m_vec2Move = action.Vector.normalized;
                SetVector2Epsilon(ref m_vec2Move);

                if (action.WasPressed == true)
                {
                    float dotUp = Vector2.Dot(Vector2.up, m_vec2Move);
                    float dotRight = Vector2.Dot(Vector2.right, m_vec2Move);
                    float dotDown = Vector2.Dot(Vector2.down, m_vec2Move);
                    float dotLeft = Vector2.Dot(Vector2.left, m_vec2Move);

                    if (dotUp > 0.5f)
                    {
                        MenuUp();
                    }
                    else if (dotDown > 0.5f)
                    {
                        MenuDown();
                    }
                    else if (dotRight > 0.5f)
                    {
                    }
                    else if (dotLeft > 0.5f)
                    {
                    }
                }
            }
        }

        private void OnMenuDown(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    MenuDown();
                }
            }
        }

        private void OnMenuUp(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    MenuUp();
                }
            }
        }

        /// <summary>
        /// Stops at the last grid child and does not wrap; with three children the index stays at 2
        /// on further presses.
        /// </summary>
        private void MenuDown()
        {
            if (m_bLoaded == false)
            {
                return;
            }

            int max = m_gridMenu.transform.childCount;
            if (m_indxMenu < max - 1)
            {
                m_indxMenu++;
            }
        }

        /// <summary>
        /// Stops at 0 and does not wrap to the last entry.
        /// </summary>
        private void MenuUp()
        {
            if (m_bLoaded == false)
            {
                return;
            }

            if (m_indxMenu > 0)
            {
                m_indxMenu--;
            }
        }

        /// <summary>
        /// Switches the HUD to the "Option" state.
        /// </summary>
        private void ExcuteOption()
        {
            m_hudMng.SetState("Option");
        }

        private void OnClickOption(object args)
        {
            if (m_bLoaded == false)
            {
                return;
            }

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

        /// <summary>
        /// With a saved quest, a confirm popup is shown with NewGameStart as its callback, so
        /// existing progress is not cleared without confirmation; without one the new game starts
        /// directly.
        /// </summary>
        private void ExcuteNew()
        {
            if (SaveDataMgr.ExistUserData("CurQuestIndex") == true)
            {
                m_statePopup.SetInit("Title_option2_Popup", NewGameStart);
                m_statePopup.m_widget.gameObject.SetActive(true);
                m_statePopup.m_sprFadeFront.gameObject.SetActive(true);
                m_hudMng.NextState("PopupContinue");
            }
            else
            {
                NewGameStart();
            }
        }

        /// <summary>
        /// The saved user data is cleared before the player is reset and initialized, so the player
        /// does not pick up the old progress. Quest 1 is written as the current quest and saved,
        /// and NewGame is handed to WaitForMethod with 1.0 and that quest while the fade-out runs.
        /// </summary>
        private void NewGameStart()
        {
            m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

            SaveDataMgr.ClearUserData();

            SDataQuest firstQuest = SystemDataMgr.Instance.QuestMgr.Find(1);

            Player.Instance.IsInitialize = false;
            Player.Instance.Initialize();

            Player.Instance.WriteCurrentQuestInfo(firstQuest.Index);
            Player.Instance.SaveData();

            StartCoroutine(WaitForMethod<SDataQuest>(1.0f, NewGame, firstQuest));
        }

        /// <summary>
        /// Loads the quest's own scene through "StageLoading".
        /// </summary>
        private void NewGame(SDataQuest quest)
        {
            SceneMgr.LoadAsyncAddScene("StageLoading", quest.Scene);
        }


        /// <summary>
        /// Pad input counts only on its press frame, a button click counts at once, and both are
        /// ignored before loading finishes.
        /// </summary>
        private void OnClickNew(object args)
        {
            if (m_bLoaded == false)
            {
                return;
            }

            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    ExcuteNew();
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
                ExcuteNew();
            }
        }
        
        private void CallbackSnsConfirm()
        {
            GameCore.ConnectSNS();
        }

        /// <summary>
        /// Starts the fade-out, initializes the player, and hands StartGame to WaitForMethod with
        /// 1.0.
        /// </summary>
        private void ExcuteContinue()
        {
            m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

            Player.Instance.Initialize();

            StartCoroutine(WaitForMethod(1.0f, StartGame));
        }

        /// <summary>
        /// Same input rule as OnClickNew; a click can only arrive while a save exists, since
        /// CheckConinue disables the collider otherwise.
        /// </summary>
        private void OnClickContinue(object args)
        {
            if (m_bLoaded == false)
            {
                return;
            }

            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    ExcuteContinue();
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
                ExcuteContinue();
            }
        }

        private void OnNextScene(object args)
        {
            if (m_bLoaded == false)
            {
                return;
            }

            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed == true)
                {
                    ExcuteContinue();
                }
            }

            HUDEventControl hudEvent = args as HUDEventControl;
            if (hudEvent != null)
            {
                ExcuteContinue();
            }
        }

        /// <summary>
        /// Loads the camp scene through "cleanup", the same call the revive screen uses when
        /// exiting.
        /// </summary>
        private void StartGame()
        {
            SceneMgr.LoadAsyncAddScene("cleanup", "Camp_UI_01");
        }

        /// <summary>
        /// Sends "Event_MenuOn" only for a device binding whose active device exists and is named
        /// neither "Touch Input Device" nor "None"; mouse, none, touch and any other source get
        /// "Event_MenuOff". With no pad FSM nothing is sent.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null)
            {
                return;
            }

            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
            }
        }
    }
}
