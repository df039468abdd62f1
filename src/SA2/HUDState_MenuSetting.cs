/*
 * Drives the in-game settings screen as one state of a HUD state machine. Awake loads stored
 * options into GameCore, gathers the tab and language buttons, and maps each tab index to its
 * handler. Initialize then copies GameCore into private pending fields and sets the toggles and
 * sliders to match. While the state is active, button handlers change only those pending fields.
 * Nothing takes effect until the apply popup's callback copies them back into GameCore, saves them
 * and reloads the title scene. StateEnable and StateDisable add and remove every input, click,
 * purchase and packet-error subscription in matching pairs, and the cloud and restore actions run
 * through popup states and asynchronous callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using InControl;
using UnityEngine.SceneManagement;

namespace SA2
{
    /// <summary>
    /// Settings state whose working copy of the options lives in its own fields, so the player can
    /// change several values and then apply them together.
    /// </summary>
    public class HUDState_MenuSetting : HUDState
    {
        /// <summary>
        /// Tab identifiers. LinkEventControls casts each loop index i to this enum to find the
        /// tab's handler, so the children of m_gridTabs must be ordered like these values: Graphic
        /// first, Cloud at index 3, and so on.
        /// </summary>
        public enum SettingTab
        {
            Graphic = 0,
            Language,
            Misc,
            Cloud,
            Record,
            Mivafen,

            /// <summary>
            /// Count marker with no entry in m_dicActionTab. A seventh tab child would make the
            /// lookup in LinkEventControls throw KeyNotFoundException.
            /// </summary>
            MAX
        }

        [Space(10)]
        public UISprite m_spriteFade;
        /// <summary>
        /// Dim backdrop behind the screen, shown at alpha 200/255 on enable. StateDisable leaves it
        /// on when the next state is a continue popup or cloud-choose popup, so the backdrop stays
        /// behind those popups.
        /// </summary>
        public UISprite m_sprFadeFront;

        [Header("Buttons")]
        [Space(10)]
        public HUDEventControlButton m_btBack;
        public HUDEventControlButton m_btRestore;

        [Header("Tabs")]
        [Space(10)]
        public UIGrid m_gridTabs;
        /// <summary>
        /// Awake appends every child of m_gridTabs to this list in child order. Index i must
        /// therefore be the SettingTab with value i, and LockingCloud and UnlockCloud reach the
        /// cloud tab through that index.
        /// </summary>
        public List<HUDEventControlButton> m_listTabs = new List<HUDEventControlButton>();

        [Header("Graphics")]
        [Space(10)]
        public HUDEventControlButton m_btAuto;
        /// <summary>
        /// Overlay shown while automatic graphics mode is on. OnAutoGraphics and InitGraphics keep
        /// it in step with m_bAuto.
        /// </summary>
        public UIWidget m_widgetLockGraphics;

        [Space(10)]
        public HUDEventControlButton m_btQualityLow;
        public HUDEventControlButton m_btQualityMid;
        public HUDEventControlButton m_btQualityHigh;

        [Space(10)]
        public HUDEventControlButton m_btResLow;
        public HUDEventControlButton m_btResMid;
        public HUDEventControlButton m_btResHigh;

        [Space(10)]
        public HUDEventControlButton m_btTexMid;
        public HUDEventControlButton m_btTexHigh;

        [Space(10)]
        public HUDEventControlButton m_btFrame30;
        public HUDEventControlButton m_btFrame45;
        public HUDEventControlButton m_btFrameMax;

        [Space(10)]
        public HUDEventControlButton m_btBgm;
        public UISlider m_sliderBgm;
        public HUDEventControlButton m_btSfx;
        public UISlider m_sliderSfx;

        [Space(10)]
        public HUDEventControlButton m_btService;

        [Header("Language")]
        [Space(10)]
        public UIGrid m_gridLanguage;
        /// <summary>
        /// Filled in Awake from the language grid. LinkEventControls gives entry i the language
        /// (GameLanguage)i, and InitLanguage indexes the list by the current language value, so
        /// list order must follow the enum.
        /// </summary>
        public List<HUDEventControlButton> m_listLanguages = new List<HUDEventControlButton>();

        [Header("Misc")]
        [Space(10)]
        public HUDEventControlButton m_btTargetOn;
        public HUDEventControlButton m_btTargetOff;
        public HUDEventControlButton m_btTipOn;
        public HUDEventControlButton m_btTipOff;
        public HUDEventControlButton m_btInvertAxisOn;
        public HUDEventControlButton m_btInvertAxisOff;
        public HUDEventControlButton m_btStickLockOn;
        public HUDEventControlButton m_btStickLockOff;

        [Space(10)]
        public HUDEventControlButton m_btSenserAxisX;
        public UISlider m_sliderSenserX;
        public HUDEventControlButton m_btSenserAxisY;
        public UISlider m_sliderSenserY;

        [Header("Cloud")]
        [Space(10)]
        public HUDEventControlButton m_btDownload;
        public HUDEventControlButton m_btUpload;

        [Space(10)]
        [Header("Record")]
        public UILabel m_recordPlayTime;
        public UILabel m_recordDeaths;
        public UILabel m_recordDay;
        public UILabel m_recordTotalMemorys;

        [Header("Banners")]
        [Space(10)]
        public HUDEventControlButton m_btBannerIre;
        public HUDEventControlButton m_btBannerAnimus;

        [Space(10)]
        public HUDEventControlButton m_btConfirm;

        [Header("States")]
        [Space(10)]
        public HUDState_PopupContinue m_statePopup;
        /// <summary>
        /// Failure popup opened by OpenFailed, for packet errors and for failed purchase or restore
        /// results.
        /// </summary>
        public HUDState_PopupConfirm m_popupFail;
        /// <summary>
        /// Chooser that OnDownFetched and OnUpFetched open once a cloud save exists. SetOn(true) is
        /// used for the download path and SetOn(false) for the upload path.
        /// </summary>
        public HUDState_PopupCloudChoose m_chooseCloud;

        [Header("FSMs")]
        [Space(10)]
        public PlayMakerFSM m_fsmBack;

        public HUDState_MenuSetting() { }

        /// <summary>
        /// Maps each tab to its click handler. Link and unlink look up the same stored delegate, so
        /// the -= in UnLinkEventControls removes exactly what the += added.
        /// </summary>
        private Dictionary<SettingTab, Action<System.Object>> m_dicActionTab = new Dictionary<SettingTab, Action<System.Object>>();

        /// <summary>
        /// Index of the selected tab. InitTab resets it to Graphic, and each tab handler overwrites
        /// it.
        /// </summary>
        private int m_tabSetting;

        /// <summary>
        /// Pending graphics level. It is copied from GameCore in InitGraphics, changed by the
        /// quality buttons, and written back only in CallbackConfirm.
        /// </summary>
        private GraphicsLevel m_levelGraphics;
        private bool m_halfTexture;
        /// <summary>
        /// Pending resolution choice: 0 for low, 1 for mid, 2 for high. InitGraphics uses the same
        /// mapping to pick a toggle.
        /// </summary>
        private int m_levelResolution;

        private GameLanguage m_language;

        /// <summary>
        /// Pending frame rate: 30, 45, or 60 for the Max button. InitGraphics lights a toggle only
        /// for one of these three values.
        /// </summary>
        private int m_frameRate;

        /// <summary>
        /// Automatic graphics flag. It is local to this instance: it starts false and is neither
        /// loaded from nor written to GameCore.
        /// </summary>
        private bool m_bAuto;
        private bool m_autoTarget;
        private bool m_invert;
        private bool m_tip;
        private bool m_stickLock;

        #region HUD

        /// <summary>
        /// Unity start-up hook. It fills GameCore from storage and builds the button lists and tab
        /// map that Initialize and LinkEventControls depend on.
        /// </summary>
        private void Awake()
        {
            this.m_stateName = "MenuSetting";

            // Puts stored options into GameCore, which the Init methods later read as their
            // source.
            LoadOptionData();

            // Unlike the language loop below, this loop has no null check. Every child of the tab
            // grid is expected to carry a HUDEventControlButton.
            for (int i = 0; i < m_gridTabs.transform.childCount; i++)
            {
                HUDEventControlButton button = m_gridTabs.transform.GetChild(i).GetComponent<HUDEventControlButton>();
                m_listTabs.Add(button);
            }

            // Every tab index from 0 to m_listTabs.Count - 1 needs a key here, because
            // LinkEventControls and UnLinkEventControls look up each one.
            m_dicActionTab.Add(SettingTab.Graphic, this.OnTabGraphic);
            m_dicActionTab.Add(SettingTab.Language, this.OnTabLanguage);
            m_dicActionTab.Add(SettingTab.Misc, this.OnTabMisc);
            m_dicActionTab.Add(SettingTab.Cloud, this.OnCloud);
            m_dicActionTab.Add(SettingTab.Record, this.OnTabRecord);
            m_dicActionTab.Add(SettingTab.Mivafen, this.OnTabMivafen);

            // The label uses the child index i, but LinkEventControls assigns languages by list
            // index. A child without the button component is skipped, which shifts the list
            // against the child order, so every child should carry one.
            for (int i = 0; i < m_gridLanguage.transform.childCount; i++)
            {
                HUDEventControlButton langbutton = m_gridLanguage.transform.GetChild(i).GetComponent<HUDEventControlButton>();
                if (langbutton != null)
                {
                    m_listLanguages.Add(langbutton);

                    UILabel langlabel = langbutton.GetComponentInChildren<UILabel>();
                    if (langlabel != null)
                    {
                        // Sets each button's caption from a localized name key chosen by its
                        // position. Any index past the listed languages falls back to the English
                        // key.
                        switch ((GameLanguage)i)
                        {
                            case GameLanguage.EN: langlabel.text = Util.LocalizedNameString("ENGLISH"); break;
                            case GameLanguage.KR: langlabel.text = Util.LocalizedNameString("KOREAN"); break;
                            case GameLanguage.JP: langlabel.text = Util.LocalizedNameString("JAPANESE"); break;
                            case GameLanguage.CS: langlabel.text = Util.LocalizedNameString("CHINESESIMPLIFIED"); break;
                            case GameLanguage.CT: langlabel.text = Util.LocalizedNameString("CHINESETRADITIONAL"); break;
                            case GameLanguage.BR: langlabel.text = Util.LocalizedNameString("BRAZILIAN"); break;
                            case GameLanguage.DE: langlabel.text = Util.LocalizedNameString("GERMAN"); break;
                            case GameLanguage.ES: langlabel.text = Util.LocalizedNameString("SPANISH"); break;
                            case GameLanguage.RU: langlabel.text = Util.LocalizedNameString("RUSSIAN"); break;
                            case GameLanguage.TH: langlabel.text = Util.LocalizedNameString("THAI"); break;
                            case GameLanguage.FR: langlabel.text = Util.LocalizedNameString("FRENCH"); break;
                            case GameLanguage.VN: langlabel.text = Util.LocalizedNameString("VIETNAMESE"); break;
                            case GameLanguage.IT: langlabel.text = Util.LocalizedNameString("ITALIAN"); break;
                            default: langlabel.text = Util.LocalizedNameString("ENGLISH"); break;
                        }

                    }

                    // Connects each language button's drag component to the scroll view on the
                    // grid's parent, so a drag that starts on a button scrolls the list.
                    var drg = langbutton.GetComponent<UIDragScrollView>();
                    if (drg != null)
                    {
                        var sc = m_gridLanguage.transform.parent.GetComponent<UIScrollView>();
                        if (sc != null)
                        {
                            drg.scrollView = sc;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per instance, guarded by m_bInitialize. It stores the manager and state id and
        /// then fills every tab's controls from GameCore. m_listTabs and m_listLanguages must
        /// already be filled by Awake.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (this.m_bInitialize) { return; }

            this.m_bInitialize = true;

            this.m_hudMng = hudMng;
            this.m_state = state;

            HUD_Initialize();

            bool rewidget = false;

            // When the widget's object is inactive, it is turned on for the Init calls and turned
            // off again afterwards, so its visible state is the same before and after.
            if (m_widget.gameObject.activeSelf == false)
            {
                m_widget.gameObject.SetActive(true);
                rewidget = true;
            }

            // InitLanguage indexes m_listLanguages by the current language. A value outside the
            // list's range throws ArgumentOutOfRangeException.
            InitTab();
            InitGraphics();
            InitLanguage();
            InitMisc();
            InitRecord();

            if (rewidget)
            {
                m_widget.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called each time the screen becomes the active state. It shows the backdrop, refreshes
        /// the cloud tab lock, subscribes the handlers and syncs the confirm hint with the current
        /// input device.
        /// </summary>
        public override void StateEnable()
        {
            m_sprFadeFront.gameObject.SetActive(true);
            m_sprFadeFront.alpha = 200f / 255f;

            // Runs on every entry, so a change to the Setting menu lock made while the screen was
            // away shows on the next visit.
            CheckLocking();

            LinkEventControls();

            // Applies the last input type right away instead of waiting for a device-change event.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// Unsubscribes first, so none of this screen's handlers react while the next state is
        /// showing.
        /// </summary>
        public override void StateDisable()
        {
            UnLinkEventControls();

            // The backdrop stays visible under a continue popup or cloud-choose popup and is
            // hidden for any other next state.
            if (!(m_hudMng.GetNextState() is HUDState_PopupContinue) && !(m_hudMng.GetNextState() is HUDState_PopupCloudChoose))
            {
                m_sprFadeFront.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Refreshes the play-time label every frame from the stored play time plus
        /// Time.realtimeSinceStartup. For example, 3600 plus 120.5 gives 3720.5, which is then
        /// passed to Util.ConvertSimpleTimeString.
        /// </summary>
        public override void UpdateProcessing()
        {
            m_recordPlayTime.text = Util.ConvertSimpleTimeString(Player.Instance.PlayTime + Time.realtimeSinceStartup);
        }

        public override void Destroy()
        {
            HUD_Destroy();
        }

        /// <summary>
        /// Hides the service button entirely when it has no child sprite. Otherwise it sets that
        /// sprite's name.
        /// </summary>
        private void HUD_Initialize()
        {
            UISprite icon = m_btService.GetComponentInChildren<UISprite>();
            if (icon == null)
            {
                m_btService.gameObject.SetActive(false);
                return;
            }

            icon.spriteName = "GooglePlus";
        }

        private void HUD_Destroy()
        {
        }

        /// <summary>
        /// Every += here has a matching -= in UnLinkEventControls. If a subscription is added to
        /// only one of the two, handlers pile up and fire several times after the screen is entered
        /// repeatedly.
        /// </summary>
        protected virtual void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += this.OnActionNone;

            m_hudMng.m_bindControls.OnActionA += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionB += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionX += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionY += this.OnNextScene;

            m_hudMng.m_bindControls.OnActionL1 += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += this.OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += this.OnNextScene;

            m_hudMng.m_bindControls.OnPause += this.OnNextScene;
            // The pad back action and the back button share OnBack, which tells the two apart by
            // the argument type.
            m_hudMng.m_bindControls.OnBack += this.OnBack;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

            m_btBack.OnEventClick += this.OnBack;
            m_btRestore.OnEventClick += this.OnRestore;

            // Restore and purchase results arrive through this static event, and only while the
            // screen is active.
            InAppPurchaseMgr.OnPurchased += this.OnPurchased;

            PacketController.Instance.OnEventError += OnPacketError;

            // Button i is bound to the handler stored for (SettingTab)i.
            for (int i = 0; i < m_listTabs.Count; i++)
            {
                m_listTabs[i].OnEventClick += m_dicActionTab[(SettingTab)i];
            }

            m_btAuto.OnEventClick += this.OnAutoGraphics;

            m_btQualityLow.OnEventClick += this.OnQualityLow;
            m_btQualityMid.OnEventClick += this.OnQualityMid;
            m_btQualityHigh.OnEventClick += this.OnQualityHigh;

            m_btResLow.OnEventClick += this.OnResolutionLow;
            m_btResMid.OnEventClick += this.OnResolutionMid;
            m_btResHigh.OnEventClick += this.OnResolutionHigh;

            m_btTexMid.OnEventClick += this.OnTextureMid;
            m_btTexHigh.OnEventClick += this.OnTextureHigh;

            m_btFrame30.OnEventClick += this.OnFrameRate30;
            m_btFrame45.OnEventClick += this.OnFrameRate45;
            m_btFrameMax.OnEventClick += this.OnFrameRateMax;

            m_btBgm.OnEventClick += this.OnBgm;

            m_btSfx.OnEventClick += this.OnSfx;

            m_btConfirm.OnEventClick += OnConfirm;

            // Sets each language button's data to (GameLanguage)i on every link. OnSelectLanguage
            // reads the language back from this data.
            for (int i = 0; i < m_listLanguages.Count; i++)
            {
                m_listLanguages[i].data = (GameLanguage)i;

                m_listLanguages[i].OnEventClick += this.OnSelectLanguage;
            }

            m_btTargetOn.OnEventClick += this.OnTargetOn;
            m_btTargetOff.OnEventClick += this.OnTargetOff;
            m_btStickLockOn.OnEventClick += this.OnStickOn;
            m_btStickLockOff.OnEventClick += this.OnStickOff;
            m_btTipOn.OnEventClick += this.OnTipOn;
            m_btTipOff.OnEventClick += this.OnTipOff;
            m_btInvertAxisOn.OnEventClick += this.OnInvertOn;
            m_btInvertAxisOff.OnEventClick += this.OnInvertOff;

            m_btBannerIre.OnEventClick += OnBannerIre;
            m_btBannerAnimus.OnEventClick += OnBannerAnimus;

            m_btService.OnEventClick += OnService;

            m_btDownload.OnEventClick += this.OnDownload;
            m_btUpload.OnEventClick += this.OnUpload;
        }

        /// <summary>
        /// Mirror of LinkEventControls. Method groups on the same instance compare equal, so each
        /// -= removes the delegate that the matching += added.
        /// </summary>
        protected virtual void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= this.OnActionNone;

            m_hudMng.m_bindControls.OnActionA -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= this.OnNextScene;

            m_hudMng.m_bindControls.OnActionL1 -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= this.OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= this.OnNextScene;

            m_hudMng.m_bindControls.OnPause -= this.OnNextScene;
            m_hudMng.m_bindControls.OnBack -= this.OnBack;

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

            m_btBack.OnEventClick -= this.OnBack;
            m_btRestore.OnEventClick -= this.OnRestore;

            InAppPurchaseMgr.OnPurchased -= this.OnPurchased;

            PacketController.Instance.OnEventError -= OnPacketError;

            for (int i = 0; i < m_listTabs.Count; i++)
            {
                m_listTabs[i].OnEventClick -= m_dicActionTab[(SettingTab)i];
            }

            m_btAuto.OnEventClick -= this.OnAutoGraphics;

            m_btQualityLow.OnEventClick -= this.OnQualityLow;
            m_btQualityMid.OnEventClick -= this.OnQualityMid;
            m_btQualityHigh.OnEventClick -= this.OnQualityHigh;

            m_btResLow.OnEventClick -= this.OnResolutionLow;
            m_btResMid.OnEventClick -= this.OnResolutionMid;
            m_btResHigh.OnEventClick -= this.OnResolutionHigh;

            m_btTexMid.OnEventClick -= this.OnTextureMid;
            m_btTexHigh.OnEventClick -= this.OnTextureHigh;

            m_btFrame30.OnEventClick -= this.OnFrameRate30;
            m_btFrame45.OnEventClick -= this.OnFrameRate45;
            m_btFrameMax.OnEventClick -= this.OnFrameRateMax;

            m_btBgm.OnEventClick -= this.OnBgm;

            m_btSfx.OnEventClick -= this.OnSfx;

            m_btConfirm.OnEventClick -= OnConfirm;

            for (int i = 0; i < m_listLanguages.Count; i++)
            {
                m_listLanguages[i].OnEventClick -= this.OnSelectLanguage;
            }

            m_btTargetOn.OnEventClick -= this.OnTargetOn;
            m_btTargetOff.OnEventClick -= this.OnTargetOff;
            m_btStickLockOn.OnEventClick -= this.OnStickOn;
            m_btStickLockOff.OnEventClick -= this.OnStickOff;
            m_btTipOn.OnEventClick -= this.OnTipOn;
            m_btTipOff.OnEventClick -= this.OnTipOff;
            m_btInvertAxisOn.OnEventClick -= this.OnInvertOn;
            m_btInvertAxisOff.OnEventClick -= this.OnInvertOff;

            m_btBannerIre.OnEventClick -= OnBannerIre;
            m_btBannerAnimus.OnEventClick -= OnBannerAnimus;

            m_btService.OnEventClick -= OnService;

            m_btDownload.OnEventClick -= this.OnDownload;
            m_btUpload.OnEventClick -= this.OnUpload;
        }

        private void OnActionNone(System.Object args)
        {
        }

        /// <summary>
        /// Receives the face, shoulder and pause actions bound in LinkEventControls. It changes no
        /// state of this screen.
        /// </summary>
        private void OnNextScene(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
            }
        }

        /// <summary>
        /// A pad press sends the back FSM its click event and returns to the previous state, but
        /// only while m_spriteFade is hidden. A click on the back button returns directly, with no
        /// FSM event and no fade check.
        /// </summary>
        private void OnBack(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                if (m_spriteFade.gameObject.activeSelf == false)
                {
                    m_fsmBack.SendEvent("NGUI / ON CLICK");

                    this.m_hudMng.PrevState();
                }
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {   
                this.m_hudMng.PrevState();
            }
        }

        /// <summary>
        /// Shows the loading overlay and then starts the purchase restore. The overlay is ended by
        /// OnPurchased or OpenFailed when the result arrives.
        /// </summary>
        private void OnRestore(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_hudMng.m_fsmFadeInOut.SendEvent("Event_Loading");

                InAppPurchaseMgr.Restore();
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_hudMng.m_fsmFadeInOut.SendEvent("Event_Loading");

                InAppPurchaseMgr.Restore();

            }
        }

        /// <summary>
        /// The tab handlers only record the chosen index in m_tabSetting. A pad press counts only
        /// on the frame the action WasPressed, while a click counts whenever the argument is a
        /// HUDEventControl.
        /// </summary>
        private void OnTabGraphic(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Graphic;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Graphic;
            }
        }

        private void OnTabLanguage(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Language;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Language;
            }
        }

        private void OnTabMisc(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Misc;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Misc;
            }
        }

        private void OnTabRecord(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Record;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Record;
            }
        }

        private void OnTabMivafen(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Mivafen;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Mivafen;
            }
        }

        private void OnCloud(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                m_tabSetting = (int)SettingTab.Cloud;
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tabSetting = (int)SettingTab.Cloud;
            }
        }

        /// <summary>
        /// Only clicks toggle automatic mode. Each click flips m_bAuto and shows or hides the lock
        /// overlay to match.
        /// </summary>
        private void OnAutoGraphics(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_bAuto = !m_bAuto;

                m_widgetLockGraphics.gameObject.SetActive(m_bAuto);
            }
        }

        /// <summary>
        /// The quality, resolution, texture and frame-rate handlers react only to clicks, and they
        /// change only the pending fields. GameCore is untouched until CallbackConfirm.
        /// </summary>
        private void OnQualityLow(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelGraphics = GraphicsLevel.Low;
            }
        }

        private void OnQualityMid(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelGraphics = GraphicsLevel.Mid;
            }
        }

        private void OnQualityHigh(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelGraphics = GraphicsLevel.High;
            }
        }

        /// <summary>
        /// Resolution low stores 0, mid stores 1 and high stores 2, the values InitGraphics checks.
        /// </summary>
        private void OnResolutionLow(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelResolution = 0;
            }
        }

        private void OnResolutionMid(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelResolution = 1;
            }
        }

        private void OnResolutionHigh(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_levelResolution = 2;
            }
        }

        /// <summary>
        /// The Mid texture button means half textures, stored as true. The High button stores
        /// false.
        /// </summary>
        private void OnTextureMid(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_halfTexture = true;
            }
        }

        private void OnTextureHigh(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_halfTexture = false;
            }
        }

        private void OnFrameRate30(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_frameRate = 30;
            }
        }

        private void OnFrameRate45(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_frameRate = 45;
            }
        }

        /// <summary>
        /// The Max button stores 60. InitGraphics maps 60 back to this button's toggle.
        /// </summary>
        private void OnFrameRateMax(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_frameRate = 60;
            }
        }

        /// <summary>
        /// The sound volumes are read from m_sliderBgm and m_sliderSfx in CallbackConfirm, not set
        /// by these button handlers.
        /// </summary>
        private void OnBgm(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
            }
        }

        private void OnSfx(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
            }
        }

        /// <summary>
        /// The targeting, stick-lock, tip and invert handlers react only to clicks. Each one sets
        /// its pending flag to a fixed value, so repeated clicks make no further change.
        /// </summary>
        private void OnTargetOn(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_autoTarget = true;
            }
        }

        private void OnTargetOff(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_autoTarget = false;
            }
        }

        private void OnStickOn(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_stickLock = true;
            }
        }

        private void OnStickOff(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_stickLock = false;
            }
        }

        private void OnTipOn(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tip = true;
            }
        }

        private void OnTipOff(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_tip = false;
            }
        }

        private void OnInvertOn(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_invert = true;
            }
        }

        private void OnInvertOff(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                m_invert = false;
            }
        }

        /// <summary>
        /// Both the pad path and the click path open the same store page through
        /// Application.OpenURL.
        /// </summary>
        private void OnBannerIre(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivafen.ire");
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivafen.ire");
            }
        }

        private void OnBannerAnimus(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivafen.animus");
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivafen.animus");
            }
        }

        /// <summary>
        /// Opens the achievements view of AchievementMgr.
        /// </summary>
        private void OpenService()
        {
            AchievementMgr.ShowAchievements();
        }

        private void OnService(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                OpenService();
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                OpenService();
            }
        }

        /// <summary>
        /// Sets up the shared popup with the download question and callback, then switches to it.
        /// CallbackDownload runs only if the popup invokes its callback.
        /// </summary>
        private void OpenDownload()
        {
            m_statePopup.SetInit("iCloud_Download_Confirmation", CallbackDownload);

            m_hudMng.NextState("PopupContinue");
        }

        /// <summary>
        /// Stops silently when the cloud cannot be used. Otherwise it shows the loading overlay,
        /// and the fetch result arrives in OnDownFetched.
        /// </summary>
        private void CallbackDownload()
        {
            if (CloudMgr.CanUseCloud() == false)
            {
                return;
            }

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_Loading");

            CloudMgr.Fetch(OnDownFetched);
        }

        /// <summary>
        /// Ends the overlay before the null check, so it closes whether or not a cloud save was
        /// found. A found save is stored on the manager for the chooser, and the chooser's backdrop
        /// is turned on after the state switch.
        /// </summary>
        private void OnDownFetched(SaveFileInfo file_info)
        {
            m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");

            if (file_info == null)
            {
                return;
            }

            m_hudMng.CloudSave = file_info;

            m_chooseCloud.SetOn(true);

            m_hudMng.NextState("PopupCloudChoose");

            m_chooseCloud.m_sprFadeFront.gameObject.SetActive(true);
        }

        private void OnDownload(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                OpenDownload();
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                OpenDownload();
            }
        }

        /// <summary>
        /// Same popup flow as OpenDownload, with the upload question and CallbackUpload.
        /// </summary>
        private void OpenUpload()
        {
            m_statePopup.SetInit("iCloud_Upload_Confirmation", CallbackUpload);

            m_hudMng.NextState("PopupContinue");
        }

        /// <summary>
        /// The cloud availability check and loading overlay match CallbackDownload. The fetch first
        /// checks whether a cloud save already exists.
        /// </summary>
        private void CallbackUpload()
        {
            if (CloudMgr.CanUseCloud() == false)
            {
                return;
            }

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_Loading");

            CloudMgr.Fetch(OnUpFetched);
        }

        /// <summary>
        /// With no cloud save, the upload starts right away and the overlay stays until
        /// OnEndUpload. With an existing save, the overlay ends and the chooser opens in upload
        /// mode, so the player decides which save to keep.
        /// </summary>
        private void OnUpFetched(SaveFileInfo file_info)
        {
            if (file_info == null)
            {
                CloudMgr.Upload(OnEndUpload);
            }
            else
            {
                m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");

                m_hudMng.CloudSave = file_info;

                m_chooseCloud.SetOn(false);

                m_hudMng.NextState("PopupCloudChoose");

                m_chooseCloud.m_sprFadeFront.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Ends the loading overlay whatever the upload result was.
        /// </summary>
        private void OnEndUpload(bool success)
        {
            m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");

            if (success == true)
            {
            }
        }

        private void OnUpload(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                OpenUpload();
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                OpenUpload();
            }
        }

        /// <summary>
        /// Asks for confirmation before applying, because applying restarts the game.
        /// </summary>
        private void OpenConfirm()
        {
            m_statePopup.SetInit("APPLYNOW", CallbackConfirm);

            m_hudMng.NextState("PopupContinue");
        }

        /// <summary>
        /// Copies every pending value into GameCore, with the slider values read at this moment,
        /// and then saves them. It then clears ResourcesMgr.isInitialize, fades out and loads the
        /// title scene one second later.
        /// </summary>
        private void CallbackConfirm()
        {
            GameCore.optionLanguage = m_language;

            GameCore.Graphics_Level = m_levelGraphics;

            GameCore.ScreenResolution = m_levelResolution;

            GameCore.HalfTexture = m_halfTexture;

            GameCore.Framerate = m_frameRate;

            GameCore.OptionXAxis = m_sliderSenserX.value;

            GameCore.OptionYAxis = m_sliderSenserY.value;

            GameCore.OptionBGM = m_sliderBgm.value;

            GameCore.OptionSFX = m_sliderSfx.value;

            GameCore.AutoLock = m_autoTarget;

            GameCore.InvertCamera = m_invert;

            GameCore.AutoGuide = m_tip;

            GameCore.StickLock = m_stickLock;

            SaveOptionData();

            ResourcesMgr.isInitialize = false;

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

            // Invoke finds the method by its name string, so renaming RestartGame breaks the
            // restart without any compile error.
            this.Invoke("RestartGame", 1.0f);
        }

        private void RestartGame()
        {
            SceneManager.LoadScene("Title");
        }

        private void OnConfirm(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
                OpenConfirm();
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                OpenConfirm();
            }
        }

        private void SelectLanguage(GameLanguage lang)
        {
            m_language = lang;
        }

        /// <summary>
        /// Only clicks select a language. The language comes from the button data set in
        /// LinkEventControls and becomes the pending language until confirmed.
        /// </summary>
        private void OnSelectLanguage(System.Object args)
        {
            InControl.PlayerAction button = args as InControl.PlayerAction;
            if (button != null && button.WasPressed == true)
            {
            }

            HUDEventControl button1 = args as HUDEventControl;
            if (button1 != null)
            {
                SelectLanguage((GameLanguage)button1.data);
            }
        }

        /// <summary>
        /// Resets the selection to the Graphic tab and switches on that tab's toggle when one
        /// exists.
        /// </summary>
        private void InitTab()
        {
            this.m_tabSetting = (int)SettingTab.Graphic;

            UIToggle toggle = m_listTabs[m_tabSetting].GetComponent<UIToggle>();
            if (toggle != null)
            {
                toggle.Set(true, true);
            }
        }

        /// <summary>
        /// Loads the pending graphics values and switches on the matching toggle in each group. A
        /// value outside the listed cases, such as a frame rate of 40, leaves that group's toggles
        /// as they were. Each of these buttons must carry a UIToggle, because GetComponent results
        /// here are used without null checks.
        /// </summary>
        private void InitGraphics()
        {
            m_levelGraphics = GameCore.Graphics_Level;
            m_halfTexture = GameCore.HalfTexture;
            m_levelResolution = GameCore.ScreenResolution;
            m_frameRate = GameCore.Framerate;

            // The auto toggle and lock overlay follow m_bAuto, which is false on a new instance.
            UIToggle toggleAuto = m_btAuto.GetComponent<UIToggle>();
            if (toggleAuto != null)
            {
                if (m_bAuto == true)
                {
                    toggleAuto.Set(true, true);

                    m_widgetLockGraphics.gameObject.SetActive(true);
                }
                else
                {
                    toggleAuto.Set(false, true);

                    m_widgetLockGraphics.gameObject.SetActive(false);
                }
            }

            if (m_levelGraphics == GraphicsLevel.Low)
            {
                m_btQualityLow.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_levelGraphics == GraphicsLevel.Mid)
            {
                m_btQualityMid.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_levelGraphics == GraphicsLevel.High)
            {
                m_btQualityHigh.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_halfTexture)
            {
                m_btTexMid.GetComponent<UIToggle>().Set(true, true);
            }
            else
            {
                m_btTexHigh.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_levelResolution == 0)
            {
                m_btResLow.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_levelResolution == 1)
            {
                m_btResMid.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_levelResolution == 2)
            {
                m_btResHigh.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_frameRate == 30)
            {
                m_btFrame30.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_frameRate == 45)
            {
                m_btFrame45.GetComponent<UIToggle>().Set(true, true);
            }
            else if (m_frameRate == (int)60)
            {
                m_btFrameMax.GetComponent<UIToggle>().Set(true, true);
            }
        }

        /// <summary>
        /// Sliders take the GameCore values directly, and the four flags become pending copies. For
        /// each On/Off pair, only the toggle matching the flag is switched on.
        /// </summary>
        private void InitMisc()
        {
            m_sliderSenserX.value = GameCore.OptionXAxis;
            m_sliderSenserY.value = GameCore.OptionYAxis;
            m_sliderBgm.value = GameCore.OptionBGM;
            m_sliderSfx.value = GameCore.OptionSFX;
            m_autoTarget = GameCore.AutoLock;
            m_invert = GameCore.InvertCamera;
            m_tip = GameCore.AutoGuide;
            m_stickLock = GameCore.StickLock;

            if (m_autoTarget)
            {
                m_btTargetOn.GetComponent<UIToggle>().Set(true, true);
            }
            else
            {
                m_btTargetOff.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_invert)
            {
                m_btInvertAxisOn.GetComponent<UIToggle>().Set(true, true);
            }
            else
            {
                m_btInvertAxisOff.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_tip)
            {
                m_btTipOn.GetComponent<UIToggle>().Set(true, true);
            }
            else
            {
                m_btTipOff.GetComponent<UIToggle>().Set(true, true);
            }

            if (m_stickLock)
            {
                m_btStickLockOn.GetComponent<UIToggle>().Set(true, true);
            }
            else
            {
                m_btStickLockOff.GetComponent<UIToggle>().Set(true, true);
            }
        }

        /// <summary>
        /// Fills the record labels from Player. The memory total adds the MemoryShard of each
        /// player grade from 1 to Level, plus the shards currently held. For example, Level 3 with
        /// grades worth 10, 20 and 30 and 5 held shows 65. Level 0 skips the loop. Every level up
        /// to Level needs grade data, because Find's result is used without a null check.
        /// </summary>
        private void InitRecord()
        {
            m_recordPlayTime.text = Util.ConvertSimpleTimeString(Player.Instance.PlayTime + Time.realtimeSinceStartup);
            m_recordDeaths.text = Player.Instance.DiedCount.ToString();
            m_recordDay.text = Player.Instance.VisableRounds.ToString();

            int memoryShard = 0;
            for (int i = 1; i <= Player.Instance.Level; i++)
            {
                SDataPlayer playerGrade = SystemDataMgr.Instance.PlayerMgr.Find(i);
                memoryShard += playerGrade.MemoryShard;
            }

            m_recordTotalMemorys.text = (memoryShard + Player.Instance.Memoryshard).ToString();
        }

        /// <summary>
        /// Sets the pending language to the current GameCore language and switches on its button's
        /// toggle.
        /// </summary>
        private void InitLanguage()
        {
            m_language = GameCore.optionLanguage;

            switch (GameCore.optionLanguage)
            {
                case GameLanguage.EN: break;
                case GameLanguage.KR: break;
                case GameLanguage.JP: break;
                case GameLanguage.CS: break;
                case GameLanguage.CT: break;
                case GameLanguage.BR: break;
                case GameLanguage.DE: break;
                case GameLanguage.ES: break;
                case GameLanguage.RU: break;
                case GameLanguage.TH: break;
                case GameLanguage.FR: break;
                case GameLanguage.VN: break;
                case GameLanguage.IT: break;
            }

            // The current language's value is used as a list index, so it must be below
            // m_listLanguages.Count.
            UIToggle toggleLanguage = m_listLanguages[(int)GameCore.optionLanguage].GetComponent<UIToggle>();
            if (toggleLanguage != null)
            {
                toggleLanguage.Set(true, true);
            }
        }

        public void SetXAxis(UISlider slider)
        {
        }

        public void SetYAxis(UISlider slider)
        {
        }

        public void SetBGM(UISlider slider)
        {
        }

        public void SetSFX(UISlider slider)
        {
        }

        /// <summary>
        /// Writes the current GameCore values, not the pending fields, under fixed keys and commits
        /// them with one SaveApplicationData call. The keys must match those in LoadOptionData, for
        /// example StickLock is stored as "OptionVirtualPad".
        /// </summary>
        private void SaveOptionData()
        {
            SaveDataMgr.WriteApplicationData<int>("GraphicsLevel", (int)GameCore.Graphics_Level);
            SaveDataMgr.WriteApplicationData<bool>("TextureLevel", GameCore.HalfTexture);
            SaveDataMgr.WriteApplicationData<int>("ResolutionLevel", (int)GameCore.ScreenResolution);

            SaveDataMgr.WriteApplicationData<int>("FrameRate", (int)GameCore.Framerate);

            SaveDataMgr.WriteApplicationData<float>("OptionXAxis", GameCore.OptionXAxis);
            SaveDataMgr.WriteApplicationData<float>("OptionYAxis", GameCore.OptionYAxis);

            SaveDataMgr.WriteApplicationData<bool>("OptionAutoLock", GameCore.AutoLock);
            SaveDataMgr.WriteApplicationData<bool>("OptionAutoGuide", GameCore.AutoGuide);
            SaveDataMgr.WriteApplicationData<bool>("OptionVirtualPad", GameCore.StickLock);
            SaveDataMgr.WriteApplicationData<bool>("OptionInvertCamera", GameCore.InvertCamera);

            SaveDataMgr.WriteApplicationData<int>("OptionLanguage", (int)GameCore.optionLanguage);

            SaveDataMgr.WriteApplicationData<float>("OptionBGM", GameCore.OptionBGM);
            SaveDataMgr.WriteApplicationData<float>("OptionSFX", GameCore.OptionSFX);

            SaveDataMgr.SaveApplicationData();
        }

        /// <summary>
        /// Each stored key overwrites GameCore only when it loads, so a missing key leaves
        /// GameCore's current value. The exceptions are AutoGuide, which defaults to true, and
        /// InvertCamera and StickLock, which default to false. On a first run with no keys, those
        /// three defaults are set, the rest stay as they are, and SaveOptionData then writes the
        /// full set.
        /// </summary>
        private void LoadOptionData()
        {
            float xaxis;
            if (SaveDataMgr.LoadApplicationData<float>("OptionXAxis", out xaxis) == true)
            {
                GameCore.OptionXAxis = xaxis;
            }

            float yaxis;
            if (SaveDataMgr.LoadApplicationData<float>("OptionYAxis", out yaxis) == true)
            {
                GameCore.OptionYAxis = yaxis;
            }

            int glevel;
            if (SaveDataMgr.LoadApplicationData<int>("GraphicsLevel", out glevel) == true)
            {
                // Stored ints are cast to the enum without a range check, so any stored number
                // passes through unchanged.
                GameCore.Graphics_Level = (GraphicsLevel)glevel;
            }

            int rlevel;
            if (SaveDataMgr.LoadApplicationData<int>("ResolutionLevel", out rlevel) == true)
            {
                GameCore.ScreenResolution = rlevel;
            }

            int fps;
            if (SaveDataMgr.LoadApplicationData<int>("FrameRate", out fps) == true)
            {
                GameCore.Framerate = fps;
            }

            bool tlevel;
            if (SaveDataMgr.LoadApplicationData<bool>("TextureLevel", out tlevel) == true)
            {
                GameCore.HalfTexture = tlevel;
            }

            bool autorun;
            // AutoRun is read here, but SaveOptionData writes no key for it.
            if (SaveDataMgr.LoadApplicationData<bool>("OptionAutoRun", out autorun) == true)
            {
                GameCore.AutoRun = autorun;
            }

            bool autolock;
            if (SaveDataMgr.LoadApplicationData<bool>("OptionAutoLock", out autolock) == true)
            {
                GameCore.AutoLock = autolock;
            }

            bool autoguide;
            if (SaveDataMgr.LoadApplicationData<bool>("OptionAutoGuide", out autoguide) == true)
            {
                GameCore.AutoGuide = autoguide;
            }
            else
            {
                GameCore.AutoGuide = true;
            }

            bool invert;
            if (SaveDataMgr.LoadApplicationData<bool>("OptionInvertCamera", out invert) == true)
            {
                GameCore.InvertCamera = invert;
            }
            else
            {
                GameCore.InvertCamera = false;
            }

            bool vpad;
            if (SaveDataMgr.LoadApplicationData<bool>("OptionVirtualPad", out vpad) == true)
            {
                GameCore.StickLock = vpad;
            }
            else
            {
                GameCore.StickLock = false;
            }

            // language
            int lang;
            if (SaveDataMgr.LoadApplicationData<int>("OptionLanguage", out lang) == true)
            {
                GameCore.optionLanguage = (GameLanguage)lang;
            }

            float bgm;
            if (SaveDataMgr.LoadApplicationData<float>("OptionBGM", out bgm) == true)
            {
                GameCore.OptionBGM = bgm;
            }

            float sfx;
            if (SaveDataMgr.LoadApplicationData<float>("OptionSFX", out sfx) == true)
            {
                GameCore.OptionSFX = sfx;
            }

            SaveOptionData();
        }

        /// <summary>
        /// Any packet error reported while the screen is active opens the purchase-failure popup
        /// with its code.
        /// </summary>
        void OnPacketError(int error_code, string error)
        {
            OpenFailed(error_code);
        }

        /// <summary>
        /// Turns on the popup's widget and backdrop before the state switch, fills in the failure
        /// text with the code and no callback, then ends any loading overlay.
        /// </summary>
        void OpenFailed(int error_code)
        {
            m_popupFail.m_widget.gameObject.SetActive(true);
            m_popupFail.m_sprFadeFront.gameObject.SetActive(true);

            m_popupFail.SetInit("Fail_Purchase", error_code, null);

            m_hudMng.NextState("PopupConfirm");

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");
        }

        /// <summary>
        /// An index of -1 marks a failed purchase or restore. Otherwise the market entry's contents
        /// and items are granted, the DLC menu content is updated, and the player data is written
        /// and saved. The currency display and particle run even when no entry is found. m_hudMng
        /// must be a HudMainMenuMng, or the casts throw InvalidCastException.
        /// </summary>
        void OnPurchased(int error_code, int index)
        {
            if (index == -1)
            {
                OpenFailed(error_code);
                return;
            }

            SDataMarket marketData = SystemDataMgr.Instance.MarketMgr.Find(index);
            if (marketData != null)
            {
                List<RewardContentInfo> contents = marketData.RewardItems.contents;
                if (contents != null)
                {
                    for (int i = 0; i < contents.Count; i++)
                    {
                        Player.Instance.ManagerContents.SetContent(contents[i]);
                    }
                }

                List<RewardItemInfo> items = marketData.RewardItems.items;
                if (items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Generate returning 0 is only logged, and the loop goes on to the next
                        // item.
                        long generateID = Player.Instance.InvenMgr.Generate(items[i].index, items[i].count);
                        if (generateID == 0)
                        {
                            Debug.LogError("not generate inven item");
                        }
                    }
                }

                Player.Instance.ManagerContents.SetLockMenu(ContentType.Menu, MenuType.DLC1_Buy);

                Player.Instance.WriteContents();
                Player.Instance.WriteInventory();
                Player.Instance.SaveData();
            }

            ((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);

            Util.PlayParticle("Particle/UI/UI_A2_Shop_01", ((HudMainMenuMng)m_hudMng).m_trsEffect);

            m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");
        }

        /// <summary>
        /// The cloud tab is unlocked only when the Setting entry exists and is not locked. Every
        /// other case locks it.
        /// </summary>
        private void CheckLocking()
        {
            Dictionary<object, Player.ContentsMng.ContentInfo> contents = Player.Instance.ManagerContents.GetContentsDictionary(ContentType.Menu);
            if (contents != null)
            {
                // The cloud tab is opened only when the menu entry of the record, control and extras
                // screens exists and is unlocked: here they are the settings screen's own tabs.
                // A missing dictionary or a missing key keeps it locked.
                if (contents.ContainsKey((int)MenuType.Setting))
                {
                    if (!contents[(int)MenuType.Setting].locked)
                    {
                        UnlockCloud();
                    }
                    else
                    {
                        LockingCloud();
                    }
                }
                else
                {
                    LockingCloud();
                }
            }
            else
            {
                LockingCloud();
            }
        }

        /// <summary>
        /// Dims the cloud tab to 0.3 alpha and disables its collider so clicks cannot reach it. A
        /// tab without a collider is dimmed but stays clickable.
        /// </summary>
        private void LockingCloud()
        {
            m_listTabs[(int)SettingTab.Cloud].widget.alpha = 0.3f;
            Collider collider = m_listTabs[(int)SettingTab.Cloud].GetComponent<Collider>();
            if (collider != null)
                collider.enabled = false;
        }

        /// <summary>
        /// Restores full alpha, 255/255 = 1, and re-enables the collider.
        /// </summary>
        private void UnlockCloud()
        {
            m_listTabs[(int)SettingTab.Cloud].widget.alpha = 255f / 255f;
            Collider collider = m_listTabs[(int)SettingTab.Cloud].GetComponent<Collider>();
            if (collider != null)
                collider.enabled = true;
        }

        /// <summary>
        /// Shows the confirm hint only for a device binding source whose active device exists and
        /// is named neither "Touch Input Device" nor "None". Mouse, None and every other binding
        /// type, for example keyboard, turn it off. Nothing is sent when the pad FSM is missing.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null) { return; }

            if (bindType == BindingSourceType.None
                || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null
                    && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
                    && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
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
        #endregion    
    }
}
