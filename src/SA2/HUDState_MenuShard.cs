/*
 * Runs the shard menu screen: it lists the player's shard items in a scrolling grid, shows details
 * for the selected item, and lets the player imbue it into an unlocked slot or sell it through a
 * popup state. StateEnable rebuilds the slot locks and the item grid from the inventory, except
 * when the manager's current state is the sell popup. Item and slot buttons store their list index
 * in button.data, and the click handlers use it to index m_listInvenData and m_listSlot. The
 * fields m_selIndx, m_equipTab, m_tabNext and m_openSlot are shared state that the Check methods
 * read to enable or dim the Next, Sell and Imbue buttons. Equipping and selling write the
 * inventory and save player data straight away.
 */
namespace SA2 {
	using InControl;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class HUDState_MenuShard : HUDState {
		/// <summary>
		/// OnBack ignores a controller back press while this sprite's object is active.
		/// </summary>
		[Space(10f)]
		public UISprite	m_spriteFade;



		// Buttons..
		[Space(10f)]
		[Header("Buttons")]
		public HUDEventControlButton	m_btBack;
		public HUDEventControlButton	m_btLeft;
		public HUDEventControlButton	m_btRight;
		[Space(10f)]
		public HUDEventControlButton	m_btNext;
		public HUDEventControlButton	m_btSell;
		public HUDEventControlButton	m_btImbue;



		// Objects..
		[Space(10f)]
		[Header("Slots")]
		public UIGrid					m_gridSlot;
		/// <summary>
		/// Filled in Awake from the children of m_gridSlot that carry a UICom_SlotBox, in child
		/// order; the slot at index i is given ItemSlot value 100+i.
		/// </summary>
		public List<UICom_SlotBox>		m_listSlot = new List<UICom_SlotBox>();

		[Space(10f)]
		[Header("Inven")]
		public UIScrollView				m_scrollInven;
		public UIGrid					m_gridInven;



		// Containers..
		[Header("Containers")]
		[Space(10f)]
		public UIWidget	m_widgetInven;
		public UIWidget	m_widgetStat;



		// Resources..
		[Space(10f)]
		[Header("Resources")]
		public GameObject	m_resItemBox;



		// Datas..
		[Space(10f)]
		[Header("Item Information")]
		public UISprite	m_spriteIcon;
		public UILabel	m_labelName;
		public UILabel	m_labelDescription;
		public UILabel	m_labelGrade;
		public UILabel	m_labelBodyTitle;

		[Space(10f)]
		[Header("Default Info")]
		public UICom_InfoAbilitySimple	m_infoHp;
		public UICom_InfoAbilitySimple	m_infoAttk;
		public UICom_InfoAbilitySimple	m_infoDef;
		public UICom_InfoAbilitySimple	m_infoCritical;
		public UICom_InfoAbilitySimple	m_infoStability;
		public UICom_InfoAbilitySimple	m_infoForce;

		[Space(10f)]
		[Header("Elemental Power")]
		public UICom_InfoAbilitySimple	m_infoEPFire;
		public UICom_InfoAbilitySimple	m_infoEPWind;
		public UICom_InfoAbilitySimple	m_infoEPLighting;
		public UICom_InfoAbilitySimple	m_infoEPDark;

		/// <summary>
		/// Rows are in Fire, Wind, Lighting, Dark order. SetElementPowerValue matches each row
		/// index against an item's ElementType cast to int, so row i shows the element whose value
		/// is i.
		/// </summary>
		private List<UICom_InfoAbilitySimple> m_listEP = new List<UICom_InfoAbilitySimple>();

		[Space(10f)]
		[Header("Elemental Resist")]
		public UICom_InfoAbilitySimple	m_infoERFire;
		public UICom_InfoAbilitySimple	m_infoERWind;
		public UICom_InfoAbilitySimple	m_infoERLighting;
		public UICom_InfoAbilitySimple	m_infoERDark;

		private List<UICom_InfoAbilitySimple> m_listER = new List<UICom_InfoAbilitySimple>();

		[Space(10f)]
		[Header("Abnormal Power")]
		public UICom_InfoAbilitySimple	m_infoAPStun;
		public UICom_InfoAbilitySimple	m_infoAPExplosion;
		public UICom_InfoAbilitySimple	m_infoAPPoison;
		public UICom_InfoAbilitySimple	m_infoAPWeak;

		/// <summary>
		/// Rows are in Stun, Explosion, Poison, Weak order and are matched by index against
		/// AbnormalType cast to int in SetAbnormalPowerValue.
		/// </summary>
		private List<UICom_InfoAbilitySimple> m_listAP = new List<UICom_InfoAbilitySimple>();

		[Space(10f)]
		[Header("Abnormal Immune")]
		public UICom_InfoAbilitySimple	m_infoAIStun;
		public UICom_InfoAbilitySimple	m_infoAIExplosion;
		public UICom_InfoAbilitySimple	m_infoAIPoison;
		public UICom_InfoAbilitySimple	m_infoAIWeak;

		/// <summary>
		/// Filled per row through (AbnormalType)i in SetInfoCharStatSimple, so the list order must
		/// follow that enum's numbering.
		/// </summary>
		private List<UICom_InfoAbilitySimple> m_listAI = new List<UICom_InfoAbilitySimple>();



		// Fsms..
		[Space(10f)]
		[Header("FSMs")]
		public PlayMakerFSM		m_fsmSlotSelector;
		public PlayMakerFSM		m_fsmBack;



		// States..
		[Space(10f)]
		[Header("States")]
		public HUDState_PopupContinueSell			m_statePopSell;



		// Select..
		private int	m_selIndx;

		/// <summary>
		/// ItemSlot value of the target slot, equal to 100 plus the slot index. It is reset to 100
		/// (the first slot) on enable and changed by SelectSlot.
		/// </summary>
		private int	m_equipTab = 100;
		/// <summary>
		/// A value of 0 shows the inventory widget and 1 shows the stat comparison widget. NextTab
		/// toggles it and a completed sale resets it to 0.
		/// </summary>
		private int	m_tabNext;

		/// <summary>
		/// Shard items sorted by SortItemLists. m_selIndx indexes into it, and each item box's
		/// button.data holds that box's index here. It is null after DestroyItemBox.
		/// </summary>
		private List<InventoryData>					m_listInvenData;
		/// <summary>
		/// Maps inven_sn to its item box, so boxes can be found from inventory entries even after
		/// list indices shift.
		/// </summary>
		private Dictionary<Int64, UICom_ItemBox>	m_dicItemBox = new Dictionary<Int64, UICom_ItemBox>();



		// Open Infomation..
		private int	m_openSlot;



		//--------------------------------------------------------
		//
		private void Awake() {
			m_stateName = "MenuShard";

			// Only children carrying a UICom_SlotBox are kept, so other grid children do not take
			// up slot indices.
			for ( int i = 0; i < m_gridSlot.transform.childCount; i ++ ) {
				UICom_SlotBox	box = m_gridSlot.transform.GetChild(i).GetComponent<UICom_SlotBox>();
				if ( box != null ) {
					m_listSlot.Add( box );
				}
			}

			// The four ability lists are built in a fixed row order because later code indexes
			// them with enum values.
			m_listEP.Add( m_infoEPFire );
			m_listEP.Add( m_infoEPWind );
			m_listEP.Add( m_infoEPLighting );
			m_listEP.Add( m_infoEPDark );

			m_listER.Add( m_infoERFire );
			m_listER.Add( m_infoERWind );
			m_listER.Add( m_infoERLighting );
			m_listER.Add( m_infoERDark );

			m_listAP.Add( m_infoAPStun );
			m_listAP.Add( m_infoAPExplosion );
			m_listAP.Add( m_infoAPPoison );
			m_listAP.Add( m_infoAPWeak );

			m_listAI.Add( m_infoAIStun );
			m_listAI.Add( m_infoAIExplosion );
			m_listAI.Add( m_infoAIPoison );
			m_listAI.Add( m_infoAIWeak );
		}



		public override void Initialize( HudMng hudMng, int state )
		{
			// Repeated calls return early, so hudMng and state are set only once.
			if ( m_bInitialize ) {
				return;
			}
			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state  = state;

			HUD_Initialize();
		}



		//--------------------------------------------------------
		//
		private void InitSlotList() {
			// Init..
			int	i;
			ItemSlot	type;
			// Every slot is first locked and given its ItemSlot 100+i; the unlock loop below then
			// opens some of them.
			for ( i = 0; i < m_listSlot.Count; i ++ ) {
				type = (ItemSlot)( 100+i );
				m_listSlot[i].Init( type );
				m_listSlot[i].SetLock( true );
			}

			m_openSlot = 0;
			// Unlocks the first "Shard" count slots and counts them in m_openSlot. Counts larger
			// than the slot list are clamped: a count of 5 with 3 slots unlocks 3 and leaves
			// m_openSlot at 3. With no entry, every slot stays locked and m_openSlot stays 0,
			// which disables Imbue in CheckEquipping.
			var contents_dic = Player.Instance.ManagerContents.GetContentsDictionary( ContentType.Slot );
			if ( contents_dic != null && contents_dic.ContainsKey( "Shard" ) ) {
				for ( i = 0; i < contents_dic["Shard"].count; i ++ ) {
					if ( i < m_listSlot.Count ) {
						m_listSlot[i].SetLock( false );
						m_openSlot ++ ;
					}
				}
			}
		}



		//--------------------------------------------------------
		//
		public override void StateEnable() {
			// Debug...
			Debug.Log("========== State : " + m_stateName);

			// Handlers are linked on each enable and unlinked in StateDisable, so they are not
			// added twice across visits.
			LinkEventControls();
			OnChangedDevice( m_hudMng.m_bindControls.PlayerActions.LastInputType );

			// When the manager's current state is the sell popup, the grid, selection and tab are
			// left as they are; otherwise everything is rebuilt from the player's inventory.
			if ( !( m_hudMng.GetCurState() is HUDState_PopupContinueSell ) ) {
				// Init..
				InitSlotList();

				m_equipTab = 100;
				m_selIndx  = 0;
				m_tabNext  = 0;

				// Select First..
				m_listSlot[0].SetSelect( true );

				// CreateItemBox must run before the Check calls, because they read the
				// m_listInvenData it fills.
				CreateItemBox();
				CheckNexting();
				CheckSelling();
				CheckEquipping();
			}
		}



		//--------------------------------------------------------
		//
		public override void StateDisable() {
			UnLinkEventControls();
		}



		//--------------------------------------------------------
		//
		public override void UpdateProcessing() {
		}



		//--------------------------------------------------------
		//
		public override void Destroy() {
			// Item boxes are destroyed and unhooked before the state's own teardown.
			DestroyItemBox();

			HUD_Destroy();
		}



		//--------------------------------------------------------
		//
		private void HUD_Initialize() {
		}
		private void HUD_Destroy() {
		}




		//--------------------------------------------------------
		// HUD controlling events.
		protected virtual void LinkEventControls() {
			m_hudMng.m_bindControls.OnActionNone	+= OnActionNone;
			m_hudMng.m_bindControls.OnActionA		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionB		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionX		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionY		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2		+= OnNextScene;
			m_hudMng.m_bindControls.OnPause			+= OnNextScene;
			m_hudMng.m_bindControls.OnBack			+= OnBack;
			m_hudMng.m_bindControls.OnChangedDevice	+= OnChangedDevice;

			// HUDEventControl.
			m_btBack.OnEventClick += OnBack;
			m_btLeft.OnEventClick += OnMenuLeft;
			m_btRight.OnEventClick += OnMenuRight;
			m_btImbue.OnEventClick += OnEquip;
			m_btSell.OnEventClick += OnSell;
			m_btNext.OnEventClick += OnNext;

			// Each slot's button.data is set to its index, which OnSelectSlot casts back to int to
			// pass to SelectSlot.
			for ( int i = 0; i < m_listSlot.Count; i ++ ) {
				m_listSlot[i].m_button.data			= i;
				m_listSlot[i].m_button.OnEventClick	+= OnSelectSlot;
			}
		}
		/// <summary>
		/// Removes exactly the handlers that LinkEventControls added.
		/// </summary>
		protected virtual void UnLinkEventControls() {
			m_hudMng.m_bindControls.OnActionNone	-= OnActionNone;
			m_hudMng.m_bindControls.OnActionA		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionB		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionX		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionY		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2		-= OnNextScene;
			m_hudMng.m_bindControls.OnPause			-= OnNextScene;
			m_hudMng.m_bindControls.OnBack			-= OnBack;
			m_hudMng.m_bindControls.OnChangedDevice	-= OnChangedDevice;

			// HUDEventControl.
			m_btBack.OnEventClick -= OnBack;
			m_btLeft.OnEventClick -= OnMenuLeft;
			m_btRight.OnEventClick -= OnMenuRight;
			m_btImbue.OnEventClick -= OnEquip;
			m_btSell.OnEventClick -= OnSell;
			m_btNext.OnEventClick -= OnNext;

			for ( int i = 0; i < m_listSlot.Count; i ++ ) {
				m_listSlot[i].m_button.OnEventClick	-= OnSelectSlot;
			}
		}
		// Control Events..
		private void OnActionNone( System.Object args ) {
			// none..
		}
		private void OnNextScene( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
			}
		}

		// Equip.
		private void SelectSlot( int slot ) {
			// A locked slot cannot become the imbue target; the selection animation and m_equipTab
			// are left unchanged.
			if ( m_listSlot[slot].IsLock() ) return;

			// Anime..
			m_fsmSlotSelector.FsmVariables.GetFsmGameObject("prevBox").Value = m_listSlot[slot].gameObject;

			// Converts the slot index back to its ItemSlot value, for example slot 2 gives 102.
			m_equipTab = 100 + slot;
		}
		private void OnSelectSlot( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				// none..
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				SelectSlot( (int)control.data );
			}
		}
		private void EquipItem() {
			// Equip..
			Int64	selSN		= m_listInvenData[m_selIndx].inven_sn;
			// The item's slot is set to the target first, so the following lookup finds whatever
			// item currently occupies that slot.
			m_listInvenData[m_selIndx].item_slot = (ItemSlot)m_equipTab;

			InventoryData	equipData	= Player.Instance.InvenMgr.GetEquippedItem( m_listInvenData[m_selIndx].item_slot );
			// The item previously in the slot loses its equipped mark; its box is looked up by
			// inven_sn in m_dicItemBox.
			if ( equipData != null ) {
				m_dicItemBox[equipData.inven_sn].SetEquipped( false );
			}
			m_dicItemBox[selSN].SetEquipped( true );

			Player.Instance.InvenMgr.Equip( m_listInvenData[m_selIndx] );

			SetItemInformation( m_listInvenData[m_selIndx] );

			// Update..
			int	slot = m_equipTab - 100;
			// Re-initialises the target slot so it displays the newly equipped item.
			m_listSlot[slot].Init( (ItemSlot)m_equipTab );

			// The buttons are re-checked after Equip so Sell and Imbue reflect the selected item's
			// new state.
			CheckNexting();
			CheckSelling();
			CheckEquipping();

			// Save..
			Player.Instance.WriteInventory();
			// The inventory is written and saved right after each imbue.
			Player.Instance.SaveData();

			// Effect..
			Util.PlayParticle( "Particle/UI/UI_A2_Imbue_01", m_listSlot[slot].m_trsEffect );
		}
		/// <summary>
		/// Both the controller press path and the UI click path call EquipItem; args is one type or
		/// the other.
		/// </summary>
		private void OnEquip( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				EquipItem();
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				EquipItem();
			}
		}

		// Sell.
		private void OpenSell() {
			// Push State..
			m_statePopSell.SetItem( m_listInvenData[m_selIndx], CallbackConfirmSell );
			m_hudMng.NextState( "PopupContinueSell" );
		}
		/// <summary>
		/// The new count is the item's count minus the number sold. For example, selling 2 of 5
		/// leaves 3, which updates the box and info; selling all 5 leaves 0, which removes the item
		/// entirely.
		/// </summary>
		private void CallbackConfirmSell( int count ) {
			m_tabNext = 0;

			int	setCount = m_listInvenData[m_selIndx].item_count - count;
			Player.Instance.InvenMgr.ChangeInvenCount( m_listInvenData[m_selIndx], setCount );

			UICom_ItemBox	item	= m_dicItemBox[ m_listInvenData[m_selIndx].inven_sn ];
			item.SetCount( setCount );

			if ( setCount == 0 ) {
				// The click handler is unhooked before the box is destroyed.
				item.m_button.OnEventClick -= OnSelectItem;
				item.Destroy();

				// The dictionary key is read from m_listInvenData[m_selIndx], so this removal must
				// come before RemoveAt shifts the list.
				m_dicItemBox.Remove( m_listInvenData[m_selIndx].inven_sn );
				m_listInvenData.RemoveAt( m_selIndx );
				DestroyImmediate( item.gameObject );

				// Refresh..
				RefleshInvenList();
				CheckNexting();
				CheckSelling();
				CheckEquipping();
			} else {
				SetItemInformation( m_listInvenData[m_selIndx] );
			}

			// Currency is written as well as the inventory, and the main menu's coin and memory
			// shard display is refreshed.
			Player.Instance.WriteCurrency();
			Player.Instance.WriteInventory();
			Player.Instance.SaveData();

			((HudMainMenuMng)m_hudMng).SetCurrency( Player.Instance.Coin, Player.Instance.Memoryshard );

			// Effect..
			Util.PlayParticle( "Particle/UI/UI_A2_Sell_01", ((HudMainMenuMng)m_hudMng).m_trsEffect );
		}
		/// <summary>
		/// Reassigns each box's button.data to its new list position. For example, after removing
		/// index 1 of 4, the former indices 2 and 3 become 1 and 2. If the list is empty, the item
		/// info is cleared instead.
		/// </summary>
		private void RefleshInvenList() {
			// Reposition..
			m_gridInven.Reposition();
			if ( m_listInvenData == null || m_listInvenData.Count == 0 ) {
				SetHeadInformation( null, null );
				SetInfoCharStatSimple( null, null );
			} else {
				for ( int i = 0; i < m_listInvenData.Count; i ++ ) {
					m_dicItemBox[m_listInvenData[i].inven_sn].m_button.data = i;
				}

				// Selection always returns to the first item after a refresh.
				m_selIndx = 0;
				m_dicItemBox[m_listInvenData[m_selIndx].inven_sn].SetSelect( true );
			}
		}
		private void OnSell( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				OpenSell();
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				OpenSell();
			}
		}

		// Next..
		private void NextTab() {
			// Cycles between 0 and 1, then re-shows the current item so the matching widget
			// appears.
			m_tabNext ++ ;
			if ( m_tabNext > 1 ) {
				m_tabNext = 0;
			}

			if ( m_listInvenData != null && m_listInvenData.Count > 0 ) {
				SetItemInformation( m_listInvenData[m_selIndx] );
			}
		}
		private void OnNext( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				NextTab();
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				NextTab();
			}
		}

		// Back.
		private void OnBack( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			// A controller back press is ignored while the fade sprite is active and also fires
			// the m_fsmBack click event; the UI button path below has neither of these.
			if ( action != null && action.WasPressed && !m_spriteFade.gameObject.activeSelf ) {
				m_fsmBack.SendEvent("NGUI / ON CLICK");
				((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");

				m_hudMng.PrevState();
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");

				m_hudMng.PrevState();
			}
		}

		// Menu..
		private void OnMenuLeft( System.Object args ) {
			// Both the left and right handlers change to the "MenuSkill" state.
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				// Left Menu.
				m_hudMng.ChangeState( "MenuSkill", false );
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				// Left Menu.
				m_hudMng.ChangeState( "MenuSkill", false );
			}
		}
		private void OnMenuRight( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				// Right Menu.
				m_hudMng.ChangeState( "MenuSkill", false );
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				// Right Menu.
				m_hudMng.ChangeState( "MenuSkill", false );
			}
		}
		private void SelectItem( int index ) {
			// Indices beyond the list are ignored and leave the current selection unchanged.
			if ( index >= m_listInvenData.Count ) return;

			m_selIndx = index;

			Int64	selSN	= m_listInvenData[m_selIndx].inven_sn;

			SetItemInformation( m_listInvenData[m_selIndx] );

			// Anime..
			m_fsmSlotSelector.FsmVariables.GetFsmGameObject("prevItem").Value = m_dicItemBox[selSN].gameObject;
			// Clears the mark on the box once it has been selected.
			m_dicItemBox[selSN].SetMark( false );

			CheckNexting();
			CheckSelling();
			CheckEquipping();
		}
		private void OnSelectItem( System.Object args ) {
			PlayerAction action = args as PlayerAction;
			if ( action != null && action.WasPressed ) {
				// none..
			}
			HUDEventControl control = args as HUDEventControl;
			if ( control != null ) {
				SelectItem( (int)control.data );
			}
		}

		//------------------------------------------------
		// State needs to update.
		private void CheckNexting() {
			// Each Check method dims its button to alpha 0.25 and disables its BoxCollider, or
			// restores full alpha and enables it. A button without a BoxCollider is left
			// untouched. Next is disabled only when there is no list or the selection is out of
			// range.
			BoxCollider	col	= m_btNext.GetComponent<BoxCollider>();
			if ( col != null ) {
				if ( m_listInvenData == null || m_selIndx >= m_listInvenData.Count ) {
					m_btNext.widget.alpha = 0.250f;
					col.enabled = false;
				} else {
					m_btNext.widget.alpha = 1.000f;
					col.enabled = true;
				}
			}
		}
		private void CheckSelling() {
			BoxCollider	col	= m_btSell.GetComponent<BoxCollider>();
			if ( col != null ) {
				// Sell is also disabled when the selected item is already equipped.
				if ( m_listInvenData == null || m_selIndx >= m_listInvenData.Count || m_listInvenData[m_selIndx].item_state == InvenState.Equipped ) {
					m_btSell.widget.alpha = 0.250f;
					col.enabled = false;
				} else {
					m_btSell.widget.alpha = 1.000f;
					col.enabled = true;
				}
			}
		}
		private void CheckEquipping() {
			BoxCollider	col	= m_btImbue.GetComponent<BoxCollider>();
			if ( col != null ) {
				// Imbue is also disabled when the selected item is equipped or no slot is open
				// (m_openSlot 0).
				if ( m_listInvenData == null || m_selIndx >= m_listInvenData.Count || m_listInvenData[m_selIndx].item_state == InvenState.Equipped || m_openSlot <= 0 ) {
					m_btImbue.widget.alpha = 0.250f;
					col.enabled = false;
				} else {
					m_btImbue.widget.alpha = 1.000f;
					col.enabled = true;
				}
			}
		}

		// 정보..
		private void SetItemInformation( InventoryData item ) {
			// The header is always refreshed, but the stat comparison is computed only on tab 1;
			// tab 0 just shows the inventory widget.
			SDataItem	data = SystemDataMgr.Instance.ItemMgr.Find( item.item_index, false );

			SetHeadInformation( item, data );

			if ( m_tabNext == 0 ) {
				m_widgetInven.gameObject.SetActive( true );
				m_widgetStat.gameObject.SetActive( false );
			} else {
				m_widgetInven.gameObject.SetActive( false );
				m_widgetStat.gameObject.SetActive( true );

				SetInfoCharStatSimple( item, data );
			}
		}
		private void SetHeadInformation( InventoryData item, SDataItem data ) {
			// A missing item or missing item data blanks the icon, name, description and grade.
			if ( item == null || data == null ) {
				m_spriteIcon.spriteName		= string.Empty;
				m_labelName.text			= string.Empty;
				m_labelDescription.text		= string.Empty;
				m_labelGrade.text			= string.Empty;
				return;
			}

			m_spriteIcon.spriteName		= data.IconName;
			m_labelName.text			= Util.LocalizedNameString( data.Localize );
			m_labelDescription.text		= Util.LocalizedContentsString( data.Localize );
			// The grade label uses the localised "Equipment_Level" format filled with item_grade.
			m_labelGrade.text			= Util.AppendFormat( Util.LocalizedNameString( "Equipment_Level" ), item.item_grade );
		}

		// 캐릭터 스탯
		private void SetInfoCharStatSimple( InventoryData item, SDataItem data ) {
			//------------------
			m_labelBodyTitle.text = Util.LocalizedNameString("MANUFACTUREPARAMETER");

			if ( item == null || data == null ) {
				BodyInfoEmpty();
				return;
			}

			// The current ability is computed from the equipped items before any entry is
			// replaced.
			var equip_items	= Player.Instance.InvenMgr.GetEquippedItems();
			// 현재 어빌리티..
			var cur_ability	= AbilityCalculator.GetAbility( equip_items, true );

			// 어빌리티 계산..
			for ( int i = 0; i < equip_items.Count; ++i )
			{
				// The equipped entry in the target slot m_equipTab is swapped for the candidate
				// item, so next_ability describes the stats as if it were imbued. If nothing is
				// equipped in that slot, no entry is replaced.
				if ( equip_items[i].item_slot == (ItemSlot)m_equipTab )
				{
					equip_items[i] = item;
				}
			}
			// 추가 계산된 어빌리티..
			var next_ability = AbilityCalculator.GetAbility( equip_items, true );

			var player		= SystemDataMgr.Instance.PlayerMgr.Find( Player.Instance.Level );
			// Despite their names, minHp holds the current value and maxHp the candidate value.
			// Every SetValue call here passes the candidate value first and the current value
			// second.
			float	minHp	= AbilityCalculator.GetMaxHP( player, cur_ability );
			float	maxHp	= AbilityCalculator.GetMaxHP( player, next_ability );

			m_infoHp.SetValue( (int)maxHp, (int)minHp );
			m_infoAttk.SetValue( (int)AbilityCalculator.GetAttackPower( next_ability ), (int)AbilityCalculator.GetAttackPower( cur_ability ) );
			m_infoDef.SetValue( (int)AbilityCalculator.GetDefensePower( next_ability ), (int)AbilityCalculator.GetDefensePower( cur_ability ) );
			m_infoCritical.SetValuePer( AbilityCalculator.GetCriticalRate( next_ability ), AbilityCalculator.GetCriticalRate( cur_ability ) );
			m_infoStability.SetValue( (int)AbilityCalculator.GetStability( player, next_ability ), (int)AbilityCalculator.GetStability( player, cur_ability ) );
			m_infoForce.SetValue( (int)AbilityCalculator.GetForce( player, next_ability ), (int)AbilityCalculator.GetForce( player, cur_ability ) );


			// Slot이 장착 슬롯 일경우만 Elemental이나 Abnormal의 특수 어빌리티 있음..
			if ( item.item_slot == ItemSlot.Weapons )
			{
				// Assumes something is already equipped in the weapon slot; a null here would fail
				// on item_index.
				var _equipData	= Player.Instance.InvenMgr.GetEquippedItem( item.item_slot );
				// Elemental and abnormal power rows are filled only for weapon-slot items,
				// comparing the candidate's data with the equipped weapon's data.
				var _data		= SystemDataMgr.Instance.ItemMgr.Find( _equipData.item_index, false );
				// Elemental Power
				SetElementPowerValue(  m_listEP, data, _data, next_ability, cur_ability );
				// Abnormal Power
				SetAbnormalPowerValue(  m_listAP, data, _data, next_ability, cur_ability );
			}
			else
			{
				// Items outside the weapon slot show zero in every elemental and abnormal power
				// row.
				for ( int i = 0; i < 4; i++ )
				{
					m_listEP[i].SetValue( 0 );
				}
				for ( int i = 0; i < 4; i++ )
				{
					m_listAP[i].SetValue( 0 );
				}
			}

			// Elemental Resist
			m_infoERFire.SetValue( (int)AbilityCalculator.GetElementResist( ElementType.Fire, next_ability ), (int)AbilityCalculator.GetElementResist( ElementType.Fire, cur_ability ) );
			// Resist rows use ElementType.Electronic for the Lighting row and Darkness for the
			// Dark row.
			m_infoERWind.SetValue( (int)AbilityCalculator.GetElementResist( ElementType.Wind, next_ability ), (int)AbilityCalculator.GetElementResist( ElementType.Wind, cur_ability ) );
			m_infoERLighting.SetValue( (int)AbilityCalculator.GetElementResist( ElementType.Electronic, next_ability ), (int)AbilityCalculator.GetElementResist( ElementType.Electronic, cur_ability ) );
			m_infoERDark.SetValue( (int)AbilityCalculator.GetElementResist( ElementType.Darkness, next_ability ), (int)AbilityCalculator.GetElementResist( ElementType.Darkness, cur_ability ) );

			// Abnormal Immune
			for ( int i = 0; i < 4; i++ )
			{
				// Immune rows are filled by casting the row index to AbnormalType, so row i shows
				// the immunity for enum value i.
				m_listAI[i].SetValue( (int)AbilityCalculator.GetAbnormalImmune( (AbnormalType)i, next_ability ), (int)AbilityCalculator.GetAbnormalImmune( (AbnormalType)i, cur_ability ) );
			}


			// Both Ability objects are handed back to the calculator only after their last read
			// above.
			AbilityCalculator.RefundAbilityVariable( cur_ability );
			AbilityCalculator.RefundAbilityVariable( next_ability );
		}

		/// <summary>
		/// Zeroes every stat row; the body title was already set by the caller.
		/// </summary>
		private void BodyInfoEmpty() {
			m_infoHp.SetValue( 0 );
			m_infoAttk.SetValue( 0 );
			m_infoDef.SetValue( 0 );
			m_infoCritical.SetValue( 0 );
			m_infoStability.SetValue( 0 );
			m_infoForce.SetValue( 0 );

			for ( int i = 0; i < 4; i++ )
			{
				m_listEP[i].SetValue( 0 );
				m_listER[i].SetValue( 0 );
			}
			for ( int i = 0; i < 4; i++ )
			{
				m_listAP[i].SetValue( 0);
				m_listAI[i].SetValue( 0 );
			}
		}

		/// <summary>
		/// For each row i, the candidate's and the equipped weapon's ElementType are compared with
		/// i. If both equal 1, row 1 shows both power values. If the candidate is 1 and the
		/// equipped weapon is 2, row 1 shows the candidate's value against 0 and row 2 shows 0
		/// against the equipped value. All other rows show 0.
		/// </summary>
		private void SetElementPowerValue( List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq ) {
			for ( int i = 0; i < list.Count; i++ )
			{
				if ( i == (int)data.ElementType && i == (int)_equipData.ElementType )
				{
					list[i].SetValue( (int)AbilityCalculator.GetElementPower( sel ), (int)AbilityCalculator.GetElementPower( eq ) );
				}
				else if ( i == (int)data.ElementType )
				{
					list[i].SetValue( (int)AbilityCalculator.GetElementPower( sel ), 0 );
				}
				else if ( i == (int)_equipData.ElementType )
				{
					list[i].SetValue( 0, (int)AbilityCalculator.GetElementPower( eq ) );
				}
				else
				{
					list[i].SetValue( 0 );
				}
			}
		}

		/// <summary>
		/// Uses the same row matching as SetElementPowerValue, but with AbnormalType and abnormal
		/// power values.
		/// </summary>
		private void SetAbnormalPowerValue( List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq ) {
			for ( int i = 0; i < list.Count; i++ )
			{
				if ( i == (int)data.AbnormalType && i == (int)_equipData.AbnormalType )
				{
					list[i].SetValue( (int)AbilityCalculator.GetAbnormalPower( sel ), (int)AbilityCalculator.GetAbnormalPower( eq ) );
				}
				else if ( i == (int)data.AbnormalType )
				{
					list[i].SetValue( (int)AbilityCalculator.GetAbnormalPower( sel ), 0 );
				}
				else if ( i == (int)_equipData.AbnormalType )
				{
					list[i].SetValue( 0, (int)AbilityCalculator.GetAbnormalPower( eq ) );
				}
				else
				{
					list[i].SetValue( 0 );
				}
			}
		}



		/// <summary>
		/// m_widget is activated temporarily if it is inactive, so box creation, grid repositioning
		/// and the scroll reset run on an active hierarchy; it is deactivated again at the end.
		/// </summary>
		private void CreateItemBox() {
			// Deactive Temporarily..
			bool	widgetActive = false;
			if ( !m_widget.gameObject.activeSelf ) {
				// Active Widget Temporarily..
				m_widget.gameObject.SetActive( true );
				widgetActive = true;
			}



			// Destroy..
			DestroyItemBox();



			// Create..
			m_listInvenData = Player.Instance.InvenMgr.GetTypeItems( ItemType.Shard );
			// With no shard items, the header and stat rows are cleared and no boxes are created.
			if ( m_listInvenData == null || m_listInvenData.Count == 0 ) {
				SetHeadInformation( null, null );
				SetInfoCharStatSimple( null, null );
			} else {
				// Sort..
				m_listInvenData.Sort( SortItemLists );

				for ( int i = 0; i < m_listInvenData.Count; i ++ ) {
					GameObject	prefab = GameObject.Instantiate( m_resItemBox, Vector3.zero, Quaternion.identity ) as GameObject;
					prefab.transform.parent			= m_gridInven.transform;
					prefab.transform.localScale		= Vector3.one;
					prefab.transform.localRotation	= Quaternion.identity;

					UICom_ItemBox	item	= prefab.GetComponent<UICom_ItemBox>();
					item.m_dragScroll.scrollView		= m_scrollInven;
					item.m_button.data					= i;
					item.m_button.OnEventClick			+= OnSelectItem;

					// Dictionary..
					m_dicItemBox.Add( m_listInvenData[i].inven_sn, item );

					item.Init( m_listInvenData[i] );

					// The first box is selected to match m_selIndx being 0.
					if ( i == 0 ) {
						item.SetSelect( true );
					}
				}
			}

			// Reset ScrollView..
			ResetScrollView();

			// Deactive ..
			if ( widgetActive ) {
				m_widget.gameObject.SetActive( false );
			}
		}
		/// <summary>
		/// Clears the list and the dictionary, then destroys every grid child.
		/// </summary>
		private void DestroyItemBox() {
			if ( m_listInvenData != null ) {
				m_listInvenData.Clear();
				m_listInvenData = null;
			}

			m_dicItemBox.Clear();

			// If the grid is missing, the method returns before touching children or resetting the
			// scroll view.
			if ( m_gridInven == null ) return;
			// Destroy Items..
			while ( m_gridInven.transform.childCount != 0 ) {
				UICom_ItemBox	item	= m_gridInven.transform.GetChild(0).GetComponent<UICom_ItemBox>();
				item.m_button.OnEventClick -= OnSelectItem;
				item.Destroy();

				DestroyImmediate( item.gameObject );
			}

			// Reset ScrollView..
			ResetScrollView();
		}

		// Reset Scroll View..
		private void ResetScrollView() {
			// The grid is repositioned before the scroll view resets, so the scroll bounds match
			// the new layout.
			m_gridInven.Reposition();
			m_scrollInven.ResetPosition();
			m_scrollInven.UpdateScrollbars( false );
		}

		// Sorting..
		protected int SortItemLists( InventoryData x, InventoryData y )
		{
			// Sorts by item_state descending, then Grade descending, then item Index descending.
			// For example, with equal states, grade 5 comes before grade 3, and at equal grade
			// index 200 comes before index 150.
			if ( x.item_state == y.item_state ) {
				SDataItem	xData	= SystemDataMgr.Instance.ItemMgr.Find( x.item_index, false );
				SDataItem	yData	= SystemDataMgr.Instance.ItemMgr.Find( y.item_index, false );

				// Grade로 비교..
				if ( xData.Grade == yData.Grade ) {
					// 아이템 코드로 비교..(큰 놈이 먼저 나오도록)
					return -xData.Index.CompareTo( yData.Index );
				} else {
					// 아이템 Grade로 비교(높은 놈이 먼저 나오도록)
					return -xData.Grade.CompareTo( yData.Grade );
				}
			} else {
				return -x.item_state.CompareTo( y.item_state );
			}
		}


		// InputManager
		private void OnChangedDevice( BindingSourceType bindType ) {
			// Without a pad control FSM, device changes are ignored.
			if ( m_hudMng.m_fsmPadControl == null ) return;

			// Mouse and None turn the confirm prompt off. A device binding turns it on only for a
			// real device, meaning one that is not null, "Touch Input Device" or "None". Any other
			// source turns it off.
			if ( bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource ) {
				m_hudMng.m_fsmPadControl.SendEvent( "Event_ConfirmOff" );
			} else if ( bindType == BindingSourceType.DeviceBindingSource ) {
				if ( m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && 
					m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
					m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None" ) {
					m_hudMng.m_fsmPadControl.SendEvent( "Event_ConfirmOn" );
				} else {
					m_hudMng.m_fsmPadControl.SendEvent( "Event_ConfirmOff" );
				}
			} else {
				m_hudMng.m_fsmPadControl.SendEvent( "Event_ConfirmOff" );
			}
		}
	}
}
