/*
 * Runs the in-stage play HUD. Each frame, UpdateProcessing sends the buffered move vector, look
 * vector and action command to the local player. It then refreshes the HP bar, the aim marker,
 * enemy and boss gauges, the skill charge, the play time and idle particles, and saves pending
 * pickups. Bound pad actions and on-screen touch buttons both route to the same handlers, which
 * only write m_command, m_vec2Move and m_vec2Look; ProcessCommand forwards those every update.
 * Initialize finds the GameMgr, subscribes to its events and the local player's events, and starts
 * the encounter; HUD_Destroy removes the same subscriptions. Control links wait for EventReadyGo
 * to set m_bReadyGo. A super combo queue checks the player's combo inputs, with a training variant
 * fed by TrainingMgr.
 */
using InControl;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
	/// <summary>
	/// HUD state for live stage play. It also reacts to cutscene, pickup, quest-end and player-end
	/// events by switching to other HUD states by name.
	/// </summary>
	public class HUDState_StagePlay : HUDState
	{
		#region define

		/// <summary>
		/// Prefab for one pickup notice. It is registered with Pools in Awake and acquired once per
		/// picked-up item in AddTossInfo.
		/// </summary>
		[Header("Resources")]
		[SerializeField]
		/// <summary>
		/// 회수 결과 화면 프리팹
		/// </summary>
		public GameObject m_resTossInfo;

		#endregion

		#region Variables

		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 전환 필터 위젯
		/// </summary>
		public UISprite m_sprFadeFront;

		/// <summary>
		/// InControl용 매니저 TouchStick등을 사용하기 위한 관리자.
		/// </summary>
		public TouchManager m_touchMgr;


		/// <summary>
		/// 보스 게이지 배열
		/// </summary>
		public List<BossGauge> m_listBossGauges;

		/// <summary>
		/// 몬스터 게이지 배열
		/// </summary>
		public List<BossGauge> m_listMonsterGauges;

		/// <summary>
		/// Seconds the aim control has been held during the current press. Reset on press, capped
		/// at defineAimDelayTime, and compared on release to tell a tap from a hold.
		/// </summary>
		private float m_fAimDelay = 0f;

		/// <summary>
		/// Hold threshold for aim. A release before 0.5 s counts as a tap.
		/// </summary>
		private const float defineAimDelayTime = 0.5f;

		/// <summary>
		/// Seconds the evade control has been held during the current press, capped at
		/// defineEvadeDelayTime once the hold turns into a guard.
		/// </summary>
		private float m_fEvadeDelay = 0f;

		/// <summary>
		/// Tap-versus-hold threshold for evade. Releasing before 0.35 s evades; holding longer
		/// guards.
		/// </summary>
		private const float defineEvadeDelayTime = 0.35f;

		/// <summary>
		/// Touch buttons. LinkEventControls subscribes them to the same handlers as the matching
		/// pad actions.
		/// </summary>
		[Header("Controls")]
		[Space(10)]
		[SerializeField]

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlAttack1;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlAttack2;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlSkill;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlPotion;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlGuard;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlEvade;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlAim;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlAction m_controlPick;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlButton m_btSkip;

		/// <summary>
		/// 플레이 HUD 조작 버튼
		/// </summary>
		public HUDEventControlButton m_controlPause;

		/// <summary>
		/// 플레이 HUD 조작 버튼 ( 제스처 )
		/// </summary>
		public HUDEventControlButton[] m_arBtGesture;

		/// <summary>
		/// 스킵 버튼 위젯
		/// </summary>
		public UIWidget m_widgetSkip;

		/// <summary>
		/// 슈퍼 콤보 게이지 초기화 위젯
		/// </summary>
		public UIWidget m_containerCombos;

		/// <summary>
		/// Parent widget for the training combo sprites. It is shown by InitTrainingCombos and
		/// hidden by InitSuperCombos.
		/// </summary>
		public UIWidget m_containerTraining;

		/// <summary>
		/// 슈퍼 콤보 게이지
		/// </summary>
		public UISlider m_sliderCombos;

		/// <summary>
		/// 가드 자세 글
		/// </summary>
		public UILabel m_labelGuardStance;

		/// <summary>
		/// 슈터 조합키 이미지
		/// </summary>
		public List<UISprite> m_listSpriteCombos;

		/// <summary>
		/// One sprite per step of the current training combo, laid out 150 units apart by
		/// SetSuperComboCommand. It needs at least as many entries as the longest training combo.
		/// </summary>
		public List<UISprite> m_listSpriteTrainings;

		/// <summary>
		/// 스킬 쿨타임 이미지 UI
		/// </summary>
		public UISprite m_spriteSkillDelay;
		#endregion

		#region Controller Move

		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 캐릭터 이동용 가상 컨트롤러(터치 전용)
		/// </summary>
		public CustomTouchStickControl m_stickMove;

		#endregion

		#region Controller Look

		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 타겟 마크 UI
		/// </summary>
		public UISprite m_spriteAim;
		#endregion

		#region HP HUD
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// (HP) HP바 슬라이더
		/// </summary>
		public UISlider m_sliderHp;

		/// <summary>
		/// (HP HUD) HP바 이미지 UI
		/// </summary>
		public UISprite m_spriteHp;

		/// <summary>
		/// (HP HUD) HP바 분발특성추가량
		/// </summary>
		public UILabel m_labelDamagePlayer;

		/// <summary>
		/// 포션 카운트 UI
		/// </summary>
		public UILabel m_labelPotionCount;
		#endregion

		#region Information
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 던전 지역 명
		/// </summary>
		public UILabel m_labelQuestRegion;

		/// <summary>
		/// 던전 명
		/// </summary>
		public UILabel m_labelQuestName;

		/// <summary>
		/// 플레이타임
		/// </summary>
		public UILabel m_labelPlayTime;

		#endregion

		#region TOSS Infomation
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 회수정보 그리드
		/// </summary>
		public UIGrid m_gridToss;
		#endregion

		#region Dialogue
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 대사 이벤트를 위한 합주。
		/// </summary>
		public UIWidget m_widgetDialogue;

		/// <summary>
		/// 얼굴 이미지
		/// </summary>
		public UISprite m_spriteDialogue;

		/// <summary>
		/// Dialogue
		/// </summary>
		public UILabel m_labelDialogue;

		#endregion

		#region FSM
		[Header("FSM")]
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 인카운터 연출용 FSM
		/// </summary>
		public PlayMakerFSM m_fsmEncounter;

		/// <summary>
		/// Hunted 이펙트 출력용 FSM
		/// </summary>
		public PlayMakerFSM m_fsmHunted;
		#endregion

		#region particles
		[Header("Particles")]
		[Space(10)]
		[SerializeField]
		/// <summary>
		/// 슈터 파티클
		/// </summary>
		public List<ParticleSystem> m_listParticleCombos;
		/// <summary>
		/// Per-step hit particles used in training mode. OnSetCombo indexes this by step, so it
		/// needs as many entries as the longest combo.
		/// </summary>
		public List<ParticleSystem> m_listParticleCombosTraining;

		/// <summary>
		/// 스킬 사용중 파티클
		/// </summary>
		public ParticleSystem m_particleSkillUsing;

		/// <summary>
		/// 스킬 준비 파티클
		/// </summary>
		public ParticleSystem m_particleSkillReady;

		/// <summary>
		/// 슈터 파일 루트 트랜스폼
		/// </summary>
		public Transform m_trsRootParticleSuperCombo;
		/// <summary>
		/// Parent for the success particle when a training combo is completed.
		/// </summary>
		public Transform m_trsRootTrainingSuperCombo;
		/// <summary>
		/// 슈퍼 콤보 게이지 루트 트랜스폼
		/// </summary>
		public Transform m_trsRootParticleAddGauge;
		#endregion

		#region Private

		/// <summary>
		/// 디폴트 분발특성 텍스트 사이즈
		/// </summary>
		private float m_fDefaultDamageSize;

		/// <summary>
		/// 전투 메니져
		/// </summary>
		GameMgr m_gameMgr;

		/// <summary>
		/// The same object as m_gameMgr when that manager is a SinglePlayMgr, otherwise null.
		/// Dialog, tip and play-time features depend on it.
		/// </summary>
		SinglePlayMgr m_singleMgr;

		/// <summary>
		/// The same object as m_gameMgr when that manager is a TrainingMgr, otherwise null.
		/// </summary>
		TrainingMgr m_trainingMgr;

		/// <summary>
		/// Position in m_listTraining of the combo being practised. SuccessSuperCombo advances it.
		/// </summary>
		int m_indxTraining;

		/// <summary>
		/// 현재 사용중인 슈터 정보
		/// </summary>
		SDataComboAttack m_superCombo;

		/// <summary>
		/// 무기에 해당하는 슈퍼 콤보 리스트
		/// </summary>
		List<SDataComboAttack> m_listWeaponCombos;

		/// <summary>
		/// Combos supplied by TrainingMgr. While it is non-null, the HUD is in training mode: it
		/// uses the training sprites and particles, advances through the list on success, and
		/// InitSuperCombos does nothing.
		/// </summary>
		List<SDataComboAttack> m_listTraining;

		/// <summary>
		/// 슈퍼 콤보 상태 체크 변수
		/// </summary>
		bool m_bSuperCombo = false;

		/// <summary>
		/// 슈퍼 콤보 입력 중인 상태
		/// </summary>
		bool m_isPlayingCombo = false;

		/// <summary>
		/// 카메라 이동용 방향값
		/// </summary>
		Vector2 m_vec2Look = Vector2.zero;

		/// <summary>
		/// 캐릭터 이동을 위한 방향값 변수
		/// </summary>
		Vector2 m_vec2Move = Vector2.zero;

		/// <summary>
		/// 캐릭터 이동을 위한 액션값 변수
		/// </summary>
		Command m_command = Command.None;

		/// <summary>
		/// 플레이어 Ability
		/// </summary>
		Ability m_abilityPlayer;

		/// <summary>
		/// 플레이어 현재 능동적 조작대상
		/// </summary>
		Picker m_currentPicker = null;

		/// <summary>
		/// 시작용 카메라이징 체크
		/// </summary>
		bool m_bReadyGo = false;

		/// <summary>
		/// 임무수락 컷신 체크
		/// </summary>
		bool m_bEncounterCut;

		/// <summary>
		/// 일반 시네마 컷신 체크
		/// </summary>
		bool m_bCutScene;

		/// <summary>
		/// Set when a pickup changes the player's data. ProcessCheckChangeData saves once
		/// m_fTimeChanging seconds have passed, then clears it.
		/// </summary>
		bool m_bChangeData;

		/// <summary>
		/// Seconds accumulated since m_bChangeData was first set. It is not restarted by later
		/// pickups.
		/// </summary>
		float m_fDeltaChanging;

		const float m_fTimeChanging = 3f;

		/// <summary>
		/// Potions used this run. OnEventResumePotion raises it, InitPotion clears it, and
		/// OnQuestSuccess writes it into the play record.
		/// </summary>
		int m_usePotion;

		/// <summary>
		/// Quest loaded by InitCurrentQuest. It stays null if GameCore is not initialized or no
		/// quest index is saved, and the quest-info, dialog and potion setup all skip on null.
		/// </summary>
		SDataQuest m_quest;

		/// <summary>
		/// Reused each frame for the aim marker's HUD position, so no new vector is built per
		/// frame.
		/// </summary>
		Vector2 m_vec2CanvasAim;
		/// <summary>
		/// Reused for each gauge's HUD position in turn during the gauge loops.
		/// </summary>
		Vector2 m_vec2Monster;

		/// <summary>
		/// Steps still to be entered for the current super combo. The head is the next command
		/// expected, and an empty queue means the combo is done.
		/// </summary>
		Queue<Command> m_queueCombos = new Queue<Command>();
		#endregion
		/// <summary>
		/// 현재 퀘스트 정보
		/// </summary>
		public SDataQuest QuestData { get { return m_quest; } }

		#region API

		/// <summary>
		/// Unity start-up hook. It runs before Initialize, so the quest and the base font size are
		/// already set when HUD_Initialize reads them.
		/// </summary>
		private void Awake()
		{
			m_stateName = "StagePlay";
			// Read once, before any hit changes the label. OnDamagePlayer passes it to
			// Util.SetDamageSize as the base size.
			m_fDefaultDamageSize = m_labelDamagePlayer.fontSize;
			InitCurrentQuest();
			// Starts the encounter FSM as soon as the object wakes. OnEncounter later sends it
			// "Event_Encounter".
			m_fsmEncounter.SendEvent("Event_Start");
			Pools.AddToPool(m_resTossInfo);
		}

		/// <summary>
		/// 초기화 처리.
		/// </summary>
		/// <param name="hudMng">HUD 메니져의 인스턴스</param>
		/// <param name="state">상위 HUD에서 제어할 경우 등록된 스테이트 값</param>
		public override void Initialize(HudMng hudMng, int state)
		{
			// Guards against a second call, which would subscribe every handler twice.
			if (m_bInitialize) return;
			Player.Instance.GetAbility(out m_abilityPlayer);

			m_bInitialize = true;
			m_hudMng = hudMng;
			m_state = state;

			// The GameMgr may not exist yet. Then HUD_Initialize only hides the damage label, and
			// UpdateProcessing retries the lookup every frame.
			FindGameManager();

			HUD_Initialize();
			Pools.AddToPool(m_hudMng.m_resCaption);
			Pools.AddToPool(m_hudMng.m_resTossInfo);
		}

		/// <summary>
		/// Searches the scene only while no manager is cached. Both as-casts give null when the
		/// manager is not that subtype.
		/// </summary>
		private void FindGameManager()
		{
			if (null != m_gameMgr) return;
			m_gameMgr = FindObjectOfType<GameMgr>();
			m_singleMgr = m_gameMgr as SinglePlayMgr;
			m_trainingMgr = m_gameMgr as TrainingMgr;
			// Loads the weapon's combo list once, which also arms the first super combo (see
			// InitWeaponCombos).
			if (m_gameMgr != null)
				InitWeaponCombos(m_gameMgr.LocalPlayer.Weapon_Type);
		}

		private void Init()
		{

		}

		/// <summary>
		/// Deactivates every HUD particle object, so no effect stays on screen across a state
		/// change.
		/// </summary>
		private void InitParticleControls()
		{
			m_particleSkillReady.gameObject.SetActive(false);
			m_particleSkillUsing.gameObject.SetActive(false);
			for (int i = 0; i < m_listParticleCombos.Count; i++)
				m_listParticleCombos[i].gameObject.SetActive(false);
			for (int i = 0; i < m_listParticleCombosTraining.Count; i++)
				m_listParticleCombosTraining[i].gameObject.SetActive(false);
		}

		/// <summary>
		/// 상태 시작시 처리. 기존 Start
		/// </summary>
		public override void StateEnable()
		{
			// Before EventReadyGo has run, entering this state does nothing, so controls stay
			// unlinked during the opening sequence.
			if (!m_bReadyGo) return;

			// Turns on the touch manager's first child; StateDisable turns it off again.
			m_touchMgr.transform.GetChild(0).gameObject.SetActive(true);

			Init();
			InitParticleControls();
			LinkEventControls();
			// Applies the last used input type at once, so the pad-control FSM matches the device
			// without waiting for a device change.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		/// <summary>
		/// 상태 끝날때 처리.
		/// </summary>
		public override void StateDisable()
		{
			if (!m_bReadyGo) return;
			InitParticleControls();
			m_touchMgr.transform.GetChild(0).gameObject.SetActive(false);

			// Clears the command and both vectors, then sends them straight to the player instead
			// of waiting for ProcessCommand. The character therefore stops acting on the last
			// input when this state is left.
			OnActionNone(null);
			m_vec2Move = Vector2.zero;
			m_vec2Look = Vector2.zero;
			m_gameMgr.LocalPlayer.SetCommand(m_vec2Move, m_command);
			m_gameMgr.LocalPlayer.SetLook(m_vec2Look);

			// Handlers are unlinked last, so no input arriving in between can refill the values
			// just cleared.
			UnLinkEventControls();
		}

		/// <summary>
		/// 갱신처리
		/// </summary>
		public override void UpdateProcessing()
		{
			// Covers a GameMgr that appears after Initialize. HUD_Initialize only runs here if
			// Initialize already ran and exited early.
			if (null == m_gameMgr)
			{
				FindGameManager();
				if (m_bInitialize && null != m_gameMgr)
					HUD_Initialize();
			}
			// Input goes out first; the display updates after it only read game state.
			ProcessCommand();
			ProcessHealthProgressBar();
			ProcessLookAim();
			ProcessMonsterInfomation();
			ProcessRage();
			ProcessCheckTime();
			ProcessCheckingParticleState();
			ProcessCheckChangeData();
		}

		/// <summary>
		/// Deactivates particle objects once they have stopped. ProcessRage and SetSkill check
		/// activeSelf, so a finished effect must count as idle again.
		/// </summary>
		private void ProcessCheckingParticleState()
		{
			if (m_particleSkillReady.gameObject.activeSelf && m_particleSkillReady.isStopped)
				m_particleSkillReady.gameObject.SetActive(false);
			if (m_particleSkillUsing.gameObject.activeSelf && m_particleSkillUsing.isStopped)
				m_particleSkillUsing.gameObject.SetActive(false);
			for (int i = 0; i < m_listParticleCombos.Count; i++)
			{
				if (m_listParticleCombos[i].gameObject.activeSelf && m_listParticleCombos[i].isStopped)
					m_listParticleCombos[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < m_listParticleCombosTraining.Count; i++)
			{
				if (m_listParticleCombosTraining[i].gameObject.activeSelf && m_listParticleCombosTraining[i].isStopped)
					m_listParticleCombosTraining[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Gives a comrade a world-anchored gauge from m_listMonsterGauges. It shares the monCount
		/// counter with the monster loop, so comrades and monsters take slots from one pool.
		/// </summary>
		private void ProcessComradeInfomation(ComradeController comrade, ref int monCount)
		{
			if (null == m_gameMgr) return;
			if (comrade != null)
			{
				// Grows the pool by cloning entry 0 under the same parent, which means the list
				// must hold at least one gauge. The clone is destroyed with false before use.
				if (monCount >= m_listMonsterGauges.Count)
				{
					GameObject obj = GameObject.Instantiate(m_listMonsterGauges[0].gameObject);
					BossGauge bossGauge = obj.GetComponent<BossGauge>();
					bossGauge.transform.parent = m_listMonsterGauges[0].transform.parent;
					bossGauge.transform.localScale = Vector3.one;
					bossGauge.Destroy(false);
					m_listMonsterGauges.Add(bossGauge);
				}
				// Binds the gauge's handlers the first time, when all three main handlers are
				// still null. The else branch rebinds only when this slot's gauge is hidden and
				// the comrade has a target.
				if (comrade.OnEventSetGauge == null && comrade.OnEventDestroyGauge == null && comrade.OnEventDamageGauge == null)
				{
					comrade.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
					comrade.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
					comrade.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
					comrade.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;
					comrade.OnEventDropItem = m_listMonsterGauges[monCount].GetDropItems;

					if (comrade.TargetController != null)
					{
						m_listMonsterGauges[monCount].InitVisable(comrade as ComradeController);
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(false);
					}
				}
				else
				{
					if (!m_listMonsterGauges[monCount].IsVisiable && null != comrade.TargetController)
					{
						comrade.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
						comrade.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
						comrade.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
						comrade.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;
						comrade.OnEventDropItem = m_listMonsterGauges[monCount].GetDropItems;

						m_listMonsterGauges[monCount].InitVisable(comrade as ComradeController);
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(false);
					}
				}

				// World point to main-camera viewport, then to UI-camera screen pixels, then
				// scaled to panel units. For example, with a 1280-wide panel, screen x 960 on a
				// 1920-pixel screen and orthographicSize 1, width = 1280 × 960 / 1920 × 1 = 640.
				Vector3 vec3CharacterWorldPos = comrade.HPGaugeDummy.position;
				Vector3 vec3CameraPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(vec3CharacterWorldPos);

				Vector3 vec3worldToScreenPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(vec3CameraPos);
				float resolution_w, resolution_h;
				resolution_w = m_hudMng.m_panelRoot.GetWindowSize().x;
				resolution_h = m_hudMng.m_panelRoot.GetWindowSize().y;
				float width =
					(resolution_w * vec3worldToScreenPos.x) /
					(Screen.width) * m_hudMng.m_uiCamera.orthographicSize;

				float height =
					(resolution_h * vec3worldToScreenPos.y) /
					(Screen.height) * m_hudMng.m_uiCamera.orthographicSize;

				m_vec2Monster.Set(width, height);

				// A negative viewport z means the point is behind the main camera.
				if (vec3CameraPos.z < 0.0f)
				{
					// 카메라 이면에 있으면 몬스터 HP 작동금지
					if (m_listMonsterGauges[monCount].IsVisiable)
						m_listMonsterGauges[monCount].Hide();
				}
				else
				{
					// Comrade gauges are shown whenever the comrade is in front of the camera,
					// unlike monster gauges, which hide unless aimed at or damaged.
					if (!m_listMonsterGauges[monCount].IsVisiable)
						m_listMonsterGauges[monCount].Visable(comrade as ComradeController);
					m_listMonsterGauges[monCount].m_Panel.cachedTransform.localPosition = m_vec2Monster;
				}

				// Only comrades that got a gauge use up a slot.
				monCount++;
			}
		}
		/// <summary>
		/// Walks every spawned controller each frame and hands out gauge slots in order. Bosses
		/// take fixed HUD gauges, while other monsters and comrades take world-anchored gauges.
		/// Slots left over afterwards are cleared.
		/// </summary>
		private void ProcessMonsterInfomation()
		{
			if (null == m_gameMgr) return;
			int bossCount = 0;
			int monCount = 0;
			foreach(MoveController ctrl in m_gameMgr.SpawnedControllers.Values)
			{
				ComradeController comrade = ctrl as ComradeController;
				// Comrades with showGaugeOnHUD false get a world gauge here; other comrades go on
				// to the monster checks below.
				if (comrade != null && !comrade.showGaugeOnHUD)
				{
					ProcessComradeInfomation(comrade, ref monCount);
					continue;		// Comrade들 처리.
				}
				MonsterBaseController monster = ctrl as MonsterBaseController;
				if (null == monster)
					continue;

				// 현재는 Monster만 있으므로 추출.
				if (monster.showGaugeOnHUD)
				{
					// Bosses beyond the size of the fixed boss-gauge list are skipped and do not
					// use a slot.
					if (bossCount >= m_listBossGauges.Count)
						continue;
					// First-time binding, as for comrades. A boss without a target gets its gauge
					// hidden.
					if (monster.OnEventSetGauge == null && monster.OnEventDestroyGauge == null && monster.OnEventDamageGauge == null)
					{
						monster.OnEventSetGauge = m_listBossGauges[bossCount].Init;
						monster.OnEventDestroyGauge = m_listBossGauges[bossCount].Destroy;
						monster.OnEventDamageGauge = m_listBossGauges[bossCount].UpdateGauge;
						monster.OnEventSetAbnormalHPGauge = m_listBossGauges[bossCount].SetAbnormalDamage;
						monster.OnEventDropItem = m_listBossGauges[bossCount].GetDropItems;
						if (monster.TargetController != null)
						{
							m_listBossGauges[bossCount].InitVisable(monster as MonsterBaseController);
							m_listBossGauges[bossCount].UseHideInvokeDamaged(false);
						}
						else
							m_listBossGauges[bossCount].Hide();
					}
					else if (!m_listBossGauges[bossCount].IsVisiable && monster.TargetController != null)
					{
						monster.OnEventSetGauge = m_listBossGauges[bossCount].Init;
						monster.OnEventDestroyGauge = m_listBossGauges[bossCount].Destroy;
						monster.OnEventDamageGauge = m_listBossGauges[bossCount].UpdateGauge;
						monster.OnEventSetAbnormalHPGauge = m_listBossGauges[bossCount].SetAbnormalDamage;
						monster.OnEventDropItem = m_listBossGauges[bossCount].GetDropItems;

						m_listBossGauges[bossCount].InitVisable(monster as MonsterBaseController);
						m_listBossGauges[bossCount].UseHideInvokeDamaged(false);
					}

					bossCount++;
					continue;
				}
				// 몬스터 게이지 들어간다.
				if (null == monster.HPGaugeDummy) continue;
				// Grows the shared pool by cloning entry 0, as in ProcessComradeInfomation.
				if (monCount >= m_listMonsterGauges.Count)
				{
					GameObject obj = GameObject.Instantiate(m_listMonsterGauges[0].gameObject);
					BossGauge bossGauge = obj.GetComponent<BossGauge>();
					bossGauge.transform.parent = m_listMonsterGauges[0].transform.parent;
					bossGauge.transform.localScale = Vector3.one;
					bossGauge.Destroy(false);
					m_listMonsterGauges.Add(bossGauge);
				}
				if (monster.OnEventSetGauge == null && monster.OnEventDestroyGauge == null && monster.OnEventDamageGauge == null)
				{
					monster.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
					monster.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
					monster.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
					monster.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;
					monster.OnEventDropItem = m_listMonsterGauges[monCount].GetDropItems;

					if (monster.TargetController != null)
					{
						m_listMonsterGauges[monCount].Init(monster as MonsterBaseController);
						// Monster gauges use UseHideInvokeDamaged(true), unlike the false used for
						// bosses and comrades. Visibility below then depends on whether the gauge
						// has an Invoke pending.
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(true);
					}
				}
				else
				{
					if (!m_listMonsterGauges[monCount].IsVisiable && monster.TargetController != null)
					{
						monster.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
						monster.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
						monster.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
						monster.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;
						monster.OnEventDropItem = m_listMonsterGauges[monCount].GetDropItems;

						m_listMonsterGauges[monCount].Init(monster as MonsterBaseController);
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(true);
					}
				}


				// Same world-to-panel conversion as for comrades. Here the position is set without
				// the behind-camera check.
				Vector3 vec3CharacterWorldPos = monster.HPGaugeDummy.position;
				Vector3 vec3CameraPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(vec3CharacterWorldPos);

				Vector3 vec3worldToScreenPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(vec3CameraPos);
				float resolution_w, resolution_h;
				resolution_w = m_hudMng.m_panelRoot.GetWindowSize().x;
				resolution_h = m_hudMng.m_panelRoot.GetWindowSize().y;
				float width =
					(resolution_w * vec3worldToScreenPos.x) /
					(Screen.width) * m_hudMng.m_uiCamera.orthographicSize;

				float height =
					(resolution_h * vec3worldToScreenPos.y) /
					(Screen.height) * m_hudMng.m_uiCamera.orthographicSize;

				m_vec2Monster.Set(width, height);

				m_listMonsterGauges[monCount].m_Panel.cachedTransform.localPosition = m_vec2Monster;

				// The monster being aimed at always shows its gauge, and any pending Invoke on it
				// is cancelled. Otherwise the gauge hides at zero HP, or once it has no Invoke
				// pending.
				if (m_gameMgr.LocalPlayer.IsAiming() && m_gameMgr.LocalPlayer.TargetController == monster)
				{
					m_listMonsterGauges[monCount].CancelInvoke();
					m_listMonsterGauges[monCount].Visable(monster);
				}
				else if (monster.HP.NormalizedHP == 0f && m_listMonsterGauges[monCount].IsVisiable)
					m_listMonsterGauges[monCount].Hide();
				else if (!m_listMonsterGauges[monCount].IsInvoking() && m_listMonsterGauges[monCount].IsVisiable)
					m_listMonsterGauges[monCount].Hide();

				monCount++;
			}
			// If any boss gauge from bossCount upward is still visible, every boss gauge in the
			// list is destroyed, not just the surplus ones, and the search stops.
			for (int i = bossCount; i < m_listBossGauges.Count; i++)
			{
				if (m_listBossGauges[i].IsVisiable)
				{
					for (int j = 0; j < m_listBossGauges.Count; j++)
						m_listBossGauges[j].Destroy(false);
					break;
				}
			}
			// World gauges past the last slot used this frame are destroyed if they are still
			// visible.
			for (int i = monCount; i < m_listMonsterGauges.Count; i++)
			{
				if (m_listMonsterGauges[i].IsVisiable)
					m_listMonsterGauges[i].Destroy(false);
			}

		}

		/// <summary>
		/// Shows the aim marker only while the player is aiming, and places it over the target's
		/// center anchor with the same world-to-panel conversion used for gauges.
		/// </summary>
		private void ProcessLookAim()
		{
			if (null == m_gameMgr) return;
			if (!m_gameMgr.LocalPlayer.IsAiming())
			{
				m_spriteAim.gameObject.SetActive(false);
				return;
			}
			else
				m_spriteAim.gameObject.SetActive(true);

			Vector3 vec3CharacterWorldPos = m_gameMgr.LocalPlayer.TargetController.CenterDummy.position;
			Vector3 vec3CameraPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(vec3CharacterWorldPos);

			Vector3 vec3worldToScreenPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(vec3CameraPos);
			float resolution_w, resolution_h;
			resolution_w = m_hudMng.m_panelRoot.GetWindowSize().x;
			resolution_h = m_hudMng.m_panelRoot.GetWindowSize().y;
			float width =
				(resolution_w * vec3worldToScreenPos.x) /
				(Screen.width) * m_hudMng.m_uiCamera.orthographicSize;

			float height =
				(resolution_h * vec3worldToScreenPos.y) /
				(Screen.height) * m_hudMng.m_uiCamera.orthographicSize;

			m_vec2CanvasAim.Set(width, height);

			m_spriteAim.cachedTransform.localPosition = m_vec2CanvasAim;
		}

		/// <summary>
		/// (HP) 리프레쉬
		/// </summary>
		private void ProcessHealthProgressBar()
		{
			if (null == m_gameMgr) return;
			// NormalizedHP maps straight onto the 0..1 slider range.
			float hpValue = m_gameMgr.LocalPlayer.HP.NormalizedHP;
			m_sliderHp.value = hpValue;
		}

		/// <summary>
		/// 명령.
		/// </summary>
		private void ProcessCommand()
		{
			// The same command is sent every frame until a handler changes it; only OnActionNone
			// resets it to None.
			if (null == m_gameMgr) return;
			// 캐릭터에 계속넣기
			m_gameMgr.LocalPlayer.SetCommand(m_vec2Move, m_command);
			// 카메라 방향
			m_gameMgr.LocalPlayer.SetLook(m_vec2Look);
		}


		public override void Destroy()
		{
			HUD_Destroy();
		}
		#endregion

		/// <summary>
		/// 체력바 초기화.
		/// </summary>
		private void InitHpGauge()
		{
			// Resets the HP bar to the normal color, then widens it by the AddMaxHP skill value
			// scaled by 0.0001. For example, a value of 2000 gives 0.2, and a 400-wide bar becomes
			// (int)(0.2 × 200 + 0.5 + 400) = 440. So each 1.0 adds half the current width, and the
			// +0.5 rounds to the nearest integer.
			m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.None);
			if (m_abilityPlayer != null)
			{
				float value = m_abilityPlayer.GetSkillValue(SkillType.AddMaxHP) * 0.0001f; // % 증가/감소;
				m_spriteHp.width = (int)((value) * (m_spriteHp.width * 0.5f) + 0.5f + m_spriteHp.width);
			}
		}

		/// <summary>
		/// Handler for the player's abnormal-state event: tints the HP bar with the color for that
		/// type.
		/// </summary>
		private void OnSetAbnormalHPGauge(AbnormalType type)
		{
			m_spriteHp.color = Util.GetAbnormalHPColor(type);
		}

		private void CheckEncounterCutscene()
		{
			OnEncounter();
		}

		/// <summary>
		/// 이벤트 호출
		/// </summary>
		private void OnEncounter()
		{
			// Starts the game, plays the encounter FSM step and forces the player's "Encounter"
			// animation. HUD_Initialize calls it once the manager is known.
			m_gameMgr.StartGame();
			m_fsmEncounter.SendEvent("Event_Encounter");
			m_bEncounterCut = false;
			if (GameCore.IsInitialized)
				InitEncounterPlayer();
			else
				InitEncounterPlayer();
		}

		private void InitEncounterPlayer()
		{
			m_gameMgr.LocalPlayer.ForceAnimation("Encounter");
		}


		/// <summary>
		/// Potion use is counted from zero only when a quest was loaded.
		/// </summary>
		private void InitPotion()
		{
			if (m_quest != null)
				m_usePotion = 0;
		}

		private void InitQuestInfo()
		{
			if (m_quest == null)
				return;
			// Both labels come from the quest's one Localize key: the name string for the quest
			// name and the tooltip string for the region.
			m_labelQuestName.text = Util.LocalizedNameString(m_quest.Localize);
			m_labelQuestRegion.text = Util.LocalizedTooltipString(m_quest.Localize);
		}

		/// <summary>
		/// Wires the HUD to the game. Every subscription here has a matching removal in
		/// HUD_Destroy, so a handler added here must also be removed there.
		/// </summary>
		private void HUD_Initialize()
		{
			// Runs before the manager check, so the damage label starts hidden even while the
			// GameMgr is still missing.
			OnHideDamagePlayer();
			if (null == m_gameMgr) return;
			m_btSkip.OnEventClick += OnSkip;
			m_gameMgr.OnEventEnterPicker += OnEventEnterPicker;
			m_gameMgr.OnEventExitPicker += OnEventExitPicker;
			m_gameMgr.OnEventUpdatePotionCount += OnEventPotionCount;
			m_gameMgr.OnEventResumePotion += OnEventResumePotion;
			m_gameMgr.OnEventPlayerEnd += OnReviveRequest;
			m_gameMgr.OnEventCheatUiHide += OnUiHide;
			m_gameMgr.OnEventCheatUiShow += OnUiShow;

			m_gameMgr.LocalPlayer.OnEventDamage += OnDamagePlayer;
			m_gameMgr.LocalPlayer.OnEventSetCombo += OnSetCombo;
			m_gameMgr.LocalPlayer.OnEventClearCombo += OnClearCombo;
			m_gameMgr.LocalPlayer.OnEventSetSuperComboGauge += OnSuperComboGague;
			m_gameMgr.LocalPlayer.OnEventStartCutScene += OnStartCutScene;
			m_gameMgr.LocalPlayer.OnEventEndCutScene += OnEndCutScene;
			m_gameMgr.LocalPlayer.OnEventPickUpItem += OnPickUpItem;
			m_gameMgr.LocalPlayer.OnEventEndPoint += OnQuestSuccess;
			m_gameMgr.LocalPlayer.OnEventSetAbnormalHPGauge += OnSetAbnormalHPGauge;
			// Dialog and tip events exist only on SinglePlayMgr, and training start only on
			// TrainingMgr, so each is subscribed only when that cast succeeded.
			if (null != m_singleMgr)
			{
				m_singleMgr.OnEventShowDialog += OnShowDialog;
				m_singleMgr.OnEventShowTip += OnShowTip;
			}
			if (null != m_trainingMgr)
			{
				m_trainingMgr.OnEventStartTraining += InitTrainingCombos;
			}

			// The HP gauge is sized before the encounter starts. It needs m_abilityPlayer, which
			// Initialize fetched before calling this.
			InitHpGauge();
			CheckEncounterCutscene();
			InitQuestInfo();
		}

		private void HUD_Destroy()
		{
			// When no manager was found, HUD_Initialize returned before subscribing anything, so
			// there is nothing to remove.
			if (null == m_gameMgr) return;
			m_btSkip.OnEventClick -= OnSkip;
			m_gameMgr.OnEventEnterPicker -= OnEventEnterPicker;
			m_gameMgr.OnEventExitPicker -= OnEventExitPicker;
			m_gameMgr.OnEventUpdatePotionCount -= OnEventPotionCount;
			m_gameMgr.OnEventResumePotion -= OnEventResumePotion;
			m_gameMgr.OnEventPlayerEnd -= OnReviveRequest;
			m_gameMgr.OnEventCheatUiHide -= OnUiHide;
			m_gameMgr.OnEventCheatUiShow -= OnUiShow;

			m_gameMgr.LocalPlayer.OnEventDamage -= OnDamagePlayer;
			m_gameMgr.LocalPlayer.OnEventSetCombo -= OnSetCombo;
			m_gameMgr.LocalPlayer.OnEventClearCombo -= OnClearCombo;
			m_gameMgr.LocalPlayer.OnEventSetSuperComboGauge -= OnSuperComboGague;
			m_gameMgr.LocalPlayer.OnEventStartCutScene -= OnStartCutScene;
			m_gameMgr.LocalPlayer.OnEventEndCutScene -= OnEndCutScene;
			m_gameMgr.LocalPlayer.OnEventPickUpItem -= OnPickUpItem;
			m_gameMgr.LocalPlayer.OnEventEndPoint -= OnQuestSuccess;
			m_gameMgr.LocalPlayer.OnEventSetAbnormalHPGauge -= OnSetAbnormalHPGauge;
			if (null != m_singleMgr)
			{
				m_singleMgr.OnEventShowDialog -= OnShowDialog;
				m_singleMgr.OnEventShowTip -= OnShowTip;
			}
			if (null != m_trainingMgr)
			{
				m_trainingMgr.OnEventStartTraining -= InitTrainingCombos;
			}
		}

		private void OnHideDamagePlayer()
		{
			m_labelDamagePlayer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the floored physical damage of a hit on the player. Hits that floor to 0 show
		/// nothing.
		/// </summary>
		private void OnDamagePlayer(Affect_Damage affect, Ability ability)
		{
			if (null == affect || null == ability)
				return;
			int add = Mathf.FloorToInt(affect.GetPhysicalDamage());
			if (add == 0)
				return;
			m_labelDamagePlayer.gameObject.SetActive(true);
			m_labelDamagePlayer.text = add.ToString();
			// Poison and explosion hits use their abnormal-state colors; every other hit is
			// colored by the creator's element.
			if (affect is Affect_Poison)
				m_labelDamagePlayer.color = Util.GetAbnormalHPColor(AbnormalType.Poison);
			else if (affect is Affect_Explosion)
				m_labelDamagePlayer.color = Util.GetAbnormalHPColor(AbnormalType.Explosion);
			else
				Util.SetElementDamageColor(m_labelDamagePlayer, affect.Creator.ElementType);

			Util.SetDamageSize(m_labelDamagePlayer, affect.Creator.ElementType, ability, m_fDefaultDamageSize);
			// Critical and super-combo hits are 1.5 times the size set by SetDamageSize, then held
			// to a minimum of 20. For example, a size of 24 becomes 36, and 12 becomes 18 and is
			// raised to 20.
			if (affect.IsCritical() || affect.IsSuperCombo())
				m_labelDamagePlayer.fontSize = (int)(m_labelDamagePlayer.fontSize * 1.5f);
			if (m_labelDamagePlayer.fontSize < 20) // 20은 임시 최저 폰트 수치
				m_labelDamagePlayer.fontSize = 20;
			// Hides the label 1.5 s later, through a by-name Invoke of OnHideDamagePlayer.
			Invoke("OnHideDamagePlayer", 1.5f);

		}

		#region Controls

		/// <summary>
		/// Pad actions from m_bindControls and touch buttons share handlers. Each handler tells the
		/// source apart by the argument type: PlayerAction for pad, HUDEventControl for touch.
		/// </summary>
		private void LinkEventControls()
		{
			// Notice : 입력 발생 시점과 실제 처리시점의 갭을 줄이기위해 OnEventPointDown 함수를 활용한다.
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnAttack1;
			m_hudMng.m_bindControls.OnActionB += OnAttack2;
			m_hudMng.m_bindControls.OnActionX += OnGuard;
			m_hudMng.m_bindControls.OnActionY += OnEvade;
			m_hudMng.m_bindControls.OnActionL1 += OnAim;
			m_hudMng.m_bindControls.OnActionL2 += OnPick;
			m_hudMng.m_bindControls.OnActionR1 += OnSkill;
			m_hudMng.m_bindControls.OnActionR2 += OnPotion;
			m_hudMng.m_bindControls.OnMove += OnMove;
			m_hudMng.m_bindControls.OnLook += OnLook;
			m_hudMng.m_bindControls.OnPause += OnPause;
			m_hudMng.m_bindControls.OnBack += OnPause;

			m_controlPause.OnEventClick += OnPause;
			m_controlAttack1.OnEventPointDown += OnAttack1;
			m_controlAttack2.OnEventPointDown += OnAttack2;
			m_controlSkill.OnEventPointDown += OnSkill;
			m_controlPotion.OnEventPointDown += OnPotion;
			m_controlGuard.OnEventPointDown += OnGuard;
			// Guard, aim and evade also listen to Pressing, and aim and evade to PointUp, because
			// their handlers time the hold and act on release.
			m_controlGuard.OnEventPressing += OnGuard;
			m_controlAim.OnEventPointDown += OnAim;
			m_controlAim.OnEventPressing += OnAim;
			m_controlAim.OnEventPointUp += OnAim;
			m_controlEvade.OnEventPointDown += OnEvade;
			m_controlEvade.OnEventPressing += OnEvade;
			m_controlEvade.OnEventPointUp += OnEvade;
			m_controlPick.OnEventPointDown += OnPick;


			for (int i = 0; i < m_arBtGesture.Length; i++)
			{
				// Each gesture button stores its array index in data. OnGesture reads it back to
				// pick the gesture to play.
				m_arBtGesture[i].data = i;
				m_arBtGesture[i].OnEventClick += OnGesture;
			}

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		/// <summary>
		/// Exact mirror of LinkEventControls. Any link added there must be removed here.
		/// </summary>
		private void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnAttack1;
			m_hudMng.m_bindControls.OnActionB -= OnAttack2;
			m_hudMng.m_bindControls.OnActionX -= OnGuard;
			m_hudMng.m_bindControls.OnActionY -= OnEvade;
			m_hudMng.m_bindControls.OnActionL1 -= OnAim;
			m_hudMng.m_bindControls.OnActionL2 -= OnPick;
			m_hudMng.m_bindControls.OnActionR1 -= OnSkill;
			m_hudMng.m_bindControls.OnActionR2 -= OnPotion;
			m_hudMng.m_bindControls.OnMove -= OnMove;
			m_hudMng.m_bindControls.OnLook -= OnLook;
			m_hudMng.m_bindControls.OnPause -= OnPause;
			m_hudMng.m_bindControls.OnBack -= OnPause;

			m_controlPause.OnEventClick -= OnPause;
			m_controlAttack1.OnEventPointDown -= OnAttack1;
			m_controlAttack2.OnEventPointDown -= OnAttack2;
			m_controlSkill.OnEventPointDown -= OnSkill;
			m_controlPotion.OnEventPointDown -= OnPotion;
			m_controlGuard.OnEventPointDown -= OnGuard;
			m_controlGuard.OnEventPressing -= OnGuard;
			m_controlAim.OnEventPointDown -= OnAim;
			m_controlAim.OnEventPressing -= OnAim;
			m_controlAim.OnEventPointUp -= OnAim;
			m_controlEvade.OnEventPointDown -= OnEvade;
			m_controlEvade.OnEventPressing -= OnEvade;
			m_controlEvade.OnEventPointUp -= OnEvade;
			m_controlPick.OnEventPointDown -= OnPick;

			for (int i = 0; i < m_arBtGesture.Length; i++)
			{
				m_arBtGesture[i].OnEventClick -= OnGesture;
			}
			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		private void OnActionNone(object args)
		{
			m_command = Command.None;
		}

		/// <summary>
		/// If a picker is in range, the attack input triggers it and clears it instead of
		/// attacking. Touch fires only on point-down, so it needs no press check; pad input acts
		/// only on WasPressed.
		/// </summary>
		private void OnAttack1(object args)
		{
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
				if (null != m_currentPicker)
				{
					m_currentPicker.OnTriggerHit();
					m_currentPicker = null;
				}
				else
					m_command = Command.Attack1;
			}

			PlayerAction action = args as PlayerAction;
			if (action != null)
			{
				if (action.WasPressed)
				{
					if (null != m_currentPicker)
					{
						m_currentPicker.OnTriggerHit();
						m_currentPicker = null;
					}
					else
						m_command = Command.Attack1;
				}
			}
		}

		/// <summary>
		/// Same picker-first logic as OnAttack1, issuing Attack2.
		/// </summary>
		private void OnAttack2(object args)
		{
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
				if (null != m_currentPicker)
				{
					m_currentPicker.OnTriggerHit();
					m_currentPicker = null;
				}
				else
					m_command = Command.Attack2;
			}
			PlayerAction action = args as PlayerAction;
			if (action != null)
			{
				if (action.WasPressed)
				{
					if (null != m_currentPicker)
					{
						m_currentPicker.OnTriggerHit();
						m_currentPicker = null;
					}
					else
						m_command = Command.Attack2;
				}
			}
		}

		/// <summary>
		/// Guards while the input is held. The evade button's icon switches to "Guard" meanwhile
		/// and back to "Evade" on release, because holding evade also guards (see OnEvade).
		/// </summary>
		private void OnGuard(object args)
		{
			HUDEventControlAction control_action = args as HUDEventControlAction;
			if (null != control_action)
			{
				if (control_action.IsPressed)
				{
				}
				if (control_action.IsPressing)
				{
					m_command = Command.Guard;
					m_hudMng.m_bindControls.ActiveActionNone(false);
					m_controlEvade.m_icon.spriteName = "Guard";
				}
				else
					m_controlEvade.m_icon.spriteName = "Evade";
			}

			PlayerAction action = args as PlayerAction;
			if (action != null)
			{
				if (action.State)
				{
					m_command = Command.Guard;
					m_hudMng.m_bindControls.ActiveActionNone(false);
					m_controlEvade.m_icon.spriteName = "Guard";
				}
				if (action.WasReleased)
					m_controlEvade.m_icon.spriteName = "Evade";
			}
		}

		/// <summary>
		/// Splits evade into tap and hold. Press resets the timer. Each held call adds
		/// Time.deltaTime, and past 0.35 s the timer is capped there and OnGuard runs. A release
		/// below 0.35 s evades. Example: release at 0.2 s evades; after a 0.5 s hold the timer sits
		/// at exactly 0.35, so the release check fails and no evade follows the guard.
		/// </summary>
		private void OnEvade(object args)
		{
			HUDEventControlAction control_action = args as HUDEventControlAction;
			if (null != control_action && null != m_gameMgr)
			{
				if (control_action.IsPressed)
				{
					m_fEvadeDelay = 0f;
				}
				else if (control_action.IsPressing)
				{
					m_fEvadeDelay += Time.deltaTime;
					if (m_fEvadeDelay > defineEvadeDelayTime)
					{
						m_fEvadeDelay = defineEvadeDelayTime;
						// Passes the same argument on; OnGuard sees it as held (IsPressing or
						// State) and issues Guard.
						OnGuard(args);
					}
				}
				else
				{
					if (m_fEvadeDelay < defineEvadeDelayTime)
					{
						m_command = Command.Evade;
						m_hudMng.m_bindControls.ActiveActionNone(false);
					}
				}
			}
			// Pad branch. It tests WasReleased before State, so the release frame is never counted
			// as a held frame.
			PlayerAction action = args as PlayerAction;
			if (action != null && null != m_gameMgr)
			{
				if (action.WasPressed)
				{
					m_fEvadeDelay = 0f;
				}
				else if (action.WasReleased)
				{
					if (m_fEvadeDelay < defineEvadeDelayTime)
					{
						m_command = Command.Evade;
						m_hudMng.m_bindControls.ActiveActionNone(false);
					}
				}
				else if (action.State)
				{
					m_fEvadeDelay += Time.deltaTime;
					if (m_fEvadeDelay > defineEvadeDelayTime)
					{
						m_fEvadeDelay = defineEvadeDelayTime;
						OnGuard(args);
					}
				}
			}
		}

		/// <summary>
		/// Tap aim calls OnTargeting(true). Holding past 0.5 s calls OnTargeting(false), but the
		/// hold timer only runs while the camera lock state is Lock. Unlocked, the timer stays at
		/// 0, so any release, however long, counts as a tap.
		/// </summary>
		private void OnAim(object args)
		{
			HUDEventControlAction control_action = args as HUDEventControlAction;
			if (null != control_action && null != m_gameMgr)
			{
				if (control_action.IsPressed)
				{
					m_fAimDelay = 0f;
				}
				else if (control_action.IsPressing)
				{
					if (m_gameMgr.LocalPlayer.CameraMan.CurLockState == CameraMan.LockState.Lock)
					{
						m_fAimDelay += Time.deltaTime;
						if (m_fAimDelay > defineAimDelayTime)
						{
							m_fAimDelay = defineAimDelayTime;
							m_gameMgr.LocalPlayer.OnTargeting(false);
						}
					}
				}
				else
				{
					if (m_fAimDelay < defineAimDelayTime)
					{
						m_gameMgr.LocalPlayer.OnTargeting(true);
					}
				}
			}
			PlayerAction action = args as PlayerAction;
			if (action != null && null != m_gameMgr)
			{
				if (action.WasPressed)
				{
					m_fAimDelay = 0f;
				}
				else if (action.WasReleased)
				{
					if (m_fAimDelay < defineAimDelayTime)
					{
						m_gameMgr.LocalPlayer.OnTargeting(true);
					}
				}
				else if (action.State)
				{
					if (m_gameMgr.LocalPlayer.CameraMan.CurLockState == CameraMan.LockState.Lock)
					{
						m_fAimDelay += Time.deltaTime;
						if (m_fAimDelay > defineAimDelayTime)
						{
							m_fAimDelay = defineAimDelayTime;
							m_gameMgr.LocalPlayer.OnTargeting(false);
						}
					}
				}
			}
		}

		private void OnPick(object args)
		{
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
			}
			PlayerAction action = args as PlayerAction;
			if (action != null)
			{
				if (action.WasPressed)
				{
				}
			}
		}

		/// <summary>
		/// Issues Skill1 unless the character is untouchable or raging. If the ready effect is
		/// showing and the in-use effect is not playing, the ready effect is swapped for the in-use
		/// one.
		/// </summary>
		private void SetSkill()
		{
			if (m_gameMgr.LocalPlayer.CharacterAnimation.IsUntouchable())
				return;

			if (m_gameMgr.LocalPlayer.Rage.IsRaging())
				return;

			m_command = Command.Skill1;

			if (m_particleSkillReady.gameObject.activeSelf && !m_particleSkillUsing.isPlaying)
			{
				m_particleSkillReady.Stop();
				m_particleSkillReady.gameObject.SetActive(false);
				if (!m_particleSkillUsing.gameObject.activeSelf)
				{
					m_particleSkillUsing.gameObject.SetActive(true);
					m_particleSkillUsing.Play();
				}
			}
		}
		/// <summary>
		/// Touch fires on any skill-button event; pad only on WasPressed.
		/// </summary>
		private void OnSkill(object args)
		{
			if (null == m_gameMgr) return;
			PlayerAction action = args as PlayerAction;
			HUDEventControl control_action = args as HUDEventControl;
			if (control_action != null)
			{
				SetSkill();
			}
			if (action != null && action.WasPressed)
			{
				SetSkill();
			}
		}

		private void OnPotion(object args)
		{
			// Does nothing when no potions are left or HP is already full.
			if (m_gameMgr.TotalPotionCount <= 0 || m_gameMgr.LocalPlayer.HP.NormalizedHP == 1f)
			{
				return;
			}
			if (null == m_gameMgr) return;
			PlayerAction action = args as PlayerAction;
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
				m_command = Command.UsePotion;
			}
			if (action != null && action.WasPressed)
			{
				m_command = Command.UsePotion;
			}
		}

		/// <summary>
		/// Stores the move vector after SetVector2Epsilon. A non-zero vector sets Run; a zero
		/// vector leaves the current command unchanged.
		/// </summary>
		private void OnMove(object args)
		{
			if (null == args) return;
			PlayerTwoAxisAction action = args as PlayerTwoAxisAction;
			if (action != null)
			{
				m_vec2Move = action.Vector;
				SetVector2Epsilon(ref m_vec2Move);
				if (m_vec2Move != Vector2.zero)
				{
					m_command = Command.Run;
				}
			}
		}

		private void OnLook(object args)
		{
			if (null == args) return;
			PlayerTwoAxisAction action = args as PlayerTwoAxisAction;
			if (action != null)
			{
				m_vec2Look = action.Vector;
				SetVector2Epsilon(ref m_vec2Look);
			}
		}

		private void OnNextScene(object args)
		{
			PlayerAction action = args as PlayerAction;
			if (action != null && action.WasPressed)
			{
			}
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
			}
		}

		private void ActionGesture(int indx)
		{
			m_gameMgr.LocalPlayer.PlayGesture(indx);
		}

		private void OnGesture(object args)
		{
			PlayerAction action = args as PlayerAction;
			if (action != null && action.WasPressed)
			{
			}
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
				// The index comes from the data value set for this button in LinkEventControls.
				ActionGesture((int)control_action.data);
			}
		}

		#endregion

		#region Get EventCall From GameMgr
		/// <summary>
		/// The picker stored here makes the next attack input trigger it instead of attacking.
		/// </summary>
		private void OnEventEnterPicker(Picker picker)
		{
			m_currentPicker = picker;
		}

		private void OnEventExitPicker()
		{
			m_currentPicker = null;
		}

		/// <summary>
		/// Free potions take priority: their count and the "Potion" sprite are shown. Without them,
		/// the inventory count is shown with its own sprite. With neither, the label shows "0" and
		/// the sprites stay as they were.
		/// </summary>
		private void OnEventPotionCount(int max_free, int max_inven)
		{
			if (max_free > 0)
			{
				// The chained assignment gives the icon and all three button state sprites the
				// same name.
				m_controlPotion.m_icon.spriteName = m_controlPotion.m_button.normalSprite = m_controlPotion.m_button.pressedSprite = m_controlPotion.m_button.hoverSprite = "Potion";
				m_labelPotionCount.text = max_free.ToString();
			}
			else if (max_inven > 0)
			{
				m_controlPotion.m_icon.spriteName = m_controlPotion.m_button.normalSprite = m_controlPotion.m_button.pressedSprite = m_controlPotion.m_button.hoverSprite = "Button_InventoryPotion";
				m_labelPotionCount.text = max_inven.ToString();
			}
			else
				m_labelPotionCount.text = "0";
		}

		private void OnEventResumePotion()
		{
			m_usePotion++;
		}
		#endregion

		#region Super Combo
		/// <summary>
		/// Switches to training mode. The gauge is reset, which shows the combo container, then
		/// that container is hidden and the training one shown. The list must hold at least one
		/// combo, since StartTrainingCombo reads index 0.
		/// </summary>
		private void InitTrainingCombos(List<SDataComboAttack> combos)
		{
			if (null == m_trainingMgr) return;
			if (combos == null) return;
			m_listTraining = combos;
			m_indxTraining = 0;
			InitGaugeSuperCombo();
			m_containerCombos.gameObject.SetActive(false);
			m_containerTraining.gameObject.SetActive(true);
			m_labelGuardStance.gameObject.SetActive(false);
			StartTrainingCombo();
		}

		/// <summary>
		/// Clears leftover training particles and sprites, arms the combo and lays out
		/// m_listTraining[m_indxTraining] with 150-unit spacing.
		/// </summary>
		private void StartTrainingCombo()
		{
			for (int i = 0; i < m_listParticleCombosTraining.Count; i++)
			{
				m_listParticleCombosTraining[i].Stop();
				m_listParticleCombosTraining[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < m_listSpriteTrainings.Count; i++)
			{
				m_listSpriteTrainings[i].gameObject.SetActive(false);
			}
			m_bSuperCombo = true;
			m_superCombo = m_listTraining[m_indxTraining];
			SetSuperComboCommand(m_listSpriteTrainings, 150f);

		}

		/// <summary>
		/// Arms a random combo from the weapon's list. Random.Range with ints excludes the upper
		/// bound, so every index is valid. Nothing happens during training or when the weapon has
		/// no list.
		/// </summary>
		private void InitSuperCombos()
		{
			if (m_listTraining != null)
				return;
			if (m_listWeaponCombos == null)
				return;
			m_bSuperCombo = true;
			m_containerTraining.gameObject.SetActive(false);
			m_containerCombos.gameObject.SetActive(false);
			m_labelGuardStance.gameObject.SetActive(false);
			m_superCombo = m_listWeaponCombos[Random.Range(0, m_listWeaponCombos.Count)];
			SetSuperComboCommand(m_listSpriteCombos, 120f);
		}

		/// <summary>
		/// Refills the step queue and gives sprite i the name of step i, so listSprites needs at
		/// least Combo.Length entries. It then centers the row on x = 0.
		/// </summary>
		private void SetSuperComboCommand(List<UISprite> listSprites, float width)
		{
			m_queueCombos.Clear();
			int length = m_superCombo.Combo.Length;
			for (int i = 0; i < length; i++)
			{
				m_queueCombos.Enqueue(m_superCombo.Combo[i]);
				listSprites[i].spriteName = m_superCombo.Combo[i].ToString();
				listSprites[i].gameObject.SetActive(true);
			}

			int center = length / 2;

			// Even length: sprites sit half a width off center. For length 4 and width 120, center
			// is 2 and the x values are -180, -60, 60, 180.
			if ((length % 2) == 0)
			{
				for (int i = 0; i < length; i++)
				{
					Vector3 vec3 = listSprites[i].cachedTransform.localPosition;
					float x;
					if (i < center)
					{
						x = (width * 0.5f) - (width * (center - i));
					}
					else
					{
						x = -(width * 0.5f) + (width + (width * (i - center)));
					}
					vec3.Set(x, vec3.y, vec3.z);
					listSprites[i].cachedTransform.localPosition = vec3;
				}
			}
			else
			{
				// Odd length: the middle sprite sits at 0. With length 5 and width 120 the x
				// values are -240, -120, 0, 120, 240. For length 1, center is 0, so only the middle
				// branch is reached.
				for (int i = 0; i < length; i++)
				{
					Vector3 vec3 = listSprites[i].cachedTransform.localPosition;
					float x;
					if (i == center)
						x = 0f;
					else if (i < center)
						x = -(width * (center - i));
					else
						x = width * (i - center);
					vec3.Set(x, vec3.y, vec3.z);
					listSprites[i].cachedTransform.localPosition = vec3;
				}
			}
		}

		/// <summary>
		/// Loads the combo list for the weapon type only once. InitGaugeSuperCombo clears
		/// m_bSuperCombo, then InitSuperCombos sets it again, so play starts with a combo already
		/// armed if the weapon has one.
		/// </summary>
		private void InitWeaponCombos(ItemType type)
		{

			if (m_listWeaponCombos == null)
			{
				m_listWeaponCombos = SystemDataMgr.Instance.ComboAttackMgr.Find(type);
				InitGaugeSuperCombo();
				InitSuperCombos();
			}
		}

		/// <summary>
		/// 슈퍼체이닝 게이지 초기화
		/// </summary>
		private void InitGaugeSuperCombo()
		{
			// Returns to gauge mode: with m_bSuperCombo false, OnSuperComboGague fills the slider
			// until it reaches 1 and arms the next combo.
			m_bSuperCombo = false;
			m_containerCombos.gameObject.SetActive(true);
			m_sliderCombos.Set(0f, true);
			m_labelGuardStance.gameObject.SetActive(false);
			for (int i = 0; i < m_listSpriteCombos.Count; i++)
				m_listSpriteCombos[i].gameObject.SetActive(false);
		}
		/// <summary>
		/// Refills the queue with the current combo's steps, so the next attempt starts again from
		/// the first step.
		/// </summary>
		private void ResetComboQueue()
		{
			m_queueCombos.Clear();
			int length = m_superCombo.Combo.Length;
			for (int i = 0; i < length; i++)
				m_queueCombos.Enqueue(m_superCombo.Combo[i]);
		}
		/// <summary>
		/// Runs only while an attempt is in progress. In normal play it plays the success particle
		/// and goes back to gauge mode. In training it moves to the next combo, or on the last one
		/// leaves training, arms a weapon combo and tells TrainingMgr training has ended.
		/// </summary>
		private void SuccessSuperCombo()
		{
			if (m_isPlayingCombo)
			{
				m_isPlayingCombo = false;
				if (m_listTraining == null)
				{
					Util.PlayParticle("Particle/UI/UI_SuccessCombo_01", m_trsRootParticleSuperCombo.transform);
					// 콤보 게이지 초기화
					InitGaugeSuperCombo();
				}
				else
				{
					Util.PlayParticle("Particle/UI/UI_SuccessCombo_01", m_trsRootTrainingSuperCombo.transform);
					m_indxTraining++;
					if (m_indxTraining < m_listTraining.Count)
					{
						StartTrainingCombo();
					}
					else
					{
						m_listTraining = null;
						InitSuperCombos();
						TrainingMgr training = m_gameMgr as TrainingMgr;
						if (training != null)
							training.OnEndTraining();
					}
				}
			}
		}
		/// <summary>
		/// Also invoked by name as the 2-second timeout set in OnSetCombo, so the pending call is
		/// cancelled first to keep it from firing again later. A running attempt is stopped and its
		/// queue refilled.
		/// </summary>
		public void FailCombo()
		{
			CancelInvoke("FailCombo");

			if (!m_bSuperCombo)
				return;
			if (m_isPlayingCombo)
			{
				m_isPlayingCombo = false;
				ResetComboQueue();
			}
		}

		/// <summary>
		/// Checks one combo input against the head of the queue. It returns true only on the input
		/// that completes the combo; every other case returns false.
		/// </summary>
		private bool OnSetCombo(ComboType type, Command command)
		{
			if (!m_bSuperCombo || m_queueCombos.Count == 0) // 무기에 콤보기술이 있음이 선행 되어있어야 한다.
				return false;
			// Any input in time cancels the pending timeout; a matched step schedules a new one
			// below.
			CancelInvoke("FailCombo");

			if (m_isPlayingCombo)
			{
				Command com = m_queueCombos.Dequeue();
				// Equals
				if (com.Equals(command))
				{
					// 최대 롱콤보 8단 인덱싱
					int index = m_superCombo.Combo.Length - m_queueCombos.Count - 1;
					if (m_listTraining == null)
					{
						m_listParticleCombos[index].gameObject.SetActive(true);
						m_listParticleCombos[index].Play();
					}
					else
					{
						m_listParticleCombosTraining[index].gameObject.SetActive(true);
						m_listParticleCombosTraining[index].Play();
					}
					if (m_queueCombos.Count == 0)
					{
						SuccessSuperCombo();
						return true;
					}
					else
						Invoke("FailCombo", 2f);
				}
				else
				{
					// A wrong Mid or End input ends the attempt through FailCombo. A wrong
					// Start input only refills the queue and leaves m_isPlayingCombo set.
					if (type != ComboType.Start)
						FailCombo();
					else
						ResetComboQueue();
				}
			}
			else
			{
				// Only a Start input that matches the first step can start an attempt. Any
				// other input is ignored while no attempt is running.
				if (type == ComboType.Start)
				{
					// 입력 할 때마다 리스트 앞 단의 콤보와 비교 / 맞추면 입력 진행도 증가
					if (m_queueCombos.Peek().Equals(command))
					{
						// Starts the 2-second window for the next step.
						Invoke("FailCombo", 2f);
						m_isPlayingCombo = true;
						if (m_listTraining == null)
						{
							m_listParticleCombos[0].gameObject.SetActive(true);
							m_listParticleCombos[0].Play();
						}
						else
						{
							m_listParticleCombosTraining[0].gameObject.SetActive(true);
							m_listParticleCombosTraining[0].Play();
						}
						// The first step is removed only after it has matched, so an unmatched
						// Start input leaves the queue whole.
						m_queueCombos.Dequeue();
					}
				}
			}

			return false;
		}

		private void OnClearCombo()
		{
			FailCombo();
		}

		/// <summary>
		/// Ignored while a combo is armed. Otherwise a gauge of 1 or more arms a new combo, and
		/// anything lower only moves the slider.
		/// </summary>
		private void OnSuperComboGague(float normalized_gauge, bool is_add)
		{
			if (m_bSuperCombo)
				return;
			if (is_add)
				Util.PlayParticle("Particle/UI/UI_Add_ComboGauge_01", m_trsRootParticleAddGauge);
			if (normalized_gauge >= 1f)
				InitSuperCombos();
			else
				m_sliderCombos.Set(normalized_gauge, true);
		}
		#endregion

		/// <summary>
		/// 요청 하고 HUD등장 할만큼 기다림 // 연출 위해 Visible , Unvisible 사용
		/// </summary>
		private void EventReadyGo()
		{
			// Runs once. It sets m_bReadyGo before calling StateEnable, since StateEnable returns
			// early without it.
			if (null == m_gameMgr) return;
			// 처음만 
			if (m_bReadyGo)
				return;
			m_bReadyGo = true;
			StateEnable();
			InitPotion();
			// A start dialog takes priority. When one is shown, training starts later from
			// OnHideDialog at the end of the dialog chain; otherwise it starts here.
			if (m_singleMgr != null && m_singleMgr.startDialogIndex > 0)
				StartCoroutine(WaitForMethod<int>(1f, m_singleMgr.ShowDialog, m_singleMgr.startDialogIndex));
			else if (m_trainingMgr != null)
				m_trainingMgr.StartTraining();
		}

		/// <summary>
		/// Shows the skip widget. During an encounter cut it only sends "Event_EncountIn". Any
		/// other cutscene sets m_bCutScene, fades out and switches the HUD to "StageCutScene".
		/// </summary>
		private void OnStartCutScene()
		{
			if (!m_hudMng.m_uiCamera.enabled)
				m_hudMng.m_uiCamera.enabled = true;
			m_widgetSkip.gameObject.SetActive(true);

			if (m_bEncounterCut)
			{
				m_hudMng.m_fsmFadeInOut.SendEvent("Event_EncountIn");
				return;
			}

			m_bCutScene = true;
			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");
			m_hudMng.SetState("StageCutScene");
		}
		/// <summary>
		/// Fades back in only for cutscenes that OnStartCutScene faded out.
		/// </summary>
		private void OnEndCutScene()
		{
			m_widgetSkip.gameObject.SetActive(false);
			if (m_bCutScene)
			{
				m_hudMng.m_fsmFadeInOut.SendEvent("Event_In");
				m_bCutScene = false;
			}
		}

		/// <summary>
		/// Shows a notice for each dropped item. Gold, memory shards and boss souls go to the
		/// recorder's counters, and other items are recorded as drops. Each found item marks data
		/// for the delayed save.
		/// </summary>
		private void OnPickUpItem(DropData[] drops)
		{
			if (drops == null || drops.Length == 0)
				return;
			for (int i = 0; i < drops.Length; i++)
			{
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(drops[i].index, false) as SDataItem;
				if (item != null)
				{
					AddTossInfo(item, drops[i].count);
					if (!CheckGetCurrency(item, drops[i]))
						Player.Instance.PlayRecorder.AddDropData(item.Index, drops[i]);
					m_bChangeData = true;
				}
				else
				{
					Debug.LogError("not found item index : " + drops[i].index);
				}
			}
		}

		/// <summary>
		/// Plays the hunted banner and clean fade. After 5 s ExitFadeOut fades out, and 1 s later
		/// ExitGame leaves the stage. The play record and saves are written at once, when GameCore
		/// is initialized.
		/// </summary>
		private void OnQuestSuccess()
		{
			SetHuntedEffect();
			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Clean");
			StartCoroutine(WaitForMethod(5f, ExitFadeOut));
			if (GameCore.IsInitialized)
			{
				Player.Instance.PlayRecorder.SetRecord(m_quest, (int)m_singleMgr.PlayTime, m_usePotion);
				Player.Instance.WritePlayRecorder();
				Player.Instance.WriteInventory();
				Player.Instance.SaveData();
			}

		}

		/// <summary>
		/// Shows the first EventFlow entry whose index matches. The portrait is set to
		/// pixel-perfect size and then doubled in both directions.
		/// </summary>
		private void OnShowDialog(int indx)
		{
			if (m_quest == null)
				return;
			if (m_quest.EventFlow == null || m_quest.EventFlow.list.Count == 0)
				return;
			// 대사 리스트에서 일치하는 정보 찾기
			for (int i = 0; i < m_quest.EventFlow.list.Count; i++)
			{
				if (m_quest.EventFlow.list[i].index == indx)
				{
					StopCoroutine(WaitForMethod(0f, OnHideDialog));
					StopCoroutine(WaitForMethod<int>(0f, OnShowDialog, 0));
					m_widgetDialogue.gameObject.SetActive(true);
					SDataQuest.EventInfo info = m_quest.EventFlow.list[i];
					m_spriteDialogue.spriteName = info.sprite;
					m_spriteDialogue.MakePixelPerfect();
					m_spriteDialogue.width *= 2;
					m_spriteDialogue.height *= 2;
					m_labelDialogue.text = Util.LocalizedContentsString(info.local);
					// A next of 0 ends the chain by hiding the dialog after info.time seconds;
					// otherwise the entry with index next is shown after that time.
					if (info.next == 0)
						StartCoroutine(WaitForMethod(info.time, OnHideDialog));
					else
						StartCoroutine(WaitForMethod<int>(info.time, OnShowDialog, info.next));
					return;
				}
			}
		}

		private void OnShowTip(string local)
		{
			// Tips stay for 4 seconds at the top, in yellow.
			HudMng.AddTossTextTop(local, 4f, Util.yellowColor, LocalizeType.Contents);
		}
		private void OnShowSubtitle(string local, float time)
		{
			HudMng.AddTossTextBottom(local, time, Color.white, LocalizeType.Contents, false);
		}
		private void OnHideDialog()
		{
			m_widgetDialogue.gameObject.SetActive(false);
			// Starts training here only when the training manager is in the Play process, which
			// resumes the flow that EventReadyGo deferred for the start dialog.
			if (null != m_trainingMgr && m_trainingMgr.CurProcess == GameMgr.GameProcess.Play)
				m_trainingMgr.StartTraining();
		}

		private void ExitFadeOut()
		{
			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");
			StartCoroutine(WaitForMethod(1f, ExitGame));
		}

		private void ExitGame()
		{
			if (GameCore.IsInitialized)
			{
				m_gameMgr.ExitGame();
			}
		}

		/// <summary>
		/// 처리 할 수 있는 아이템인지 체크 : 돈,영혼,파편..
		/// </summary>
		/// <param name="item">체크 할 아이템의 데이터 정보</param>
		/// <param name="drop">드랍 데이터 정보</param>
		private bool CheckGetCurrency(SDataItem item, DropData drop)
		{
			// Returns true only for currency items of type Gold, MemoryShard or BossSoul, after
			// adding the drop count to the matching recorder counter. Any other item returns
			// false, so the caller records it as a drop.
			if (item.Category != ItemCategory.Currency)
				return false;
			switch (item.Type)
			{
				case ItemType.Gold:
					Player.Instance.PlayRecorder.gold += drop.count;
					break;
				case ItemType.MemoryShard:
					Player.Instance.PlayRecorder.memoryShard += drop.count;
					break;
				case ItemType.BossSoul:
					Player.Instance.PlayRecorder.bossSoul += drop.count;
					break;
				default:
					return false;
			}
			return true;
		}



		/// <summary>
		/// Batches saves after pickups. The timer starts with the first change and is not restarted
		/// by later ones. For example, with pickups at 0 s and 1 s, one save at 3 s covers both.
		/// </summary>
		private void ProcessCheckChangeData()
		{
			if (!GameCore.IsInitialized)
				return;
			if (!m_bChangeData)
				return;
			m_fDeltaChanging += Time.deltaTime;
			if (m_fDeltaChanging >= m_fTimeChanging)
			{
				m_bChangeData = false;
				m_fDeltaChanging = 0f;
				Player.Instance.WriteInventory();
				Player.Instance.WriteQuestRecorder();
				Player.Instance.SaveData();
			}
		}

		private void ProcessRage()
		{
			if (null == m_gameMgr) return;
			if (m_gameMgr.LocalPlayer == null || m_gameMgr.LocalPlayer.Rage == null)
				return;
			// The skill cover shrinks as rage builds: rage 0.25 gives a fill of 0.75, and full
			// rage gives 0.
			m_spriteSkillDelay.fillAmount = 1f - m_gameMgr.LocalPlayer.Rage.NormalizedRage;
			// Starts the ready effect once rage is full, but only when neither skill effect object
			// is active. ProcessCheckingParticleState deactivates them once they stop.
			if (m_gameMgr.LocalPlayer.Rage.IsFull() && !m_particleSkillReady.gameObject.activeSelf && !m_particleSkillUsing.gameObject.activeSelf)
			{
				m_particleSkillReady.gameObject.SetActive(true);
				m_particleSkillReady.Play();
			}
		}

		private void ProcessCheckTime()
		{
			if (null == m_gameMgr) return;
			m_labelPlayTime.text = Util.ConvertSimpleTimeString(m_gameMgr.PlayTime);
		}

		/// <summary>
		/// Reads the saved "CurQuestIndex". If it is present, it loads that quest and stores the
		/// index in the play recorder.
		/// </summary>
		private void InitCurrentQuest()
		{
			if (!GameCore.IsInitialized)
				return;
			int indx;
			if (SystemDataMgr.Instance.IsInitialized && SaveDataMgr.LoadUserData<int>("CurQuestIndex", out indx))
			{
				m_quest = SystemDataMgr.Instance.QuestMgr.Find(indx);
				Player.Instance.PlayRecorder.questIndx = indx;
			}
		}

		/// <summary>
		/// Takes a pooled notice, parents it under the grid with a reset transform and lets the
		/// grid reposition it. Items of category None, Armor or Accessory always show a count of 1.
		/// </summary>
		private void AddTossInfo(SDataItem item, int count)
		{
			GameObject obj = Pools.Acquire(m_resTossInfo, Vector3.zero, Quaternion.identity);
			obj.transform.parent = m_gridToss.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			if (item.Category == ItemCategory.None || item.Category == ItemCategory.Armor || item.Category == ItemCategory.Accessory)
				count = 1;
			PlayTossInfo info = obj.GetComponent<PlayTossInfo>();
			info.Init(item, count);
			m_gridToss.Reposition();
		}

		private void OnSkip(object args)
		{
			PlayerAction action = args as PlayerAction;
			if (action != null && action.WasPressed)
			{ }
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{ }
		}

		/// <summary>
		/// Pad Pause and Back, and the touch pause button, all switch to "StagePause". Pad input
		/// acts only on WasPressed.
		/// </summary>
		private void OnPause(object args)
		{
			PlayerAction action = args as PlayerAction;
			if (action != null && action.WasPressed)
			{

				m_hudMng.SetState("StagePause");
			}
			HUDEventControl control_action = args as HUDEventControl;
			if (null != control_action)
			{
				m_hudMng.SetState("StagePause");
			}
		}

		/// <summary>
		/// On the player-end event, records the death and switches to the revive HUD.
		/// </summary>
		private void OnReviveRequest()
		{
			Player.Instance.WritePlayerDied();
			m_hudMng.SetState("StageRevive");
		}

		private void OnUiHide()
		{
			m_hudMng.m_fsmFadeInOut.SendEvent("Event_UiHide");
		}

		private void OnUiShow()
		{
			m_hudMng.m_fsmFadeInOut.SendEvent("Event_UiShow");
		}

		/// <summary>
		/// Sets the hunted FSM's "name" string to the quest's localized hunted name, or to a fixed
		/// fallback text when there is none, then starts that FSM.
		/// </summary>
		private void SetHuntedEffect()
		{
			string name = string.Empty;
			if (m_quest != null && !string.IsNullOrEmpty(m_quest.HuntedName))
				name = Util.LocalizedNameString(m_quest.HuntedName);
			if (string.IsNullOrEmpty(name))
				m_fsmHunted.Fsm.GetFsmString("name").Value = "Shadow Defeated";
			else
				m_fsmHunted.Fsm.GetFsmString("name").Value = name;
			m_fsmHunted.SendEvent("Event_Start");
		}

		/// <summary>
		/// Sends "Event_PauseOn" only for a device binding whose active device is neither the touch
		/// device nor "None". Mouse, none, touch and any other source get "Event_PauseOff".
		/// </summary>
		private void OnChangedDevice(BindingSourceType bindType)
		{
			if (null == m_hudMng.m_fsmPadControl) return;
			switch (bindType)
			{
				case BindingSourceType.None:
				case BindingSourceType.MouseBindingSource:
					m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
					break;
				case BindingSourceType.DeviceBindingSource:
					if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOn");
					}
					else
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
					}
					break;
				default:
					m_hudMng.m_fsmPadControl.SendEvent("Event_PauseOff");
					break;
			}
		}
		/// <summary>
		/// Unity calls this when the app is paused or resumed. It opens the pause HUD only during
		/// live play: after ready-go and outside any cutscene.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus && !m_bCutScene && !m_bEncounterCut && m_bReadyGo)
				m_hudMng.SetState("StagePause");
		}
	}
}
