/*
 * Runs one game session in a Unity scene. Awake sets up pools, music, an optional explosive and
 * the shadow component; InitGame finds and initialises the scene's mothers, triggers, doors,
 * spawners and camera; CreateGame resets those entities and spawns the local player. This class
 * never calls InitGame, CreateGame or StartGame itself, but they must run in that order, because
 * ResetEntities walks the allMothers list that InitGame fills. Progress lives in a single
 * GameProcess value that changes only through SetGameProcess, and play time grows only in Play.
 * Key mothers decide the end: the last one to die moves the game to WaitEnd and the last one to
 * end moves it to End. Potion counts keep a saved copy that a respawn point records and ResetGame
 * restores, and spawned players are indexed by their PhotonView view ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Photon;
using LunarConsolePlugin;

namespace SA2
{
	public class GameMgr : PunBehaviour 
	{
		/// <summary>
		/// Stages of a session. Pause is entered only through Pause(), WaitEnd comes from
		/// WaitEndGame and End comes from EndGame.
		/// </summary>
		public enum GameProcess
		{
			None,
			Init,
			Create,
			Play,
			Pause,
			WaitEnd,
			End
		}

		/// <summary>
		/// Every event is null-checked before it is raised, so it can have no subscribers.
		/// OnEventUpdatePotionCount receives the free count first and the inventory count second.
		/// </summary>
		public System.Action<Picker> OnEventEnterPicker;
		public System.Action OnEventExitPicker;
		public System.Action<int, int> OnEventUpdatePotionCount;
		public System.Action OnEventResumePotion;
		public System.Action OnEventPlayerEnd;
        public System.Action OnEventCheatUiHide;
        public System.Action OnEventCheatUiShow;

		/// <summary>
		/// Set in the inspector. InitGame copies it into both tracking lists only when it is
		/// non-empty; otherwise both stay null, OnMotherDie and OnMotherEnd do nothing, and Resume
		/// always returns to Play.
		/// </summary>
		public Mother[] keyMothers;
		protected List<Mother> liveKeyMothers;
		protected List<Mother> diedKeyMothers;
		protected List<Mother> allMothers;

        /// <summary>
        /// Instantiated once in Init, and only its Explosive component is kept.
        /// </summary>
        public GameObject explosivePrefab = null;
        protected Explosive explosive = null;

		protected GameProcess curProcess = GameProcess.None;

		protected PlayerController localPlayer = null;
		private static GameMgr _instance = null;

        public int playerLevel = 1;
        public int questLevel = 1;

		/// <summary>
		/// Stays empty in this class; a subclass must add its spawners before InitGame runs,
		/// because InitGame initialises whatever the list holds at that point.
		/// </summary>
		protected List<PlayerSpawner> playerSpawners = new List<PlayerSpawner>();
        /// <summary>
        /// -1 means no spawner has been chosen yet, and LocalPlayerSpawner then returns null.
        /// </summary>
        protected int localPlayerSpawnerIndex = -1;

		protected BGMMgr bgmMgr = new BGMMgr();

		public BGM_Priority defaultBGM  = new BGM_Priority("BGM_Map_01", 0);
		public BGM_Priority successBGM = new BGM_Priority ("BGM_Ending_01", 1200);
		public BGM_Priority failBGM = new BGM_Priority ("BGM_Ending_01", 1200);

		protected CameraMan cameraMan = null;

		/// <summary>
		/// Free potions are spent before inventory potions. The saved pair is a checkpoint written
		/// by SavePotionCount and read back by LoadPotionCount.
		/// </summary>
		private int freePotionCount = 0;
		private int invenPotionCount = 0;

		private int savedFreePotionCount = 0;
		private int savedInvenPotionCount = 0;

		/// <summary>
		/// Both maps are keyed by PhotonView view ID. AddGamePlayer fills both, and
		/// RemoveGamePlayer empties both for that ID.
		/// </summary>
		protected Dictionary<int, GamePlayer> gamePlayers = new Dictionary<int, GamePlayer>();
		protected Dictionary<int, MoveController> spawnedControllers = new Dictionary<int, MoveController>();

		public Explosive Explosive
		{
			get{ return this.explosive; }
		}

		public GameProcess CurProcess
		{
			get{ return this.curProcess; }
		}

        public PlayerSpawner LocalPlayerSpawner
        {
            get 
            {
                // Only the lower bound is checked here. The index is trusted to be inside
                // playerSpawners.
                if (localPlayerSpawnerIndex < 0)
                    return null;

                return playerSpawners[localPlayerSpawnerIndex]; 
            }
        }

		public PlayerController LocalPlayer
		{
			get{ return this.localPlayer; }
		}

		public static GameMgr Instance
		{
			get{ return _instance; }
		}
		public Dictionary<int, MoveController> SpawnedControllers
		{
			get{ return this.spawnedControllers; }
		}

		public int TotalPotionCount
		{
			// For example, 2 free plus 3 inventory potions gives 5.
			get{ return this.freePotionCount + this.invenPotionCount; }
		}

		protected float play_time = 0.0f;
		public float PlayTime
		{
            get { return this.play_time; }
            set { this.play_time = value; }
		}


		private void Awake()
		{
			// The static instance is whichever GameMgr woke last, and it is set before Init so
			// that code reached from Init can already use it.
			_instance = this;
			this.Init ();
		}
        
		protected virtual void Init()
		{
			Pools.Initialize();
            
			bgmMgr.Init ();

            Player.Instance.Initialize();
            // questLevel comes from the player's rounds only when GameCore is initialised;
            // otherwise it keeps its inspector value.
            if (GameCore.IsInitialized)
            {
                this.questLevel = Player.Instance.PlayRounds;
            }
            
            if (this.explosivePrefab != null)
            {
                GameObject obj = GameObject.Instantiate(this.explosivePrefab) as GameObject;
                if (obj != null)
                {
                    this.explosive = obj.GetComponent<Explosive>();
                }
                else
                {
                    Debug.LogError("fail to create explosive", this);
                }
            }

            taecg.tools.mobileFastShadow.MobileFastShadow shadow = GameObject.FindObjectOfType<taecg.tools.mobileFastShadow.MobileFastShadow>();
            // When GameCore turns shadows off, the whole GameObject carrying an enabled shadow
            // component is destroyed, not just the component.
            if (shadow != null && shadow.enabled == true && GameCore.UseShadow == false)
            {
                GameObject.Destroy(shadow.gameObject);
                shadow = null;
            }
            
			// Warmup runs as a coroutine, so it goes on after Init has returned.
			StartCoroutine (Pools.Warmup ());
		}

		protected virtual void InitGame()
		{
			// The mothers are captured once here, and ResetEntities and OnDestroy reuse this list
			// instead of searching the scene again.
			this.allMothers = new List<Mother>(GameObject.FindObjectsOfType<Mother> ());
			for (int i = 0; i < this.allMothers.Count; ++i) 
			{
				this.allMothers [i].Init ();
			}

			if (keyMothers.Length > 0) 
			{
				// Both lists start as copies of the same array and shrink independently: one as
				// key mothers die, the other as they end.
				this.liveKeyMothers = new List<Mother> (keyMothers);
				this.diedKeyMothers = new List<Mother> (keyMothers);
			}

			List<Trigger> all_trigger = new List<Trigger> (GameObject.FindObjectsOfType<Trigger> ());
			for (int i = 0; i < all_trigger.Count; ++i) 
			{
				all_trigger [i].Init ();
			}

			List<Door> all_door = new List<Door> (GameObject.FindObjectsOfType<Door> ());
			for (int i = 0; i < all_door.Count; ++i) 
			{
				all_door [i].Init ();
			}

			List<ItemSpawner> all_item_spawner = new List<ItemSpawner> (GameObject.FindObjectsOfType<ItemSpawner> ());
			for (int i = 0; i < all_item_spawner.Count; ++i) 
			{
				all_item_spawner [i].Init ();
			}

			List<CompanionSpawner> all_companion_spawner = new List<CompanionSpawner> (GameObject.FindObjectsOfType<CompanionSpawner> ());
			for (int i = 0; i < all_companion_spawner.Count; ++i) 
			{
				all_companion_spawner [i].Init ();
			}
        
			for (int i = 0; i < playerSpawners.Count; ++i) 
			{
				this.playerSpawners [i].Init ();
			}

			// The camera man is taken from the MainCamera-tagged object. Without a CameraMan
			// component the error is logged and the player is later spawned with no camera man
			// set.
			this.cameraMan = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraMan> ();
			if (this.cameraMan != null)
			{
				this.cameraMan.Init ();
			}
			else
			{
				Debug.LogError ("cameraman is null");
			}
        
			this.SetGameProcess (GameProcess.Init);
		}

		protected void ResetEntities()
		{
			// Mothers, triggers, doors and companion spawners are put back to their start state,
			// and only then are the mothers asked to resend their messages, so anything they
			// resend reaches objects that have already been reset.
			for (int i = 0; i < allMothers.Count; ++i) 
			{
				allMothers [i].Reset();
			}

			List<Trigger> all_trigger = new List<Trigger> (GameObject.FindObjectsOfType<Trigger> ());
			for (int i = 0; i < all_trigger.Count; ++i) 
			{
				all_trigger [i].Reset();
			}

			List<Door> all_door = new List<Door> (GameObject.FindObjectsOfType<Door>());
			for (int i = 0; i < all_door.Count; ++i) 
			{
				all_door [i].Reset();
			}

			List<CompanionSpawner> all_companion_spawner = new List<CompanionSpawner> (GameObject.FindObjectsOfType<CompanionSpawner>());
			for (int i = 0; i < all_companion_spawner.Count; ++i) 
			{
				all_companion_spawner [i].Reset();
			}

			for (int i = 0; i < allMothers.Count; ++i) 
			{
				this.allMothers[i].ResendMessages();
			}

			// Destroy Dot Actions
			{
				// DotActions are removed through their own Destroy method, while each
				// ObjectDestructor has its whole GameObject destroyed.
				DotAction[] arrDotActions = FindObjectsOfType<DotAction>();
				foreach(var actions in arrDotActions)
				{
					actions.Destroy();
				}
			}

			// Destroy Object Destructor...
			{
				ObjectDestructor[] objectDestructors = FindObjectsOfType<ObjectDestructor>();
				foreach(var obj in objectDestructors)
				{
					Destroy(obj.gameObject);
				}
			}
		}

		protected virtual void CreateGame()
		{
			// Entities are reset before spawning so the new player enters a clean level.
			// LocalPlayerSpawner must already be chosen, because SpawnLocalPlayer calls Spawn on
			// it.
			this.ResetEntities ();
            
			this.SpawnLocalPlayer ();
            
			this.AdditiveHud ();
            
			this.SetGameProcess (GameProcess.Create);
		}

		public virtual void ResetGame()
		{
            // Restores the checkpoint counts. The inventory part is clamped to what the inventory
            // holds now; for example, 3 saved with 1 left gives 1.
            LoadPotionCount();

			Debug.Log ("ResetGame " + Time.time);
		}

		public virtual void StartGame()
		{
			// The process is set to Play first, so play_time starts counting from this frame.
			this.SetGameProcess (GameProcess.Play);

			this.PlayBGM(this, this.defaultBGM.audio_id, this.defaultBGM.priority);

			Debug.Log ("StartGame " + Time.time);
		}

		protected virtual void WaitEndGame()
		{
			this.SetGameProcess (GameProcess.WaitEnd);
		}

		protected virtual void EndGame()
		{
			this.SetGameProcess (GameProcess.End);
		}

		public void ExitGame()
		{
			Debug.Log ("ExitGame");
			SceneMgr.LoadAsyncAddScene ("cleanup", "Camp_UI_01");
		}

		public void Pause()
		{
			// A time scale of zero freezes deltaTime-driven motion. The Pause process also stops
			// play_time on its own.
			Time.timeScale = 0.0f;
			this.SetGameProcess (GameProcess.Pause);
		}

		public void Resume()
		{
			Time.timeScale = 1.0f;

			// A null list means the level has no key mothers, so play continues. An empty list
			// means all key mothers already died, so resuming from a pause taken after that
			// returns to WaitEnd, not Play.
			if (liveKeyMothers == null || liveKeyMothers.Count != 0) 
			{
				this.SetGameProcess (GameProcess.Play);
			} 
			else 
			{
				this.SetGameProcess (GameProcess.WaitEnd);
			}
		}

		protected virtual void OnDestroy()
		{
			// Tears down everything this manager built: lists, the mothers' and game players' own
			// state, the shared drop item pool, game data and mecanim callbacks.
			this.playerSpawners.Clear ();

			if (this.liveKeyMothers != null)
			{
				this.liveKeyMothers.Clear ();
			}
			this.liveKeyMothers = null;

			if (this.diedKeyMothers != null) 
			{
				this.diedKeyMothers.Clear ();
			}
			this.diedKeyMothers = null;

			if (this.allMothers != null)
			{
				for (int i = 0; i < allMothers.Count; ++i) 
				{
					this.allMothers [i].Clear();
				}

				this.allMothers.Clear ();
			}
			this.allMothers = null;

			foreach (GamePlayer _gp in this.gamePlayers.Values) 
			{
				_gp.Clear ();
			}
			this.gamePlayers.Clear ();

			this.spawnedControllers.Clear ();

			// Remove all cached dropitems in resource cache
			DropItem.ClearPool();

			SystemDataMgr.Instance.ClearGameData();
            
			// Reset mecanim event callbacks
			MecanimEventManager.OnLevelLoaded();
            
			// Console actions are unregistered only when a console instance exists.
			if (LunarConsolePlugin.LunarConsole.instance != null)
            {
                LunarConsole.UnregisterAllActions(this);
            }

            if (this.explosive != null)
            {
                Destroy(this.explosive);
            }
            this.explosive = null;
            this.explosivePrefab = null;
        }

		/// <summary>
		/// The only place curProcess changes. MultiPlayMgr overrides it to publish each change to
		/// the room.
		/// </summary>
		protected virtual void SetGameProcess(GameProcess process) 
		{
			this.curProcess = process;
			Debug.Log ("set game process " + this.curProcess.ToString ());
		}

		public bool IsSuspend()
		{
			// localPlayer is read only when the process is Play, because the condition
			// short-circuits; in any other stage the game counts as suspended.
			if (curProcess != GameProcess.Play || !localPlayer.IsAlive) 
			{
                return true;
            }

            return false;
		}

		public bool IsGameEnd()
		{
			// WaitEnd counts as ended too, so callers treat the time after the last key mother
			// dies as game over.
			if (this.curProcess == GameProcess.WaitEnd
				|| this.curProcess == GameProcess.End) 
			{
				return true;
			}

			return false;
		}

		protected void SpawnLocalPlayer()
		{
            // The spawner creates the object, and the controller is then read back from the
            // spawner rather than from the returned object.
            GameObject spawnedObject = this.LocalPlayerSpawner.Spawn();
            if (spawnedObject != null)
            {
                this.localPlayer = this.LocalPlayerSpawner.SpawnedController as PlayerController;
                if (this.localPlayer != null)
                {
                    if (this.cameraMan != null)
                    {
                        this.localPlayer.SetCameraMan(this.cameraMan);
                    }

                    PhotonView spawned_photon_view = this.localPlayer.photonView;
                    if (spawned_photon_view != null)
                    {
                        // A fresh view ID is allocated locally. MultiPlayMgr later sends this ID
                        // to the other clients so that their copies share it.
                        spawned_photon_view.viewID = NetworkMgr.AllocateViewID();

                        this.AddGamePlayer(spawned_photon_view.viewID, this.LocalPlayerSpawner);
                    }
                }
                else
                {
                    Debug.LogError("local player is null", this);
                }
            }
		}

		protected void AdditiveHud()
		{
            // The HUD scene is loaded additively only while just one scene is loaded, so it is not
            // added a second time when the HUD is already there.
            if (SceneManager.sceneCount == 1)
            {
                SceneManager.LoadScene("HUD_TypeDefault", LoadSceneMode.Additive);
            }
		}

		protected virtual void Update()
		{
			UpdateCheckTime();
		}

		void UpdateCheckTime()
		{
			// The clock only runs in Play, so Pause, WaitEnd and End all stop it.
			if (this.curProcess != GameProcess.Play)
				return;

			this.play_time += Time.deltaTime;
		}

		public void OnEnterPicker(Picker picker)
		{
			if (this.OnEventEnterPicker != null)
			   OnEventEnterPicker(picker);
		}

		public void OnExitPicker()
		{
			if (this.OnEventExitPicker != null)
				OnEventExitPicker();
		}

		/// <summary>
		/// Empty hook for subclasses; PrologueMgr uses it to show tips.
		/// </summary>
		public virtual void OnShowBreakablePart(MoveController from, BreakParts part)
		{
			return;
		}

		public virtual void OnPlayerPickEndPoint(Transform tr)
		{
			return;
		}

		public virtual void OnPlayerTriggerRespawnPoint(Vector3 pos, Quaternion rot)
		{
			// Reaching a respawn point records the current potion counts as the checkpoint that
			// ResetGame restores.
			this.SavePotionCount();
			Debug.Log("OnPlayerTriggerRespawnPoint", this);
		}

		public virtual void ShowMeTheWay(Transform destination)
		{
			return;
		}

		public void PlayBGM(Object actor, string audio_id, int priority)
		{
			// An empty audio id is ignored, which lets BGM fields be left blank.
			if (audio_id == string.Empty)
				return;
            
			if (this.bgmMgr != null)
            {
				this.bgmMgr.PlayBGM (actor, audio_id, priority);

				Debug.Log ("PlayBGM " + audio_id, this);
			}
		}

		public void StopBGM(Object actor, string audio_id)
		{
			if (audio_id == string.Empty)
				return;

			if (this.bgmMgr != null)
            {
				this.bgmMgr.StopBGM (actor, audio_id);

				Debug.Log ("StopBGM " + audio_id, this);
			}
		}

		public void OnPlayerPickupItem(DropData[] drop_item)
		{
			if (this.localPlayer != null) 
			{
				this.localPlayer.OnPickupItem (drop_item);
			}
		}

		protected void RespawnLocalPlayer()
		{
			// The fail music is stopped and the default music brought back before the player is
			// respawned.
			this.StopBGM (this, this.failBGM.audio_id);

			this.PlayBGM(this, this.defaultBGM.audio_id, this.defaultBGM.priority);
            
			if (this.localPlayer != null) 
			{
				// The spawner is reset before it spawns again, and the existing controller is
				// revived. The exit picker event is raised so that any open picker closes.
				this.LocalPlayerSpawner.Reset();
				this.LocalPlayerSpawner.Spawn();
                
				this.localPlayer.CharacterAnimation.Revive();

				if(OnEventExitPicker != null) OnEventExitPicker();
			}
		}

		protected void SetPotionCount(int max_free, int max_inven)
		{
			this.freePotionCount = max_free;

			if (GameCore.IsInitialized) 
			{
				// The inventory count is capped by what the player owns. For example, max_free 2,
				// max_inven 5 with 3 potions owned gives 2 free and 3 inventory; without GameCore,
				// max_inven is used as given.
				this.invenPotionCount = Mathf.Min(max_inven, Player.Instance.InvenMgr.GetPotionCount());
			}
			else 
			{
                this.invenPotionCount = max_inven;
			}

			this.SavePotionCount ();

			if (this.OnEventUpdatePotionCount != null)
				this.OnEventUpdatePotionCount (this.freePotionCount, this.invenPotionCount);
		}

		private void SavePotionCount()
		{
			this.savedFreePotionCount = this.freePotionCount;
			this.savedInvenPotionCount = this.invenPotionCount;
		}

		private void LoadPotionCount()
		{
			this.freePotionCount = this.savedFreePotionCount;
			this.invenPotionCount = Mathf.Min (this.savedInvenPotionCount, Player.Instance.InvenMgr.GetPotionCount ());

			if (this.OnEventUpdatePotionCount != null)
				this.OnEventUpdatePotionCount (this.freePotionCount, this.invenPotionCount);
		}

		public void ResumePotion()
		{
			// Free potions go first. An inventory potion is also consumed from the player's
			// inventory. For example, 1 free and 2 inventory becomes 0 and 2, then 0 and 1. With
			// both at zero nothing changes, but both events still fire.
			if (this.freePotionCount > 0) 
			{
				this.freePotionCount--;
			}
			else if (this.invenPotionCount > 0) 
			{
				this.invenPotionCount--;
				Player.Instance.InvenMgr.UsePotion ();
			}

			if (this.OnEventUpdatePotionCount != null) 
				this.OnEventUpdatePotionCount (this.freePotionCount, this.invenPotionCount);

			if (this.OnEventResumePotion != null) 
				this.OnEventResumePotion ();
		}

		public virtual void ShowDialog(int index)
		{
			return;
		}

		public virtual void ShowTip(string local_key)
		{
			return;
		}
        
		protected void AddGamePlayer(int view_id, Spawner spawner)
		{
			// A duplicate view ID is logged and ignored. The controller is registered only if the
			// spawner has already spawned one.
			if (this.gamePlayers.ContainsKey (view_id) == false) 
			{
				GamePlayer _gp = new GamePlayer ();
				_gp.Init(spawner);
                
				this.gamePlayers.Add (view_id, _gp);

				MoveController spawned_controller = _gp.Spawner.SpawnedController;

				if (spawned_controller != null)
				{
					this.AddSpawnedController(view_id, spawned_controller);
				}
			}
			else 
			{
				Debug.LogError ("alredy exist game player " + view_id);
			}
		}

		protected void RemoveGamePlayer(int view_id)
		{
			if (this.gamePlayers.ContainsKey (view_id) == true) 
			{
				GamePlayer _gp = this.gamePlayers [view_id];

				// The controller is unregistered before the spawner is cleared.
				this.RemoveSpawnedController(view_id);

				_gp.Clear();
				this.gamePlayers.Remove(view_id);
			}
			else 
			{
				Debug.LogError ("not exist game player " + view_id);
			}
		}

		public void AddSpawnedController(int view_id, MoveController controller)
		{
			if (this.spawnedControllers.ContainsKey (view_id) == false) 
			{
				this.spawnedControllers.Add (view_id, controller);
			}
			else 
			{
				Debug.LogError ("alredy exist spawned controller " + controller.name);
			}
		}

		public void RemoveSpawnedController(int view_id)
		{
			if (this.spawnedControllers.ContainsKey (view_id) == true) 
			{
				this.spawnedControllers.Remove (view_id);
			}
			else 
			{
				Debug.LogError ("not exist spawned controller " + view_id);
			}
		}

		public MoveController FindSpawnedController(int view_id)
		{
			MoveController controller = null;
			// Returns null, with a warning, when the ID is not registered.
			if (this.spawnedControllers.TryGetValue (view_id, out controller) == false) 
			{
				Debug.LogWarning ("cant find spawned controller " + view_id);
			}

			return controller;
		}

		public void OnMotherDie(Mother mother)
		{
			// Mothers that are not key mothers, or were already removed, are ignored, so repeated
			// calls for the same mother count once.
			if (this.liveKeyMothers != null && this.liveKeyMothers.Contains (mother)) 
			{
				this.liveKeyMothers.Remove (mother);

				if (this.liveKeyMothers.Count == 0) 
				{
					this.WaitEndGame ();
				}
			}
		}

		public void OnMotherEnd(Mother mother)
		{
			if (this.diedKeyMothers != null && this.diedKeyMothers.Contains (mother)) 
			{
				this.diedKeyMothers.Remove (mother);

				if (this.diedKeyMothers.Count == 0) 
				{
					this.EndGame ();
				}
			}
		}

		public bool IsKeyMother(Mother mother)
		{
			// Checks the designer array, not the live list, so a key mother stays a key mother
			// after it dies.
			List<Mother> key_mothers = new List<Mother> (this.keyMothers);
			if (key_mothers.Contains (mother)) 
			{
				return true;
			}
			return false;
		}

		public virtual void OnPlayerDie(PlayerSpawner spawner)
		{
			return;
		}

		public virtual void OnPlayerEnd(PlayerSpawner spawner)
		{
			if (this.OnEventPlayerEnd != null)
				this.OnEventPlayerEnd ();
		}

		public void SetControllerCollider(MoveController controller, bool enable)
		{
			// With enable false, collisions between controller and every other registered
			// controller are ignored; with enable true they are restored. The controller itself is
			// skipped.
			foreach (MoveController target in this.spawnedControllers.Values) 
			{
				if (controller != target)
				{
					Physics.IgnoreCollision(controller.CachedCollider, target.CachedCollider, enable == false);
				}
			}
		}

		public TeamType GetLocalPlayerTeamType()
		{
			// Returns None until a local spawner has been chosen.
			if (this.LocalPlayerSpawner != null)
			{
				return LocalPlayerSpawner.GetTeamType ();
			}

			return TeamType.None;
		}
	}

	/// <summary>
	/// Holds the spawner behind one registered player. Init must run before Clear, which forwards
	/// to that spawner's Clear.
	/// </summary>
	public class GamePlayer
	{
		protected Spawner spawner = null;
		public Spawner Spawner
		{
			get{ return this.spawner; }
		}

		public void Init(Spawner spawner)
		{
			this.spawner = spawner;
		}

		public void Clear()
		{
			this.spawner.Clear();
		}
	}
}
