/*
 * Sets up a single-player camp scene. Init adjusts the field of view on narrow screens,
 * initializes pools, music and the player, and removes a shadow object that GameCore has turned
 * off. InitGame then strips camera effects and lights by the same flags. Start spawns the player
 * with equipped items, begins play with the default music and may load the main menu on top.
 */
using UnityEngine;
using System.Xml.Serialization;
using SA2;
using UnityEngine.SceneManagement;

namespace SA2
{
	public class CampMgr : GameMgr
    {
        public DummyPlayerSpawner playerSpawner;

        public PlayMakerFSM m_fsmAnim;

        public Camera m_cam;

        public bool m_bOnlyScene;

        protected Camera mainCamera;

        protected override void Init()
        {
            float aspectRatio = (float)Screen.width / (float)Screen.height;

            // Anything below about 16:9 gets a fixed field of view. For example, 4:3 gives 1.33,
            // so the FOV becomes 39, while 1920x1080 gives 1.78 and keeps the camera's own value.
            if ( aspectRatio < 1.7f )
            {
                Debug.Log("=============== Display Changed");
                m_cam.fieldOfView = 39f;
            }
            
            Pools.Initialize();

            bgmMgr.Init();

            Player.Instance.Initialize();
            
            var mfe = FindObjectOfType<taecg.tools.mobileFastShadow.MobileFastShadow>();
            // The shadow object is removed only if it is present and enabled while shadows are
            // off.
            if (mfe != null && mfe.enabled == true && GameCore.UseShadow == false)
            {
                Destroy(mfe.gameObject);
                mfe = null;
            }

            InitGame();
        }

        protected void Start()
        {
            CreateGame();

            // MainMenu is added only when the scene isn't flagged standalone and is the sole
            // loaded scene.
            if (m_bOnlyScene == false)
            {
                if (SceneManager.sceneCount == 1)
                    SceneManager.LoadScene("MainMenu", LoadSceneMode.Additive);
            }
        }

        protected override void InitGame()
        {
            // Needs an object tagged MainCamera with a Camera. The checks below act on that
            // camera, which may not be m_cam.
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

            /**********
             * 연출 요소 체크
             **********/
            BeautifyEffect.Beautify mBeautify = mainCamera.GetComponent<BeautifyEffect.Beautify>();
            if (mBeautify != null && mBeautify.enabled == true && GameCore.UseBeautify == false)
            {
                Destroy(mBeautify);
                mBeautify = null;
            }

            SleekRender.SleekRenderPostProcess mSleekRenderPostProcess = mainCamera.GetComponent<SleekRender.SleekRenderPostProcess>();
            if ( mSleekRenderPostProcess != null && mSleekRenderPostProcess.enabled == true && GameCore.UseBloom == false )
            {
                Destroy(mSleekRenderPostProcess);
                mSleekRenderPostProcess = null;
            }

            RFX1_DistortionAndBloom m_DistortionAndBloom = mainCamera.GetComponent<RFX1_DistortionAndBloom>();
            // Bloom on an enabled distortion component is always turned off. The component itself
            // is destroyed only when distortion is disabled.
            if( m_DistortionAndBloom != null && m_DistortionAndBloom.enabled == true)
            {
                m_DistortionAndBloom.UseBloom = false;
                if ( GameCore.UseDistortion == false )
                {
                    Destroy(m_DistortionAndBloom);
                    m_DistortionAndBloom = null;
                }
            }

            Light[] listLight = mainCamera.GetComponentsInChildren<Light>();
            foreach( var light in listLight )
            {
                // Each active light on the camera or its children is destroyed when the main light
                // option is off.
                if ( GameCore.UseMainLight == false )
                    Destroy(light.gameObject);
            }

            SetGameProcess(GameProcess.Init);
        }

        protected override void CreateGame()
        {
            Spawn();

            StartGame();
        }

        public void Spawn()
        {
             playerSpawner.Spawn(Player.Instance.InvenMgr.GetEquippedItems());
        }

        /// <summary>
        /// Respawning reuses Spawn, so the player returns with the items equipped at that moment.
        /// </summary>
        public void RespawnPlayer()
        {
            Spawn();
        }

        public override void StartGame()
        {
            SetGameProcess(GameProcess.Play);

            PlayBGM(this, defaultBGM.audio_id, defaultBGM.priority);
        }

    }
}
