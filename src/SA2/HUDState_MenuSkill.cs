/*
 * Lets the player spend memory shards to raise passive stat levels, where each stat level added
 * through a stat box raises the planned player level by one. Initialize maps the grid's child stat
 * boxes to the passive skill types once; after that, each StateEnable links the handlers, clears
 * the planned changes and selects the max HP box. Every stat change recomputes the shard price,
 * the current-versus-planned ability preview and which buttons are enabled. Confirm commits the
 * planned level, shard cost and passive levels to the player and saves them. Reset, after the
 * continue popup, charges gold, refunds the shards spent on every level above 1 and sets the
 * player back to level 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class HUDState_MenuSkill : HUDState {
		[Space(10)]
		public UISprite					m_spriteFade;

		[Header("Buttons")]
		[Space(10f)]
		public HUDEventControlButton	m_btBack;
		public HUDEventControlButton	m_btLeft;
		public HUDEventControlButton	m_btRight;
		public HUDEventControlButton	m_btReset;
		public HUDEventControlButton	m_btCancel;
		public HUDEventControlButton	m_btConfirm;

		[Header("Stats")]
		[Space(10f)]
		public UIGrid					m_gridStat;

		[Header("HeadInfo")]
		[Space(10f)]
		public UILabel					m_labelCurrLev;
		public UILabel					m_labelNextLev;
		public UILabel					m_labelPrice;
		
		[Header("Default Info")]
		[Space(10f)]
		public UICom_InfoAbilityDefault	m_infoHp;
		public UICom_InfoAbilityDefault	m_infoAttk;
		public UICom_InfoAbilityDefault	m_infoDef;
		public UICom_InfoAbilityDefault	m_infoCritical;
		public UICom_InfoAbilityDefault	m_infoStability;
		public UICom_InfoAbilityDefault	m_infoForce;
		
		[Header("Elemental Power")]
		[Space(10f)]
		public UICom_InfoAbilityDefault	m_infoEPFire;
		public UICom_InfoAbilityDefault	m_infoEPWind;
		public UICom_InfoAbilityDefault	m_infoEPLighting;
		public UICom_InfoAbilityDefault	m_infoEPDark;
		
		[Space(10f)]
		[Header("Elemental Resist")]
		public UICom_InfoAbilityDefault	m_infoERFire;
		public UICom_InfoAbilityDefault	m_infoERWind;
		public UICom_InfoAbilityDefault	m_infoERLighting;
		public UICom_InfoAbilityDefault	m_infoERDark;

		[Header("Abnormal Power")]
		[Space(10f)]
		public UICom_InfoAbilityDefault	m_infoAPStun;
		public UICom_InfoAbilityDefault	m_infoAPExplosion;
		public UICom_InfoAbilityDefault	m_infoAPPoison;
		public UICom_InfoAbilityDefault m_infoAPWeak;
		
		[Header("Abnormal Immune")]
		[Space(10f)]
		public UICom_InfoAbilityDefault	m_infoAIStun;
		public UICom_InfoAbilityDefault	m_infoAIExplosion;
		public UICom_InfoAbilityDefault	m_infoAIPoison;
		public UICom_InfoAbilityDefault m_infoAIWeak;

		[Space(10f)]
		[Header("FSMs")]
		public PlayMakerFSM				m_fsmStatSelector;
		public PlayMakerFSM				m_fsmBack;
		
		[Header("States")]
		[Space(10f)]
		public HUDState_PopupContinue	m_statePopReset;
		
		[Header("Effects Root")]
		[Space(10f)]
		public Transform				m_trsLevelUp;

		/// <summary>
		/// Planned level; it equals the player's level after ResetStatBox and moves by one each
		/// time a stat box accepts an up or down step.
		/// </summary>
		private int						m_playerNextLevel;
		/// <summary>
		/// Shard cost of the planned levels, set by SetHeadInformation and read by CheckConfirm and
		/// ConfirmSkill.
		/// </summary>
		private int						m_needsMemory;

		/// <summary>
		/// List index i is later cast to ElementType or AbnormalType, so the add order in Awake
		/// decides which enum value each widget shows.
		/// </summary>
		private List<UICom_InfoAbilityDefault>	m_listEP = new List<UICom_InfoAbilityDefault>();
		private List<UICom_InfoAbilityDefault>	m_listER = new List<UICom_InfoAbilityDefault>();
		private List<UICom_InfoAbilityDefault>	m_listAP = new List<UICom_InfoAbilityDefault>();
		private List<UICom_InfoAbilityDefault>	m_listAI = new List<UICom_InfoAbilityDefault>();
		/// <summary>
		/// Filled once by InitStatBox; its keys are a subset of m_arPassive.
		/// </summary>
		private Dictionary<SkillType, UICom_StatBox>	m_dicStatBox = new Dictionary<SkillType, UICom_StatBox>();
		/// <summary>
		/// Grid child i is bound to entry i, so this order must match the child order under
		/// m_gridStat.
		/// </summary>
		private SkillType[]								m_arPassive = { SkillType.AddMaxHP, SkillType.AddAttackPower,
			SkillType.AddElementPower, SkillType.AddAbnormalPower, SkillType.AddDefensePower,
			SkillType.AddElementResist, SkillType.AddAbnormalImmune };

		private void Awake() {
			m_stateName = "MenuSkill";

			// EP
			m_listEP.Add(m_infoEPFire);
			m_listEP.Add(m_infoEPWind);
			m_listEP.Add(m_infoEPLighting);
			m_listEP.Add(m_infoEPDark);

			// ER
			m_listER.Add(m_infoERFire);
			m_listER.Add(m_infoERWind);
			m_listER.Add(m_infoERLighting);
			m_listER.Add(m_infoERDark);

			// AP
			m_listAP.Add(m_infoAPStun);
			m_listAP.Add(m_infoAPExplosion);
			m_listAP.Add(m_infoAPPoison);
			m_listAP.Add(m_infoAPWeak);

			// AI
			m_listAI.Add(m_infoAIStun);
			m_listAI.Add(m_infoAIExplosion);
			m_listAI.Add(m_infoAIPoison);
			m_listAI.Add(m_infoAIWeak);
		}

		/// <summary>
		/// The index counts every child, so a child without a stat box still uses up its passive
		/// type, and children beyond the array length are ignored. Because Dictionary.Add throws on
		/// a repeated key, this relies on the Initialize guard so that it runs only once.
		/// </summary>
		private void InitStatBox() {
			for (int i = 0; i < m_gridStat.transform.childCount; ++i) {
				UICom_StatBox statBox = m_gridStat.transform.GetChild(i).GetComponent<UICom_StatBox>();
				if (statBox != null && i < m_arPassive.Length) {
					m_dicStatBox.Add(m_arPassive[i], statBox);
				}
			}
		}

		/// <summary>
		/// Discards planned changes by setting the planned level back to the real one and
		/// re-initializing every box. SetHeadInformation must run before CheckConfirm because it
		/// updates m_needsMemory.
		/// </summary>
		private void ResetStatBox() {
			m_playerNextLevel = Player.Instance.Level;

			// Stat Info Reset.
			foreach (var statBox in m_dicStatBox) {
				statBox.Value.Init(statBox.Key);
			}

			// Head Info.
			SetHeadInformation();

			// Stat Default Info.
			SetInfoCharStatDefault();

			// Buttons.
			CheckConfirm();
			CheckCancel();
			CheckReset();
		}

		/// <summary>
		/// Each button stores its skill type in data, which the stat handlers cast back to
		/// SkillType.
		/// </summary>
		private void LinkStatBox() {
			foreach (var statBox in m_dicStatBox) {
				statBox.Value.m_button.data					= statBox.Key;
				statBox.Value.m_button.OnEventClick			+= OnSelectStat;
				statBox.Value.m_btDown.data					= statBox.Key;
				statBox.Value.m_btDown.OnEventClick			+= OnStatDown;
				statBox.Value.m_btUp.data					= statBox.Key;
				statBox.Value.m_btUp.OnEventClick			+= OnStatUp;
			}
		}

		private void UnlinkStatBox() {
			foreach (var statBox in m_dicStatBox) {
				statBox.Value.m_button.OnEventClick			-= OnSelectStat;
				statBox.Value.m_btDown.OnEventClick			-= OnStatDown;
				statBox.Value.m_btUp.OnEventClick			-= OnStatUp;
			}
		}

		/// <summary>
		/// Adds the MemoryShard value of each level row from the current level up to, but not
		/// including, the planned level. For example, going from level 3 to 5 with rows costing 10
		/// and 15 gives 25; with only 20 shards the label turns red and reads 25(20).
		/// </summary>
		private void SetHeadInformation() {
			m_labelCurrLev.text			= Player.Instance.Level.ToString();
			m_labelNextLev.text			= m_playerNextLevel.ToString();

			int totalPrice = 0;
			for (int i = Player.Instance.Level; i < m_playerNextLevel; ++i) {
				SDataPlayer player = SystemDataMgr.Instance.PlayerMgr.Find(i);
				totalPrice				+= player.MemoryShard;
			}

			Color labelColor			= Color.white;
			if (totalPrice > Player.Instance.Memoryshard) {
				labelColor				= Util.redColor;
			}

			m_needsMemory				= totalPrice;
			m_labelPrice.text			= Util.ColorMarkup(labelColor, 
					Util.AppendFormat("{0}({1})", totalPrice, Player.Instance.Memoryshard));
		}

		// Stat Default.
		private void SetInfoCharStatDefault() {
			// Builds two abilities from the equipped items, one with the flag set to true for the
			// current values and one set to false, which is then raised by the next skill level of
			// every changed box. Both are shown side by side for each stat, and
			// RefundAbilityVariable is called on each only after its last use.
			List<InventoryData>	inventory	= Player.Instance.InvenMgr.GetEquippedItems();
			Ability	refundedAbility			= AbilityCalculator.GetAbility(inventory, true);
			Ability resultAbility			= AbilityCalculator.GetAbility(inventory, false);
			SDataPlayer	player				= SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);

			// Add next level's skill information.
			var statEnum = m_dicStatBox.GetEnumerator();
			while (statEnum.MoveNext()) {
				var	statInfo				= statEnum.Current;
				// Boxes with no next level add nothing to the preview.
				if (statInfo.Value.NextLevel == 0) {
					continue;
				}

				var temp					= statEnum.Current;
				SkillType	type			= temp.Key;
				// Only the entry at this skill type's index is copied from the skill row's
				// ability.
				SDataSkill	rate			= SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(statInfo.Value.NextLevel);
				if (rate != null && type != SkillType.None) {
					resultAbility.SkillValues[(int) type]	+= rate.Ability.SkillValues[(int) type];
				}
			}

			// Both HP values use the player row for the current level; only the ability differs.
			float maxHp					= AbilityCalculator.GetMaxHP(player, refundedAbility);
			float nextMaxHp				= AbilityCalculator.GetMaxHP(player, resultAbility);
			m_infoHp.SetValue(									(int) maxHp, 
																(int) nextMaxHp);

			m_infoAttk.SetValue(								(int) AbilityCalculator.GetAttackPower(refundedAbility),
																(int) AbilityCalculator.GetAttackPower(resultAbility));
			m_infoDef.SetValue(									(int) AbilityCalculator.GetDefensePower(refundedAbility), 
																(int) AbilityCalculator.GetDefensePower(resultAbility));
			m_infoCritical.SetValuePer(							AbilityCalculator.GetCriticalRate(refundedAbility),
				                                                AbilityCalculator.GetCriticalRate(resultAbility));
			m_infoStability.SetValue(							(int) AbilityCalculator.GetStability(player, refundedAbility),
				                                                (int) AbilityCalculator.GetStability(player, resultAbility));
			m_infoForce.SetValue(								(int) AbilityCalculator.GetForce(player, refundedAbility),
				                                                (int) AbilityCalculator.GetForce(player, resultAbility));

			ElementType equippedElement							= Player.Instance.InvenMgr.GetEquippedWeaponElement();
			for (int i = 0; i < m_listEP.Count; ++i) {
				// Only the widget whose index matches the equipped weapon's element shows values;
				// if the element casts to 1, m_listEP[1] gets the powers and the other three show
				// 0,0.
				if (i == (int) equippedElement) {
					m_listEP[i].SetValue(						(int) AbilityCalculator.GetElementPower(refundedAbility),
						                                        (int) AbilityCalculator.GetElementPower(resultAbility));
				}
				else {
					m_listEP[i].SetValue(						0, 0);
				}
			}

			AbnormalType equippedAbnormal							= Player.Instance.InvenMgr.GetEquippedWeaponAbnormal();
			for (int i = 0; i < m_listAP.Count; ++i) {
				if (i == (int) equippedAbnormal) {
					m_listAP[i].SetValue(						(int) AbilityCalculator.GetAbnormalPower(refundedAbility),
						                                        (int) AbilityCalculator.GetAbnormalPower(resultAbility));
				}
				else {
					m_listAP[i].SetValue(						0, 0);
				}
			}

			// Resistances and immunities are shown for all four types, whatever the weapon is.
			for (int i = 0; i < m_listER.Count; ++i) {
				m_listER[i].SetValue(							(int) AbilityCalculator.GetElementResist((ElementType) i, refundedAbility),
					                                            (int) AbilityCalculator.GetElementResist((ElementType) i, resultAbility));
			}

			for (int i = 0; i < m_listAI.Count; ++i) {
				m_listAI[i].SetValue(							(int) AbilityCalculator.GetAbnormalImmune((AbnormalType) i, refundedAbility),
					                                            (int) AbilityCalculator.GetAbnormalImmune((AbnormalType) i, resultAbility));
			}

			AbilityCalculator.RefundAbilityVariable(refundedAbility);
			AbilityCalculator.RefundAbilityVariable(resultAbility);
		}

		/// <summary>
		/// Resets the selector FSM, sets its prev variable to the max HP box and leaves only that
		/// box selected. The indexer throws if no grid child was mapped to AddMaxHP.
		/// </summary>
		private void InitSelector() {
			m_fsmStatSelector.SendEvent("Event_Init");
			m_fsmStatSelector.FsmVariables.GetFsmGameObject("prev").Value	= m_dicStatBox[SkillType.AddMaxHP].gameObject;
			foreach (var statBox in m_dicStatBox.Values) {
				statBox.SetSelect(false);
			}
			m_dicStatBox[SkillType.AddMaxHP].SetSelect(true);
		}

		/// <summary>
		/// m_bInitialize keeps the stat box mapping from being built twice when the state is
		/// initialized again.
		/// </summary>
		public override void Initialize(HudMng hudMng, int state) {
			if (m_bInitialize == true)
				return;

			m_bInitialize				= true;

			m_hudMng					= hudMng;
			m_state						= state;

			InitStatBox();

			HUD_Initialize();
		}

		/// <summary>
		/// Handlers are linked first, then the pad prompt is updated for the last input type, and
		/// only then are planned changes cleared and the selector reset.
		/// </summary>
		public override void StateEnable () {
			Debug.Log("========== State : " + m_stateName);
			LinkEventControls();
			
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
			ResetStatBox();
			InitSelector();
		}
		
		public override void StateDisable () {
			UnLinkEventControls();
		}

		public override void UpdateProcessing () {

		}

		public override void Destroy() {
			HUD_Destroy();
		}

		private void HUD_Initialize() {
			
		}
		
		private void HUD_Destroy() {
		}

		/// <summary>
		/// Each subscription here has a matching removal in UnLinkEventControls; both run on every
		/// enable and disable, so any handler missing from one side would pile up across visits.
		/// </summary>
		protected virtual void LinkEventControls() {
			m_hudMng.m_bindControls.OnActionNone					+= OnActionNone;
			m_hudMng.m_bindControls.OnActionA						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionB						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionX						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionY						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1						+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2						+= OnNextScene;
			m_hudMng.m_bindControls.OnPause							+= OnNextScene;
			m_hudMng.m_bindControls.OnBack							+= OnBack;
			m_hudMng.m_bindControls.OnChangedDevice					+= OnChangedDevice;
			
			m_btBack.OnEventClick									+= OnBack;
			m_btLeft.OnEventClick									+= OnMenuLeft;
			m_btRight.OnEventClick									+= OnMenuRight;
			m_btCancel.OnEventClick									+= OnCancel;
			m_btConfirm.OnEventClick								+= OnConfirm;
			m_btReset.OnEventClick									+= OnReset;

			LinkStatBox();
		}
		
		protected virtual void UnLinkEventControls() {
			m_hudMng.m_bindControls.OnActionNone					-= OnActionNone;
			m_hudMng.m_bindControls.OnActionA						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionB						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionX						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionY						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1						-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2						-= OnNextScene;
			m_hudMng.m_bindControls.OnPause						-= OnNextScene;
			m_hudMng.m_bindControls.OnBack							-= OnBack;
			m_hudMng.m_bindControls.OnChangedDevice					-= OnChangedDevice;
			
			m_btBack.OnEventClick									-= OnBack;
			m_btLeft.OnEventClick									-= OnMenuLeft;
			m_btRight.OnEventClick									-= OnMenuRight;
			m_btCancel.OnEventClick									-= OnCancel;
			m_btConfirm.OnEventClick								-= OnConfirm;
			m_btReset.OnEventClick									-= OnReset;

			UnlinkStatBox();
		}
		
		private void OnActionNone(object args) {
			
		}
		
		private void OnNextScene(object args) {
			var action = args as InControl.PlayerAction;
			
			if (action != null) {
				if (action.WasPressed) {
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
			}
		}

		/// <summary>
		/// A pad press is ignored while the fade sprite is active; otherwise it fires the back
		/// FSM's click event, sends Event_Out to the game manager's animation FSM and returns to
		/// the previous state.
		/// </summary>
		private void OnBack(object args) {
			var action = args as InControl.PlayerAction;

			if (action != null) {
				if (action.WasPressed && !m_spriteFade.gameObject.activeSelf) {
					m_fsmBack.SendEvent("NGUI / ON CLICK");
					((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");
					m_hudMng.PrevState();
				}
			}

			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");
				m_hudMng.PrevState();
			}
		}

		/// <summary>
		/// The left and right buttons both switch to the MenuShard state.
		/// </summary>
		private void OnMenuLeft(object args) {
			var	action = args as InControl.PlayerAction;

			if (action != null) {
				if (action.WasPressed) {
					m_hudMng.ChangeState("MenuShard", false);
				} 
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				m_hudMng.ChangeState("MenuShard", false);
			}
		}
		
		private void OnMenuRight(object args) {
			var action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
					m_hudMng.ChangeState("MenuShard", false);
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				m_hudMng.ChangeState("MenuShard", false);
			}
		}

		/// <summary>
		/// Commits the plan: going from level 3 to 5 at a cost of 25 sets the level to 5, takes 25
		/// shards and copies each box's next level into the passive table before the data is
		/// written and saved. ResetStatBox runs after the level is updated, so the planned level
		/// matches the new level and the confirm and cancel buttons turn off.
		/// </summary>
		private void ConfirmSkill() {
			Player.Instance.Level				= m_playerNextLevel;
			Player.Instance.Memoryshard			-= m_needsMemory;

			var statEnum = m_dicStatBox.GetEnumerator();
			while (statEnum.MoveNext()) {
				Player.Instance.DicPassive[statEnum.Current.Key]	= statEnum.Current.Value.NextLevel;
			}

			Player.Instance.WritePassive();
			Player.Instance.WritePlayerData();
			Player.Instance.WriteCurrency();
			Player.Instance.SaveData();

			ResetStatBox();
			((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
			Util.PlayParticle("Particle/UI/UI_A2_Levelup_01", m_trsLevelUp);

			AchievementMgr.OnLevelUp(Player.Instance.Level);
		}

		private void OnConfirm(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
					ConfirmSkill();
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				ConfirmSkill();
			}
		}

		/// <summary>
		/// Cancel only drops the planned changes; nothing has been written to the player yet.
		/// </summary>
		private void OnCancel(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
					ResetStatBox();
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				ResetStatBox();
			}
		}

		/// <summary>
		/// Shows the gold cost in red when it exceeds the player's coins, otherwise in yellow, and
		/// fills the localized description with the gold and shard markups. It then hands
		/// CallbackConfirmReset to the popup and pushes the PopupContinue state.
		/// </summary>
		private void OpenResetSkill() {
			string	tile				= Util.LocalizedNameString("Skill_Reset_Confirmation");
			string	desr				= Util.LocalizedContentsString("Skill_Reset_Confirmation");
			int		needGold			= GetResetPrice();
			Color	goldColor			= Util.yellowColor;
			if (needGold > Player.Instance.Coin) {
				goldColor				= Util.redColor;
			}
			string	markupGold			= Util.AppendFormat(Util.ColorMarkup(goldColor), needGold);
			string	markupMemory		= Util.AppendFormat(Util.ColorMarkup(Util.yellowColor), GetResetMemoryShard());
			string	message				= Util.AppendFormat(desr, markupGold, markupMemory);
			m_statePopReset.SetInit(tile, message, CallbackConfirmReset);
			m_hudMng.NextState("PopupContinue");
		}

		/// <summary>
		/// The price is checked again at confirm time, and nothing changes if the coins fall short.
		/// The refund must be read before Level is set to 1, because GetResetMemoryShard sums over
		/// levels below the current one; at level 4 with rows costing 5, 10 and 15, the refund is
		/// 30.
		/// </summary>
		private void CallbackConfirmReset() {
			int		playerGold			= GetResetPrice();
			if (playerGold <= Player.Instance.Coin) {
				Player.Instance.Coin			-= playerGold;
				Player.Instance.Memoryshard		+= GetResetMemoryShard();
				Player.Instance.Level			= 1;

				Player.Instance.ResetPassive();
				Player.Instance.WritePassive();
				Player.Instance.WritePlayerData();
				Player.Instance.WriteCurrency();
				Player.Instance.SaveData();
				// The popup has already brought this screen back, so the boxes are shown anew here.
				ResetStatBox();
				((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
			}
		}

		private void OnReset(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
					OpenResetSkill();
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				OpenResetSkill();
			}
		}

		private void SelectStat(SkillType type) {

		}

		private void OnSelectStat(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
					
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				SelectStat((SkillType) eventControl.data);
			}
		}

		/// <summary>
		/// The planned level drops only when the box accepts the step down. The reset button is not
		/// refreshed because it depends only on the real level.
		/// </summary>
		private void StatDown(SkillType type) {
			if (m_dicStatBox[type].RemoveLevel()) {
				--m_playerNextLevel;
			}
			SetHeadInformation();
			SetInfoCharStatDefault();
			CheckConfirm();
			CheckCancel();
		}

		private void OnStatDown(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				StatDown((SkillType) eventControl.data);
			}
		}

		/// <summary>
		/// The planned level rises only when the box accepts another level; the price, preview and
		/// confirm and cancel buttons are then refreshed.
		/// </summary>
		private void StatUp(SkillType type) {
			if (m_dicStatBox[type].AddLevel()) {
				++m_playerNextLevel;
			}
			SetHeadInformation();
			SetInfoCharStatDefault();
			CheckConfirm();
			CheckCancel();
		}

		private void OnStatUp(object args) {
			var	action = args as InControl.PlayerAction;
			if (action != null) {
				if (action.WasPressed) {
				}
			}
			
			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				StatUp((SkillType) eventControl.data);
			}
		}

		/// <summary>
		/// The button is dimmed to 0.25 alpha and its collider switched off when nothing is planned
		/// or the planned levels cost more shards than the player has; nothing changes if the
		/// button has no BoxCollider.
		/// </summary>
		private void CheckConfirm() {
			UnityEngine.BoxCollider	buttonCollider	= m_btConfirm.GetComponent<UnityEngine.BoxCollider>();
			if (buttonCollider != null) {
				if (Player.Instance.Level == m_playerNextLevel || 
				    m_needsMemory > Player.Instance.Memoryshard) {
					m_btConfirm.widget.alpha	= 0.25f;
					buttonCollider.enabled		= false;
				}
				else {
					m_btConfirm.widget.alpha	= 1.0f;
					buttonCollider.enabled		= true;
				}
			}
		}

		/// <summary>
		/// Cancel is usable only while the planned level differs from the real one.
		/// </summary>
		private void CheckCancel() {
			UnityEngine.BoxCollider	buttonCollider	= m_btCancel.GetComponent<UnityEngine.BoxCollider>();
			if (buttonCollider != null) {
				if (Player.Instance.Level == m_playerNextLevel) {
					m_btCancel.widget.alpha			= 0.25f;
					buttonCollider.enabled			= false;
				}
				else {
					m_btCancel.widget.alpha			= 1.0f;
					buttonCollider.enabled			= true;
				}
			}
		}

		/// <summary>
		/// Reset is disabled at level 1 or below, where it would refund nothing.
		/// </summary>
		private void CheckReset() {
			UnityEngine.BoxCollider	buttonCollider	= m_btReset.GetComponent<UnityEngine.BoxCollider>();
			if (Player.Instance.Level <= 1) {
				m_btReset.widget.alpha			= 0.25f;
				buttonCollider.enabled			= false;
			}
			else {
				m_btReset.widget.alpha			= 1.0f;
				buttonCollider.enabled			= true;
			}
		}

		/// <summary>
		/// The gold price comes from the current level's row and is 0 when no row exists.
		/// </summary>
		private int GetResetPrice() {
			SDataPlayer	player					= SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);
			if (player != null) {
				return player.SkillResetGold;
			}

			return 0;
		}

		/// <summary>
		/// Adds the shard cost of rows 1 through Level-1; at level 1 the loop does not run and the
		/// total is 0.
		/// </summary>
		private int GetResetMemoryShard() {
			int	total							= 0;
			for (int i = 1; i < Player.Instance.Level; ++i) {
				SDataPlayer	player				= SystemDataMgr.Instance.PlayerMgr.Find(i);
				total							+= player.MemoryShard;
			}

			return total;
		}

		/// <summary>
		/// Does nothing if the pad-control FSM is missing. Event_ConfirmOn is sent only for a
		/// device binding with an active device named neither "Touch Input Device" nor "None";
		/// every other input type gets Event_ConfirmOff.
		/// </summary>
		private void OnChangedDevice(InControl.BindingSourceType bindType) {
			if (m_hudMng.m_fsmPadControl == null) {
				return;
			}
			
			if (bindType == InControl.BindingSourceType.None || 
			    bindType == InControl.BindingSourceType.MouseBindingSource) {
				m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
			}
			else if (bindType == InControl.BindingSourceType.DeviceBindingSource) {
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && 
				    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && 
				    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None") {
					m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
				}
				else {
					m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
				}
			}
			else {
				m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
			}
		}
	}
}
