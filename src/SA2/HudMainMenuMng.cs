/*
 * Extends the HUD manager for the main-menu scene. It fits the UI camera to the screen before the
 * base collects its states. On a first launch, Start settles the language and starts a coroutine
 * that loads the default data and localization bundles and initializes the player, then shows the
 * currency. Start also ensures a GameCore exists and locates the scene's CampMgr. On destroy it
 * unloads every loaded resource after the base tears its states down.
 */
using System.Collections;
using UnityEngine;

namespace SA2
{
public class HudMainMenuMng : HudMng
{
    [HeaderAttribute("Currency")]
    [SpaceAttribute(10f)]
    public UILabel m_labelMemory;

    public UILabel m_labelGold;

    [SpaceAttribute(10f)]
    public Transform m_trsEffect;

    public CampMgr m_gameMgr;

    protected override void Awake()
    {
        // InitScreenSetting runs before base.Awake, so the UI camera size is already adjusted when
        // the states are gathered.
        InitScreenSetting();
        base.Awake();
        Util.SetVolume();
    }

    /// <summary>
    /// Keeps a reference assigned in the inspector. Otherwise it searches the scene, and the field
    /// stays null if no CampMgr exists.
    /// </summary>
    private void FindGameManager()
    {
        if (m_gameMgr != null)
        {
            return;
        }
        m_gameMgr = FindObjectOfType<CampMgr>();
    }

    /// <summary>
    /// Each bundle is unloaded right after its data is copied out, so only one of these bundles is
    /// held at a time.
    /// </summary>
    private IEnumerator DownloadAssets()
    {
        Debug.Log(Util.AppendString("================ ASSET VERSION : ", GameCore.Assetversion.ToString()));
        yield return ResourcesMgr.LoadAssetBundle("defaultdata.telrenix", GameCore.Assetversion);
        SystemDataMgr.Instance.InitializeDefaultData();
        ResourcesMgr.UnloadAssetBundle("defaultdata.telrenix");
        GameLanguage language = GameCore.optionLanguage;
        // The bundle key and asset name are built from the language enum's name: JP gives the key
        // "localize.jp" and the asset "SystemData_Localize_JP".
        string local_key = Util.AppendString("localize.", language.ToString().ToLower());
        yield return ResourcesMgr.LoadAssetBundle(local_key, GameCore.Assetversion);
        SystemData_Localize data = ResourcesMgr.GetAssetBundle(local_key, Util.AppendString("SystemData_Localize_", language.ToString())) as SystemData_Localize;
        SystemDataMgr.Instance.LocalizeMgr.Initialize(data.data);
        ResourcesMgr.UnloadAssetBundle(local_key);
        // The player is initialized only after both default data and localization are in place,
        // and the currency labels are filled from it last.
        Player.Instance.Initialize();
        SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
    }

    /// <summary>
    /// A saved "OptionLanguage" value always wins. Otherwise the device language is mapped to a
    /// GameLanguage, and the choice is written back so later launches take the saved branch. Only a
    /// saved value can select a language outside this mapping, such as TH.
    /// </summary>
    private void LoadLanguage()
    {
        int language_index;
        if (SaveDataMgr.LoadApplicationData<int>("OptionLanguage", out language_index))
        {
            GameCore.optionLanguage = (GameLanguage)language_index;
            return;
        }
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                {
                    GameCore.optionLanguage = GameLanguage.KR;
                    break;
                }
            case SystemLanguage.Japanese:
                {
                    GameCore.optionLanguage = GameLanguage.JP;
                    break;
                }
            case SystemLanguage.ChineseSimplified:
                {
                    GameCore.optionLanguage = GameLanguage.CS;
                    break;
                }
            case SystemLanguage.ChineseTraditional:
                {
                    GameCore.optionLanguage = GameLanguage.CT;
                    break;
                }
            case SystemLanguage.Portuguese:
                {
                    GameCore.optionLanguage = GameLanguage.BR;
                    break;
                }
            case SystemLanguage.Russian:
                {
                    GameCore.optionLanguage = GameLanguage.RU;
                    break;
                }
            case SystemLanguage.Vietnamese:
                {
                    GameCore.optionLanguage = GameLanguage.VN;
                    break;
                }
            case SystemLanguage.Italian:
                {
                    GameCore.optionLanguage = GameLanguage.IT;
                    break;
                }
            default:
                {
                    // The nested switches act as one lookup: German and French are checked here,
                    // and English, Spanish and every unlisted device language end up as EN.
                    switch (Application.systemLanguage)
                    {
                        case SystemLanguage.German:
                            {
                                GameCore.optionLanguage = GameLanguage.DE;
                                break;
                            }
                        case SystemLanguage.French:
                            {
                                GameCore.optionLanguage = GameLanguage.FR;
                                break;
                            }
                        default:
                            {
                                switch (Application.systemLanguage)
                                {
                                    case SystemLanguage.English:
                                        {
                                            GameCore.optionLanguage = GameLanguage.EN;
                                            break;
                                        }
                                    case SystemLanguage.Spanish:
                                        {
                                            GameCore.optionLanguage = GameLanguage.ES;
                                            break;
                                        }
                                    default:
                                        {
                                            GameCore.optionLanguage = GameLanguage.EN;
                                            break;
                                        }
                                }
                                break;
                            }
                    }
                    break;
                }
        }
        SaveDataMgr.WriteApplicationData("OptionLanguage", (int)GameCore.optionLanguage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ResourcesMgr.UnloadAll();
    }

    public void SetCurrency(int gold, int memory)
    {
        // The gold label shows the first argument; the caller passes Player.Coin there and
        // Memoryshard as the second.
        m_labelGold.text = gold.ToString();
        m_labelMemory.text = memory.ToString();
    }

    protected override void Start()
    {
        // LoadLanguage must run before DownloadAssets, because the coroutine builds its
        // localization key from GameCore.optionLanguage. The coroutine runs synchronously up to
        // its first yield, so its log line and first bundle request happen before the GameCore
        // check below.
        if (!ResourcesMgr.isInitialize)
        {
            LoadLanguage();
            StartCoroutine(DownloadAssets());
        }
        if (!GameCore.IsInitialized)
        {
            GameObject gameObject = new GameObject("GameCore");
            GameCore gameCore = gameObject.AddComponent<GameCore>();
            gameCore.Init();
        }
        base.Start();
        FindGameManager();
    }
}
}
