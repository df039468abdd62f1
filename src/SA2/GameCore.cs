/*
 * Sets up a persistent game object that exposes version data, player options and graphics settings
 * through static properties, and drives start-up. Awake turns off logging, keeps the object across
 * scene loads and waits for the Android expansion file before loading the Title scene. Init runs
 * once per process. It loads the graphics settings, hooks and starts the platform sign-in, then
 * fetches the server address in a coroutine that retries while no response arrives. The graphics
 * properties forward to one shared GraphicOptionSettings object, and the other options sit in
 * static fields, so all of them can be read without an instance.
 */
using UnityEngine;
using System.Collections;
using System;

namespace SA2
{
    public class GameCore : MonoBehaviour
    {
        public int			assetversion;
        public string bundleversion = string.Empty;
        private string expPath = string.Empty;
        /// <summary>
        /// Cache shared by Instance, BundleVersion and Assetversion; whichever getter runs first
        /// searches the loaded scenes and stores what it finds.
        /// </summary>
        static GameCore m_instance = null;

        /// <summary>
        /// Returns the cached GameCore and runs FindObjectOfType only while the cache is empty. It
        /// returns null if no GameCore is loaded yet, so early callers must check the result.
        /// </summary>
        public static GameCore Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType(typeof(GameCore)) as GameCore;
                }

                if (m_instance != null)
                    return m_instance;
                return null;
            }
        }

        /// <summary>
        /// Reads the inspector-set bundle version from the found instance. With no GameCore loaded
        /// it falls back to the fixed string "1.0.1", which then also names the server file fetched
        /// in GetServerURL.
        /// </summary>
        public static string BundleVersion
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType(typeof(GameCore)) as GameCore;
                }

                if (m_instance != null)
                    return m_instance.bundleversion;

                return "1.0.1";
            }
        }

        /// <summary>
        /// Uses the same lookup as BundleVersion, with 0 as the fallback when no instance is found.
        /// </summary>
        public static int Assetversion
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType(typeof(GameCore)) as GameCore;
                }

                if (m_instance != null)
                    return m_instance.assetversion;

                return 0;
            }
        }

        /// <summary>
        /// The graphics-option properties read and write the static GraphicOptionSettings object
        /// declared further down. Init calls that object's Init, so values read before Init are
        /// whatever the object holds at construction.
        /// </summary>
        public static bool UseParticleLight
        {
            get
            {
                return graphicOptionSettings.useParticleLight;
            }
        }

        public static bool UsePlayerLight
        {
            get
            {
                return graphicOptionSettings.usePlayerLight;
            }
        }

        public static bool UseMainLight
        {
            get
            {
                return graphicOptionSettings.useMainLight;
            }
        }

        public static bool UseShadow
        {
            get
            {
                return graphicOptionSettings.useShadow;
            }
        }

        public static bool UseBeautify
        {
            get
            {
                return graphicOptionSettings.useBeautify;
            }
        }

        public static bool UseBloom
        {
            get
            {
                return graphicOptionSettings.useBloom;
            }
        }

        public static bool UseMotionBlur
        {
            get
            {
                return graphicOptionSettings.useMotionBlur;
            }
        }

        public static bool UseDistortion
        {
            get
            {
                return graphicOptionSettings.useDistortion;
            }
        }

        public static int ScreenResolution
        {
            get
            {
                return graphicOptionSettings.screenResolution;
            }

            set
            {
                graphicOptionSettings.screenResolution = value;
            }
        }

        public static bool HalfTexture
        {
            get
            {
                return graphicOptionSettings.halfTexture;
            }

            set
            {

                graphicOptionSettings.halfTexture = value;
            }
        }

        public static int Framerate
        {
            get
            {
                return graphicOptionSettings.frameRate;
            }

            set
            {
                graphicOptionSettings.frameRate = value;
            }
        }

        /// <summary>
        /// Static and public, so a second GameCore or a repeated call to Init finds it true and
        /// skips all set-up.
        /// </summary>
        public static bool IsInitialized = false;

        private static bool autoRun = true;
        private static bool autoLock = true;
        private static bool autoGuide = true;
        private static bool invertCamera = false;
        /// <summary>
        /// Static option default, kept apart from the instance field language, which Init sets to
        /// KR.
        /// </summary>
        public static GameLanguage optionLanguage = GameLanguage.EN;

        public static bool AutoRun
        {
            get
            {
                return autoRun;
            }

            set
            {
                autoRun = value;
            }
        }

        public static bool AutoLock
        {
            get
            {
                return autoLock;
            }

            set
            {
                autoLock = value;
            }
        }

        public static bool AutoGuide
        {
            get
            {
                return autoGuide;
            }

            set
            {
                autoGuide = value;
            }
        }

        public static bool InvertCamera
        {
            get
            {
                return invertCamera;
            }

            set
            {
                invertCamera = value;
            }
        }

        /// <summary>
        /// Stored as an integer in the settings object and cast to the enum here; writes go through
        /// SetGraphicsLevel rather than a plain field assignment.
        /// </summary>
        public static GraphicsLevel Graphics_Level
        {
            get
            {
                return (GraphicsLevel)graphicOptionSettings.graphicsLevel;
            }

            set
            {
                graphicOptionSettings.SetGraphicsLevel(value);
            }
        }

        public static bool m_bDebugClearMode = false;
        public static bool m_bDebugFx1 = true;
        public static bool m_bDebugFx2 = true;
        public static bool m_bDebugFx3 = true;
        public static bool m_bDebugFx4 = true;


        /// <summary>
        /// Key names for stored options and save data. The string values, not the constant names,
        /// are the keys, so editing a value changes the key itself.
        /// </summary>
        public const string keyGraphicsLevel = "GraphicsLevel";
        public const string keyTextureLevel = "TextureLevel";
        public const string keyResolutionLevel = "ResolutionLevel";
        public const string keyFrameRate = "FrameRate";
        public const string keyCurQuestIndex = "CurQuestIndex";

        public const string keyOptionXAxis = "OptionXAxis";
        public const string keyOptionYAxis = "OptionYAxis";

        public const string keyUserInventory = "UserInventory";
        public const string keyUserAbilities = "UserAbilities";
        public const string keyUserRemainPoints = "UserRemainPoints";
        public const string keyUserExp = "UserExp";
        public const string keyUserCoin = "keyUserCoin";
        public const string keyUserGem = "UserGem";
        public const string keyUserBossSoul = "UserBossSoul";
        public const string keyUserMemoryshard = "UserMemoryshard";
        public const string keyUserQuestClear = "UserQuestClear";
        public const string keyUserPlayRounds = "UserPlayRounds";
        public const string keyUserDiedCount = "UserDiedCount";
        public const string keyUserPlayTime = "UserPlayTime";
        public const string keyUserSaveTime = "UserSaveTime";
        public const string keyUserDeviceName = "UserDeviceName";
        public const string keyUserSaveVersion = "UserSaveVersion";

        public const string keyPlayRecorder = "PlayRecorder";
        public const string keyQuestsRecorder = "QuestsRecorder";

        public const string keyPlayContents = "PlayContents";

        public const string keyOptionAutoRun = "OptionAutoRun";
        public const string keyOptionAutoLock = "OptionAutoLock";
        public const string keyOptionAutoGuide = "OptionAutoGuide";
        public const string keyOptionVirtualPad = "OptionVirtualPad";
        public const string keyOptionInvertCamera = "OptionInvertCamera";
        public const string keyOptionLanguage = "OptionLanguage";
        public const string keyOptionUseCloud = "OptionUseCloud";

        public const string keyOptionBGM = "OptionBGM";
        public const string keyOptionSFX = "OptionSFX";

        public const string keyFirstStageClear = "FirstStageClear";
        public const string keyVisibleCapeMode = "VisibleCapeMode";

        /// <summary>
        /// Audio volumes start at 1.0 and camera axis values at 0.5; these are in-memory defaults
        /// until something assigns the properties below.
        /// </summary>
        private static float optionBGM = 1.0f;
        private static float optionSFX = 1.0f;

        private static float optionXAxis = 0.5f;
        private static float optionYAxis = 0.5f;

        private static bool stickLock = false;

        /// <summary>
        /// Single settings object behind every graphics property above; being static, it exists
        /// before any GameCore does.
        /// </summary>
        private static GraphicOptionSettings graphicOptionSettings = new GraphicOptionSettings();

        public static float OptionBGM
        {
            get { return optionBGM; }
            set { optionBGM = value; }
        }

        public static float OptionSFX
        {
            get { return optionSFX; }
            set { optionSFX = value; }
        }

        public static float OptionXAxis
        {
            get { return optionXAxis; }
            set { optionXAxis = value; }
        }

        public static float OptionYAxis
        {
            get { return optionYAxis; }
            set { optionYAxis = value; }
        }

        public static bool StickLock
        {
            get
            {
                return stickLock;
            }

            set
            {
                stickLock = value;
            }
        }

        public GameLanguage language = GameLanguage.KR;

        static PacketController packetCtrl;

        void Awake()
        {
            // Turns Unity's logger off, so the Debug.Log lines that follow and later logging
            // through Debug produce no output.
            Debug.unityLogger.logEnabled = false;
            Debug.Log("ver. " + bundleversion);
            Debug.Log("shader ver. " + SystemInfo.graphicsShaderLevel);
            Debug.Log("graphic memory size " + SystemInfo.graphicsMemorySize);
            Debug.Log("system memory size " + SystemInfo.systemMemorySize);
            Debug.Log("processor count " + SystemInfo.processorCount);
            // Hands the bundle version to ResourcesMgr before any loading starts.
            ResourcesMgr.version = bundleversion;
            // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
            Screen.sleepTimeout = -1;
            // Keeps this object, and so its coroutines, alive when SceneMgr.LoadScene replaces the
            // scene with Title.
            DontDestroyOnLoad(this);
            // Lets the expansion-file wait and the server lookup keep running while the app is in
            // the background.
            Application.runInBackground = true;

            // Init is not called here; start-up from Awake reaches only the expansion-file check.
            InitReady();
        }

        void InitReady()
        {
            GetSplit();
        }

        /// <summary>
        /// Order matters: InitSNS must hook the Android connection callback before ConnectSNS
        /// starts connecting, or a result could arrive with no handler and achievements would not
        /// be initialised.
        /// </summary>
        public void Init()
        {  
            if (IsInitialized) {
                return;
            }

            IsInitialized = true;

            // Resets the instance language to KR on the first Init, overriding any inspector
            // value.
            language = GameLanguage.KR;

            graphicOptionSettings.Init();
            
            InitSNS();
            ConnectSNS();

            packetCtrl = PacketController.Instance;

            // The coroutine runs on this MonoBehaviour, so it stops if the object is destroyed.
            StartCoroutine(GetServerURL());
        }

        /// <summary>
        /// Downloads a text file whose name is built from BundleVersion and hands its text to
        /// PacketController as the server address. There are three outcomes. Success sets the
        /// server. An error with no response headers waits one second and starts a fresh copy of
        /// this coroutine, with no limit on retries. An error with headers opens the store page and
        /// does not retry.
        /// </summary>
        IEnumerator GetServerURL()
        {
            string servrInfo = "https://service.game.example/animus2/android/" + "svr_" + Util.AppendString(BundleVersion, ".txt");
            WWW www = new WWW(servrInfo);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                if (www.isDone)
                {
                    PacketController.Instance.SetServer(www.text);
                    Debug.Log("server url " + www.text);
                }
            }
            else if (www.responseHeaders == null || www.responseHeaders.Count == 0)
            {
                // No response was received, so the request is tried again.
                Debug.LogError(www.error);
                yield return new WaitForSeconds(1.0f);
                // Starts a new coroutine rather than looping, so each retry is a separate
                // coroutine and this one ends here.
                StartCoroutine(GetServerURL());
            }
            else
            {
                Debug.LogError(www.error);                                
                // On an error response from the server, the player is sent to the store page, on
                // the assumption that the build is out of date.
                Application.OpenURL("market://details?id=com.example.animus2");
            }
        }

        /// <summary>
        /// Registers the connection-result handler for Android only. iPhone and the editors need
        /// none because ConnectSNS handles their results inline, and any other platform only logs
        /// an error. The handler is added with +=, so a second call would deliver each result
        /// twice; Init's flag limits this to one call.
        /// </summary>
        private static void InitSNS()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    break;
                case RuntimePlatform.Android:
                    GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    break;
                default:
                    Debug.LogError("not supported");
                    break;
            }
        }

        /// <summary>
        /// Starts sign-in for the current platform, and each success path ends in OnConnectSNS,
        /// which initialises achievements. iPhone results arrive in the callback below and Android
        /// results through ActionConnectionResultReceived. In the editors, success is assumed at
        /// once.
        /// </summary>
        public static void ConnectSNS()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    if (IsConnected())
                    {
                        return;
                    }

                    // Runs when Game Center authentication finishes; a failure is only logged, so
                    // achievements stay uninitialised.
                    System.Action<SA.Foundation.Templates.SA_Result> afterAuthenticateAction = delegate (SA.Foundation.Templates.SA_Result result) {

                        if (result.IsSucceeded)
                        {
                            Debug.Log("Authenticate is succeeded!");

                            SA.iOS.GameKit.ISN_GKLocalPlayer player = SA.iOS.GameKit.ISN_GKLocalPlayer.LocalPlayer;

                            Debug.Log(player.PlayerID);
                            Debug.Log(player.Alias);
                            Debug.Log(player.DisplayName);

                            OnConnectSNS();
                        }
                        else
                        {
                            Debug.Log("Authenticate is failed! Error with code: " + result.Error.Code + " and description: " + result.Error.Message);
                        }
                    };
                    SA.iOS.GameKit.ISN_GKLocalPlayer.Authenticate(afterAuthenticateAction);
                 
                    break;
                case RuntimePlatform.Android:
                    // Connects through the shared GooglePlayConnection singleton; the outcome
                    // reaches the handler hooked in InitSNS later, not here.
                    SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    OnConnectSNS();
                    break;
                default:
                    Debug.LogError("not supported");
                    break;
            }
        }

        private static void OnConnectSNS()
        {
            AchievementMgr.Init();
        }

        public static bool IsConnected()
        {
            return true;
        }

        /// <summary>
        /// Android connection result: success initialises achievements, and failure logs the code
        /// with no retry from here.
        /// </summary>
        static void ActionConnectionResultReceived(GooglePlayConnectionResult result)
        {
            if (result.IsSuccess)
            {
                Debug.Log("ActionConnectionResultReceived Connected!");
                OnConnectSNS();
            }
            else
            {
                Debug.LogWarning("ActionConnectionResultReceived Connection failed with code: " + result.code.ToString());
            }
        }
                       
        /// <summary>
        /// Stores the expansion path in expPath for CheckOBB to reuse. When no main OBB file is
        /// found, it asks GooglePlayDownloader to fetch one first. Either way, CheckOBB then polls
        /// until the main file path appears.
        /// </summary>
        public void GetSplit()
        {
            expPath = GooglePlayDownloader.GetExpansionFilePath();
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            if (string.IsNullOrEmpty(mainPath))
            {
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(CheckOBB());
            }
            else
            {
                StartCoroutine(CheckOBB());
            }
        }

        /// <summary>
        /// Polls once per second until GetMainOBBPath returns a non-empty path, then loads the
        /// Title scene. The loop always runs once, so even when the file already exists there is
        /// one one-second wait before loading. If the path never appears, the loop never ends and
        /// Title is never loaded.
        /// </summary>
        IEnumerator CheckOBB()
        {
            string mainPath = string.Empty;
            while (string.IsNullOrEmpty(mainPath))
            {
                Debug.Log("Wait for mainPath");
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                yield return new WaitForSeconds(1.0f);
            }
            SceneMgr.LoadScene("Title");	 
        }
    }
}
