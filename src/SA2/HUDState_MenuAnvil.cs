/*
 * Runs the menu screen that upgrades an equipment item's grade by spending recipe items and coins.
 * Each time the screen is entered it builds a grid of item boxes for one slot tab. CreateItemBox
 * fills m_listInvenData and m_dicItemBox, keyed by inven_sn. Each box's button carries its index
 * in the sorted list, and SelectItem stores that index in m_selIndx. SetItemInformation draws the
 * header and one of two stat views, chosen by m_tabNext. OpenConfirm passes CallbackConfirmUpgrade
 * to the popup state, and that callback changes the inventory and saves.
 */
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
	/// <summary>
	/// Initialize must run before StateEnable, because event linking and state changes go through
	/// m_hudMng.
	/// </summary>
	public class HUDState_MenuAnvil : HUDState
	{
		/// <summary>
		/// While this sprite's game object is active, OnBack ignores the pad back action; button
		/// clicks still go through.
		/// </summary>
		[Space(10f)]
		public UISprite m_spriteFade;

		[Space(10f)]
		[Header("Buttons")]
		public HUDEventControlButton m_btBack;

		/// <summary>
		/// Left and right cycle the slot tab, Next switches between the two stat views, and Confirm
		/// opens the upgrade popup.
		/// </summary>
		public HUDEventControlButton m_btLeft;

		public HUDEventControlButton m_btRight;

		public HUDEventControlButton m_btConfirm;

		public HUDEventControlButton m_btNext;

		[Space(10f)]
		[Header("Scrolls")]
		public UIScrollView m_scrollInven;

		public UIGrid m_gridInven;

		[Space(10f)]
		[Header("Resources")]
		public GameObject m_resItemBox;

		[Header("Item Information")]
		[Space(10f)]
		public UILabel m_labelName;

		public UILabel m_labelCurrLev;

		public UILabel m_labelNextLev;

		public UILabel m_labelRecipeTitle;

		public UISprite m_spriteRecipeIcon;

		public UILabel m_labelRecipeName;

		public UILabel m_labelRecipeCount;

		public UILabel m_labelRecipePrice;

		/// <summary>
		/// Only SetInfoCharStatSimple writes this title.
		/// </summary>
		public UILabel m_labelBodyTitle;

		[Space(10f)]
		[Header("Default Info")]
		public UICom_InfoAbilityDefault m_infoHp;

		public UICom_InfoAbilityDefault m_infoAttk;

		public UICom_InfoAbilityDefault m_infoDef;

		public UICom_InfoAbilityDefault m_infoCritical;

		public UICom_InfoAbilityDefault m_infoStability;

		public UICom_InfoAbilityDefault m_infoForce;

		[Header("Elemental Power")]
		[Space(10f)]
		public UICom_InfoAbilityDefault m_infoEPFire;

		public UICom_InfoAbilityDefault m_infoEPWind;

		public UICom_InfoAbilityDefault m_infoEPLighting;

		public UICom_InfoAbilityDefault m_infoEPDark;

		[Header("Elemental Resist")]
		[Space(10f)]
		public UICom_InfoAbilityDefault m_infoERFire;

		public UICom_InfoAbilityDefault m_infoERWind;

		public UICom_InfoAbilityDefault m_infoERLighting;

		public UICom_InfoAbilityDefault m_infoERDark;

		[Header("Abnormal Power")]
		[Space(10f)]
		public UICom_InfoAbilityDefault m_infoAPStun;

		public UICom_InfoAbilityDefault m_infoAPExplosion;

		public UICom_InfoAbilityDefault m_infoAPPoison;

		public UICom_InfoAbilityDefault m_infoAPWeak;

		[Header("Abnormal Immune")]
		[Space(10f)]
		public UICom_InfoAbilityDefault m_infoAIStun;

		public UICom_InfoAbilityDefault m_infoAIExplosion;

		public UICom_InfoAbilityDefault m_infoAIPoison;

		public UICom_InfoAbilityDefault m_infoAIWeak;

		/// <summary>
		/// Awake fills these four lists in the order Fire, Wind, Lighting, Dark and Stun,
		/// Explosion, Poison, Weak. The code treats a row's position as the integer value of
		/// ElementType or AbnormalType, so the order must follow those enums.
		/// </summary>
		private List<UICom_InfoAbilityDefault> m_listEP = new List<UICom_InfoAbilityDefault>();

		private List<UICom_InfoAbilityDefault> m_listER = new List<UICom_InfoAbilityDefault>();

		private List<UICom_InfoAbilityDefault> m_listAP = new List<UICom_InfoAbilityDefault>();

		private List<UICom_InfoAbilityDefault> m_listAI = new List<UICom_InfoAbilityDefault>();

		[Header("Default Info")]
		[Space(10f)]
		public UICom_InfoAbilitySimple m_smplHp;

		public UICom_InfoAbilitySimple m_smplAttk;

		public UICom_InfoAbilitySimple m_smplDef;

		public UICom_InfoAbilitySimple m_smplCritical;

		public UICom_InfoAbilitySimple m_smplStability;

		public UICom_InfoAbilitySimple m_smplForce;

		[Space(10f)]
		[Header("Elemental Power")]
		public UICom_InfoAbilitySimple m_smplEPFire;

		public UICom_InfoAbilitySimple m_smplEPWind;

		public UICom_InfoAbilitySimple m_smplEPLighting;

		public UICom_InfoAbilitySimple m_smplEPDark;

		[Header("Elemental Resist")]
		[Space(10f)]
		public UICom_InfoAbilitySimple m_smplERFire;

		public UICom_InfoAbilitySimple m_smplERWind;

		public UICom_InfoAbilitySimple m_smplERLighting;

		public UICom_InfoAbilitySimple m_smplERDark;

		[Header("Abnormal Power")]
		[Space(10f)]
		public UICom_InfoAbilitySimple m_smplAPStun;

		public UICom_InfoAbilitySimple m_smplAPExplosion;

		public UICom_InfoAbilitySimple m_smplAPPoison;

		public UICom_InfoAbilitySimple m_smplAPWeak;

		[Header("Abnormal Immune")]
		[Space(10f)]
		public UICom_InfoAbilitySimple m_smplAIStun;

		public UICom_InfoAbilitySimple m_smplAIExplosion;

		public UICom_InfoAbilitySimple m_smplAIPoison;

		public UICom_InfoAbilitySimple m_smplAIWeak;

		private List<UICom_InfoAbilitySimple> m_listSmplEP = new List<UICom_InfoAbilitySimple>();

		private List<UICom_InfoAbilitySimple> m_listSmplER = new List<UICom_InfoAbilitySimple>();

		private List<UICom_InfoAbilitySimple> m_listSmplAP = new List<UICom_InfoAbilitySimple>();

		private List<UICom_InfoAbilitySimple> m_listSmplAI = new List<UICom_InfoAbilitySimple>();

		[Space(10f)]
		[Header("FSMs")]
		public PlayMakerFSM m_fsmSlotSelector;

		public PlayMakerFSM m_fsmBack;

		[Header("States")]
		[Space(10f)]
		public HUDState_PopupContinue m_statePopup;

		/// <summary>
		/// Keyed by inven_sn. Dictionary.Add throws if two inventory entries share a serial number.
		/// </summary>
		private Dictionary<long, UICom_ItemBox> m_dicItemBox = new Dictionary<long, UICom_ItemBox>();

		/// <summary>
		/// This is the sorted item list for the current tab. It is null after DestroyItemBox, and
		/// m_selIndx and each box's button data are indices into it.
		/// </summary>
		private List<InventoryData> m_listInvenData;

		/// <summary>
		/// Ranges over 0 to 5, wraps at both ends, and is cast to ItemSlot when the grid is built.
		/// </summary>
		private int m_equipTab;

		private int m_selIndx;

		/// <summary>
		/// This is 0 for the item stat view and 1 for the character stat view; NextTab toggles it.
		/// </summary>
		private int m_tabNext;

		/// <summary>
		/// Builds the row lists once. Awake runs before the state is enabled, so the lists are
		/// ready for every Set... call.
		/// </summary>
		private void Awake()
		{
			m_stateName = "MenuAnvil";
			m_listEP.Add(m_infoEPFire);
			m_listEP.Add(m_infoEPWind);
			m_listEP.Add(m_infoEPLighting);
			m_listEP.Add(m_infoEPDark);
			m_listER.Add(m_infoERFire);
			m_listER.Add(m_infoERWind);
			m_listER.Add(m_infoERLighting);
			m_listER.Add(m_infoERDark);
			m_listAP.Add(m_infoAPStun);
			m_listAP.Add(m_infoAPExplosion);
			m_listAP.Add(m_infoAPPoison);
			m_listAP.Add(m_infoAPWeak);
			m_listAI.Add(m_infoAIStun);
			m_listAI.Add(m_infoAIExplosion);
			m_listAI.Add(m_infoAIPoison);
			m_listAI.Add(m_infoAIWeak);
			m_listSmplEP.Add(m_smplEPFire);
			m_listSmplEP.Add(m_smplEPWind);
			m_listSmplEP.Add(m_smplEPLighting);
			m_listSmplEP.Add(m_smplEPDark);
			m_listSmplER.Add(m_smplERFire);
			m_listSmplER.Add(m_smplERWind);
			m_listSmplER.Add(m_smplERLighting);
			m_listSmplER.Add(m_smplERDark);
			m_listSmplAP.Add(m_smplAPStun);
			m_listSmplAP.Add(m_smplAPExplosion);
			m_listSmplAP.Add(m_smplAPPoison);
			m_listSmplAP.Add(m_smplAPWeak);
			m_listSmplAI.Add(m_smplAIStun);
			m_listSmplAI.Add(m_smplAIExplosion);
			m_listSmplAI.Add(m_smplAIPoison);
			m_listSmplAI.Add(m_smplAIWeak);
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			// The guard keeps the first manager and state; later calls do nothing.
			if (!m_bInitialize)
			{
				m_bInitialize = true;
				m_hudMng = hudMng;
				m_state = state;
				HUD_Initialize();
			}
		}

		public override void StateEnable()
		{
			// Events are linked on every enable and unlinked in StateDisable, so handlers never
			// stack across visits.
			Debug.Log("========== State : " + m_stateName);
			LinkEventControls();
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
			// If the manager's current state is the confirm popup, tab, selection and grid stay as
			// they were, so the just-upgraded item stays shown. Any other entry resets to the
			// first tab and rebuilds.
			if (!(m_hudMng.GetCurState() is HUDState_PopupContinue))
			{
				m_equipTab = 0;
				m_selIndx = 0;
				m_tabNext = 0;
				CreateItemBox();
				CheckNexting();
				CheckAvailableAnvil();
			}
		}

		public override void StateDisable()
		{
			UnLinkEventControls();
		}

		public override void UpdateProcessing()
		{
		}

		public override void Destroy()
		{
			// Item boxes are torn down before HUD_Destroy, which unhooks OnSelectItem from each
			// box.
			DestroyItemBox();
			HUD_Destroy();
		}

		private void HUD_Initialize()
		{
		}

		private void HUD_Destroy()
		{
		}

		/// <summary>
		/// Every subscription here must be mirrored in UnLinkEventControls, because event -= only
		/// removes a delegate matching one that was added.
		/// </summary>
		protected virtual void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnNextScene;
			m_hudMng.m_bindControls.OnActionB += OnNextScene;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnBack;
			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
			m_btBack.OnEventClick += OnBack;
			m_btLeft.OnEventClick += OnMenuLeft;
			m_btRight.OnEventClick += OnMenuRight;
			m_btNext.OnEventClick += OnNext;
			m_btConfirm.OnEventClick += OnConfirm;
		}

		protected virtual void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnNextScene;
			m_hudMng.m_bindControls.OnActionB -= OnNextScene;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnBack;
			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
			m_btBack.OnEventClick -= OnBack;
			m_btLeft.OnEventClick -= OnMenuLeft;
			m_btRight.OnEventClick -= OnMenuRight;
			m_btNext.OnEventClick -= OnNext;
			m_btConfirm.OnEventClick -= OnConfirm;
		}

		private void OnActionNone(object args)
		{
		}

		private void OnNextScene(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
			}
		}

		/// <summary>
		/// The pad path needs a fresh press and an inactive fade sprite, and it also sends the
		/// click event to m_fsmBack. The button path skips both checks. Both paths play "Event_Out"
		/// and return to the previous state, and m_hudMng must be a HudMainMenuMng or the cast
		/// throws.
		/// </summary>
		private void OnBack(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed && !m_spriteFade.gameObject.activeSelf)
			{
				m_fsmBack.SendEvent("NGUI / ON CLICK");
				((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");
				m_hudMng.PrevState();
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				((HudMainMenuMng)m_hudMng).m_gameMgr.m_fsmAnim.SendEvent("Event_Out");
				m_hudMng.PrevState();
			}
		}

		/// <summary>
		/// Wraps below zero, so tab 0 becomes -1 and then 5. m_selIndx keeps its value, and the two
		/// checks compare it against the new list's count.
		/// </summary>
		private void LeftMenu()
		{
			m_equipTab--;
			if (m_equipTab < 0)
			{
				m_equipTab = 5;
			}
			CreateItemBox();
			CheckNexting();
			CheckAvailableAnvil();
		}

		/// <summary>
		/// This handler and the ones like it accept a PlayerAction, which acts only on a press, or
		/// a HUDEventControl, which acts on any click.
		/// </summary>
		private void OnMenuLeft(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
				LeftMenu();
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				LeftMenu();
			}
		}

		/// <summary>
		/// Wraps past the last tab, so tab 5 becomes 6 and then 0, and the grid and buttons are
		/// rebuilt the same way as in LeftMenu.
		/// </summary>
		private void RightMenu()
		{
			m_equipTab++;
			if (m_equipTab > 5)
			{
				m_equipTab = 0;
			}
			CreateItemBox();
			CheckNexting();
			CheckAvailableAnvil();
		}

		private void OnMenuRight(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
				RightMenu();
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				RightMenu();
			}
		}

		/// <summary>
		/// Toggles 0 and 1 and redraws the selected item only when the list has entries, so an
		/// empty tab shows no change.
		/// </summary>
		private void NextTab()
		{
			m_tabNext++;
			if (m_tabNext > 1)
			{
				m_tabNext = 0;
			}
			if (m_listInvenData != null && m_listInvenData.Count > 0)
			{
				SetItemInformation(m_listInvenData[m_selIndx]);
			}
		}

		private void OnNext(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
				NextTab();
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				NextTab();
			}
		}

		private void OpenConfirm()
		{
			// No popup opens for an empty list, an out-of-range selection or an item already at
			// grade 10.
			if (m_listInvenData == null || m_listInvenData.Count <= 0)
			{
				return;
			}
			if (m_selIndx >= m_listInvenData.Count)
			{
				return;
			}
			if (m_listInvenData[m_selIndx].item_grade >= 10)
			{
				return;
			}
			string localized = Util.LocalizedNameString("Reinforce_ Confirmation");
			string format = Util.LocalizedContentsString("Reinforce_ Confirmation");
			// The item name shown in the header is wrapped in yellow markup and inserted into the
			// localized confirmation format.
			string arg = Util.AppendFormat(Util.ColorMarkup(Util.yellowColor), m_labelName.text);
			string text = Util.AppendFormat(format, arg);
			// The popup keeps CallbackConfirmUpgrade and calls it once the player agrees.
			m_statePopup.SetInit(localized, text, CallbackConfirmUpgrade);
			m_hudMng.NextState("PopupContinue");
		}

		/// <summary>
		/// The cost is computed from the grade before it is incremented, so it matches what the
		/// header showed. For example, at grade 4 this removes 5 recipe items and 1000 coins, then
		/// sets grade 5. The recipe count is reduced only if the player holds that recipe item.
		/// </summary>
		private void CallbackConfirmUpgrade()
		{
			int amount;
			int price;
			SDataItem recipeData = GetRecipeData(m_listInvenData[m_selIndx], out amount, out price);
			if (recipeData != null)
			{
				InventoryData inventoryData = Player.Instance.InvenMgr.FindItem(recipeData.Index);
				if (inventoryData != null)
				{
					inventoryData.item_count -= amount;
				}
				Player.Instance.Coin -= price;
			}
			m_listInvenData[m_selIndx].item_grade++;
			// The box is found by serial number, so the grade badge updates without rebuilding the
			// grid.
			UICom_ItemBox uICom_ItemBox = m_dicItemBox[m_listInvenData[m_selIndx].inven_sn];
			uICom_ItemBox.SetGrade(m_listInvenData[m_selIndx].item_grade);
			SetItemInformation(m_listInvenData[m_selIndx]);
			// Buttons are rechecked against the new grade and balance before saving, so reaching
			// grade 10 disables Confirm.
			CheckNexting();
			CheckAvailableAnvil();
			// Inventory and currency are written before SaveData persists them.
			Player.Instance.WriteInventory();
			Player.Instance.WriteCurrency();
			Player.Instance.SaveData();
			((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
			Util.PlayParticle("Particle/UI/UI_A2_Forge_01", ((HudMainMenuMng)m_hudMng).m_trsEffect);
		}

		private void OnConfirm(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
				OpenConfirm();
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				OpenConfirm();
			}
		}

		/// <summary>
		/// Ignores an index past the end of the list. The selected box becomes the FSM's
		/// "prevItem", and its mark is cleared.
		/// </summary>
		private void SelectItem(int index)
		{
			if (index >= m_listInvenData.Count)
			{
				return;
			}
			m_selIndx = index;
			long inven_sn = m_listInvenData[m_selIndx].inven_sn;
			SetItemInformation(m_listInvenData[m_selIndx]);
			m_fsmSlotSelector.FsmVariables.GetFsmGameObject("prevItem").Value = m_dicItemBox[inven_sn].gameObject;
			m_dicItemBox[inven_sn].SetMark(false);
			CheckNexting();
			CheckAvailableAnvil();
		}

		private void OnSelectItem(object args)
		{
			PlayerAction playerAction = args as PlayerAction;
			if (playerAction != null && playerAction.WasPressed)
			{
			}
			HUDEventControl hUDEventControl = args as HUDEventControl;
			if (hUDEventControl != null)
			{
				// CreateItemBox set this data to the box's list index, and the cast unboxes it.
				int selIndx = (int)hUDEventControl.data;
				SelectItem(selIndx);
			}
		}

		/// <summary>
		/// The header is always drawn; m_tabNext picks which body view is refreshed.
		/// </summary>
		private void SetItemInformation(InventoryData item)
		{
			SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index);
			SetHeadInformation(item, data);
			if (m_tabNext == 0)
			{
				SetInfoItemStatDefault(item, data);
			}
			else
			{
				SetInfoCharStatSimple(item, data);
			}
		}

		/// <summary>
		/// With no item or item data, the header labels are cleared. Below grade 10 the header
		/// shows the next level and the recipe cost; at 10 or above it shows "MAX" with no recipe.
		/// </summary>
		private void SetHeadInformation(InventoryData item, SDataItem data)
		{
			if (item == null || data == null)
			{
				m_labelName.text = string.Empty;
				m_labelCurrLev.text = string.Empty;
				m_labelNextLev.text = string.Empty;
				m_spriteRecipeIcon.spriteName = string.Empty;
				m_labelRecipeName.text = string.Empty;
				m_labelRecipeCount.text = string.Empty;
				m_labelRecipePrice.text = string.Empty;
				return;
			}
			m_labelName.text = Util.LocalizedNameString(data.Localize);
			m_labelCurrLev.text = item.item_grade.ToString();
			if (item.item_grade < 10)
			{
				m_labelNextLev.text = (item.item_grade + 1).ToString();
				int amount;
				int price;
				SDataItem recipeData = GetRecipeData(item, out amount, out price);
				if (recipeData != null)
				{
					InventoryData inventoryData = Player.Instance.InvenMgr.FindItem(recipeData.Index);
					int num = 0;
					if (inventoryData != null)
					{
						num = inventoryData.item_count;
					}
					Color color = Color.white;
					if (amount > num)
					{
						color = Util.redColor;
					}
					m_spriteRecipeIcon.spriteName = recipeData.IconName;
					m_labelRecipeName.text = Util.LocalizedNameString(recipeData.Localize);
					// Shown as "required(owned)" and red when short. For example, at grade 1 with
					// 3 owned, it shows "7(3)" in red.
					m_labelRecipeCount.text = Util.ColorMarkup(color, Util.AppendFormat("{0}({1})", amount, num));
					color = Color.white;
					// The price turns red when it exceeds the coin balance; at grade 1 the price
					// is 7 × 50 = 350.
					if (price > Player.Instance.Coin)
					{
						color = Util.redColor;
					}
					m_labelRecipePrice.text = Util.ColorMarkup(color, price.ToString());
				}
				else
				{
					m_spriteRecipeIcon.spriteName = string.Empty;
					m_labelRecipeName.text = string.Empty;
					m_labelRecipeCount.text = string.Empty;
					m_labelRecipePrice.text = string.Empty;
				}
			}
			else
			{
				m_labelNextLev.text = "MAX";
				m_spriteRecipeIcon.spriteName = string.Empty;
				m_labelRecipeName.text = string.Empty;
				m_labelRecipeCount.text = string.Empty;
				m_labelRecipePrice.text = string.Empty;
			}
		}

		private void SetInfoItemStatDefault(InventoryData item, SDataItem data)
		{
			if (item == null || data == null)
			{
				BodyInfoEmpty();
				return;
			}
			// The offset is 1 below max and 0 at max. At grade 10 both columns show the same
			// grade-10 values.
			int grade = (item.item_grade >= 10) ? 0 : 1;
			Ability itemAbility = AbilityCalculator.GetItemAbility(item);
			Ability itemAbility2 = AbilityCalculator.GetItemAbility(item, grade);
			// HP and abnormal-immune rows are always zero in this view; only the item's own
			// attack, defense, critical, stability, force, powers and resists are shown.
			m_infoHp.SetValue(0, 0);
			m_infoAttk.SetValue((int)itemAbility.AttackPower, (int)itemAbility2.AttackPower);
			m_infoDef.SetValue((int)itemAbility.DefensePower, (int)itemAbility2.DefensePower);
			m_infoCritical.SetValuePer(itemAbility.CriticalRate, itemAbility2.CriticalRate);
			m_infoStability.SetValue(itemAbility.Stability, itemAbility2.Stability);
			m_infoForce.SetValue(itemAbility.Force, itemAbility2.Force);
			// The same item data is passed as both sides, so only the row matching its own type
			// gets values and the other rows read 0.
			SetElementPowerValue(m_listEP, data, data, itemAbility, itemAbility2);
			SetAbnormalPowerValue(m_listAP, data, data, itemAbility, itemAbility2);
			m_infoERFire.SetValue((int)itemAbility.FireResist, (int)itemAbility2.FireResist);
			m_infoERWind.SetValue((int)itemAbility.WindResist, (int)itemAbility2.WindResist);
			m_infoERLighting.SetValue((int)itemAbility.ElectronicResist, (int)itemAbility2.ElectronicResist);
			m_infoERDark.SetValue((int)itemAbility.DarknessResist, (int)itemAbility2.DarknessResist);
			for (int i = 0; i < 4; i++)
			{
				m_listAI[i].SetValue(0, 0);
			}
			// Both abilities come from AbilityCalculator and are returned to it here; neither may
			// be used after this.
			AbilityCalculator.RefundAbilityVariable(itemAbility);
			AbilityCalculator.RefundAbilityVariable(itemAbility2);
		}

		/// <summary>
		/// Totals before the change are computed from the equipped items first. Then the entry in
		/// the selected item's slot is replaced and its grade raised by one for the second
		/// calculation. The grade is lowered again at the end.
		/// </summary>
		private void SetInfoCharStatSimple(InventoryData item, SDataItem data)
		{
			m_labelBodyTitle.text = Util.LocalizedNameString("MANUFACTUREPARAMETER");
			if (item == null || data == null)
			{
				BodyInfoEmpty();
				return;
			}
			List<InventoryData> equippedItems = Player.Instance.InvenMgr.GetEquippedItems();
			Ability ability = AbilityCalculator.GetAbility(equippedItems);
			for (int i = 0; i < equippedItems.Count; i++)
			{
				if (equippedItems[i].item_slot == item.item_slot)
				{
					equippedItems[i] = item;
				}
			}
			// The flag records whether the grade was raised, so an item already at grade 10 is not
			// lowered on restore.
			bool flag = false;
			if (item.item_grade < 10)
			{
				flag = true;
				item.item_grade++;
			}
			Ability ability2 = AbilityCalculator.GetAbility(equippedItems);
			SDataPlayer data2 = SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);
			float maxHP = AbilityCalculator.GetMaxHP(data2, ability);
			float maxHP2 = AbilityCalculator.GetMaxHP(data2, ability2);
			// The upgraded total is passed first and the current total second, the reverse of the
			// order in the item stat view.
			m_smplHp.SetValue((int)maxHP2, (int)maxHP);
			m_smplAttk.SetValue((int)AbilityCalculator.GetAttackPower(ability2), (int)AbilityCalculator.GetAttackPower(ability));
			m_smplDef.SetValue((int)AbilityCalculator.GetDefensePower(ability2), (int)AbilityCalculator.GetDefensePower(ability));
			m_smplCritical.SetValuePer(AbilityCalculator.GetCriticalRate(ability2), AbilityCalculator.GetCriticalRate(ability));
			m_smplStability.SetValue((int)AbilityCalculator.GetStability(data2, ability2), (int)AbilityCalculator.GetStability(data2, ability));
			m_smplForce.SetValue((int)AbilityCalculator.GetForce(data2, ability2), (int)AbilityCalculator.GetForce(data2, ability));
			// Element and abnormal power rows are filled only for the weapon slot. For other
			// slots they are zeroed.
			if (item.item_slot == ItemSlot.Weapons)
			{
				// The item currently equipped in the weapon slot supplies the equipped element and
				// abnormal types. Its rows can differ from the selected item's rows.
				InventoryData equippedItem = Player.Instance.InvenMgr.GetEquippedItem(item.item_slot);
				SDataItem data3 = SystemDataMgr.Instance.ItemMgr.Find(equippedItem.item_index);
				SetElementPowerSimpleValue(m_listSmplEP, data, data3, ability2, ability);
				SetAbnormalPowerSimpleValue(m_listSmplAP, data, data3, ability2, ability);
			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					m_listSmplEP[j].SetValue(0);
				}
				for (int k = 0; k < 4; k++)
				{
					m_listSmplAP[k].SetValue(0);
				}
			}
			m_smplERFire.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Fire, ability2), (int)AbilityCalculator.GetElementResist(ElementType.Fire, ability));
			m_smplERWind.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Wind, ability2), (int)AbilityCalculator.GetElementResist(ElementType.Wind, ability));
			m_smplERLighting.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Electronic, ability2), (int)AbilityCalculator.GetElementResist(ElementType.Electronic, ability));
			m_smplERDark.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Darkness, ability2), (int)AbilityCalculator.GetElementResist(ElementType.Darkness, ability));
			for (int l = 0; l < 4; l++)
			{
				// The loop index is cast straight to AbnormalType, so row order must follow that
				// enum.
				m_listSmplAI[l].SetValue((int)AbilityCalculator.GetAbnormalImmune((AbnormalType)l, ability2), (int)AbilityCalculator.GetAbnormalImmune((AbnormalType)l, ability));
			}
			if (flag)
			{
				item.item_grade--;
			}
			AbilityCalculator.RefundAbilityVariable(ability);
			AbilityCalculator.RefundAbilityVariable(ability2);
		}

		/// <summary>
		/// Each row is set by which items have that element. A row matching both items gets both
		/// values; a row matching one gets that value with 0 on the other side; a row matching
		/// neither gets zeros. For example, if the selected type is 0 and the equipped type is 1,
		/// row 0 is (sel, 0), row 1 is (0, eq), and rows 2 and 3 are zero.
		/// </summary>
		private void SetElementPowerValue(List<UICom_InfoAbilityDefault> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (i == (int)data.ElementType && i == (int)_equipData.ElementType)
				{
					list[i].SetValue((int)AbilityCalculator.GetElementPower(sel), (int)AbilityCalculator.GetElementPower(eq));
				}
				else if (i == (int)data.ElementType)
				{
					list[i].SetValue((int)AbilityCalculator.GetElementPower(sel), 0);
				}
				else if (i == (int)_equipData.ElementType)
				{
					list[i].SetValue(0, (int)AbilityCalculator.GetElementPower(eq));
				}
				else
				{
					list[i].SetValue(0, 0);
				}
			}
		}

		/// <summary>
		/// Same row rules as SetElementPowerValue, applied to abnormal type and abnormal power.
		/// </summary>
		private void SetAbnormalPowerValue(List<UICom_InfoAbilityDefault> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (i == (int)data.AbnormalType && i == (int)_equipData.AbnormalType)
				{
					list[i].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), (int)AbilityCalculator.GetAbnormalPower(eq));
				}
				else if (i == (int)data.AbnormalType)
				{
					list[i].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), 0);
				}
				else if (i == (int)_equipData.AbnormalType)
				{
					list[i].SetValue(0, (int)AbilityCalculator.GetAbnormalPower(eq));
				}
				else
				{
					list[i].SetValue(0, 0);
				}
			}
		}

		/// <summary>
		/// Same row rules for the simple rows, except that rows matching neither item use the
		/// one-value SetValue(0).
		/// </summary>
		private void SetElementPowerSimpleValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (i == (int)data.ElementType && i == (int)_equipData.ElementType)
				{
					list[i].SetValue((int)AbilityCalculator.GetElementPower(sel), (int)AbilityCalculator.GetElementPower(eq));
				}
				else if (i == (int)data.ElementType)
				{
					list[i].SetValue((int)AbilityCalculator.GetElementPower(sel), 0);
				}
				else if (i == (int)_equipData.ElementType)
				{
					list[i].SetValue(0, (int)AbilityCalculator.GetElementPower(eq));
				}
				else
				{
					list[i].SetValue(0);
				}
			}
		}

		private void SetAbnormalPowerSimpleValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (i == (int)data.AbnormalType && i == (int)_equipData.AbnormalType)
				{
					list[i].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), (int)AbilityCalculator.GetAbnormalPower(eq));
				}
				else if (i == (int)data.AbnormalType)
				{
					list[i].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), 0);
				}
				else if (i == (int)_equipData.AbnormalType)
				{
					list[i].SetValue(0, (int)AbilityCalculator.GetAbnormalPower(eq));
				}
				else
				{
					list[i].SetValue(0);
				}
			}
		}

		/// <summary>
		/// Zeros both stat views at once. The loops assume four entries in each list, as Awake
		/// provides.
		/// </summary>
		private void BodyInfoEmpty()
		{
			m_infoHp.SetValue(0, 0);
			m_infoAttk.SetValue(0, 0);
			m_infoDef.SetValue(0, 0);
			m_infoCritical.SetValue(0, 0);
			m_infoStability.SetValue(0, 0);
			m_infoForce.SetValue(0, 0);
			for (int i = 0; i < 4; i++)
			{
				m_listEP[i].SetValue(0, 0);
				m_listER[i].SetValue(0, 0);
			}
			for (int j = 0; j < 4; j++)
			{
				m_listAP[j].SetValue(0, 0);
				m_listAI[j].SetValue(0, 0);
			}
			m_smplHp.SetValue(0);
			m_smplAttk.SetValue(0);
			m_smplDef.SetValue(0);
			m_smplCritical.SetValue(0);
			m_smplStability.SetValue(0);
			m_smplForce.SetValue(0);
			for (int k = 0; k < 4; k++)
			{
				m_listSmplEP[k].SetValue(0);
				m_listSmplER[k].SetValue(0);
			}
			for (int l = 0; l < 4; l++)
			{
				m_listSmplAP[l].SetValue(0);
				m_listSmplAI[l].SetValue(0);
			}
		}

		/// <summary>
		/// Returns the first recipe whose Grade matches, or null if none does.
		/// </summary>
		private SDataItem FindGradeUpgradeRecipe(List<SDataItem> list, int grade)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Grade == grade)
				{
					return list[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Maps the current grade to a recipe tier. Grades 0 to 2 need 4, 7 or 10 items at 50 coins
		/// each from tier 1. Grades 3 to 5 need 3, 5 or 7 at 200 each from tier 2. Grades 6 to 8
		/// need 2, 3 or 4 at 800 each from tier 3. Grade 9 and above needs 1 item and 3500 coins
		/// from tier 4. For example, grade 7 costs 3 items and 2400 coins. A negative grade returns
		/// null with both outputs 0.
		/// </summary>
		private SDataItem GetRecipeData(InventoryData inven, out int amount, out int price)
		{
			List<SDataItem> list = SystemDataMgr.Instance.ItemMgr.FindByType(ItemType.Upgrade);
			amount = (price = 0);
			if (inven.item_grade >= 0 && inven.item_grade <= 2)
			{
				if (inven.item_grade == 0)
				{
					amount = 4;
				}
				if (inven.item_grade == 1)
				{
					amount = 7;
				}
				if (inven.item_grade == 2)
				{
					amount = 10;
				}
				price = amount * 50;
				return FindGradeUpgradeRecipe(list, 1);
			}
			if (inven.item_grade >= 3 && inven.item_grade <= 5)
			{
				if (inven.item_grade == 3)
				{
					amount = 3;
				}
				if (inven.item_grade == 4)
				{
					amount = 5;
				}
				if (inven.item_grade == 5)
				{
					amount = 7;
				}
				price = amount * 200;
				return FindGradeUpgradeRecipe(list, 2);
			}
			if (inven.item_grade >= 6 && inven.item_grade <= 8)
			{
				if (inven.item_grade == 6)
				{
					amount = 2;
				}
				if (inven.item_grade == 7)
				{
					amount = 3;
				}
				if (inven.item_grade == 8)
				{
					amount = 4;
				}
				price = amount * 800;
				return FindGradeUpgradeRecipe(list, 3);
			}
			// Grade 10 and above still reach this branch, so callers check the maximum grade
			// themselves.
			if (inven.item_grade >= 9)
			{
				amount = 1;
				price = amount * 3500;
				return FindGradeUpgradeRecipe(list, 4);
			}
			return null;
		}

		/// <summary>
		/// If the widget's game object is inactive, it is activated for the duration of the rebuild
		/// and deactivated afterwards. The old boxes are always removed first, and an empty tab
		/// clears the header.
		/// </summary>
		private void CreateItemBox()
		{
			bool flag = false;
			if (!base.m_widget.gameObject.activeSelf)
			{
				base.m_widget.gameObject.SetActive(true);
				flag = true;
			}
			DestroyItemBox();
			m_listInvenData = Player.Instance.InvenMgr.GetPartsItems((ItemSlot)m_equipTab);
			if (m_listInvenData == null || m_listInvenData.Count == 0)
			{
				SetHeadInformation(null, null);
			}
			else
			{
				// The list is sorted before the boxes are created, so button indices follow the
				// sorted order.
				m_listInvenData.Sort(SortItemLists);
				for (int i = 0; i < m_listInvenData.Count; i++)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity);
					gameObject.transform.parent = m_gridInven.transform;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localRotation = Quaternion.identity;
					UICom_ItemBox component = gameObject.GetComponent<UICom_ItemBox>();
					component.m_dragScroll.scrollView = m_scrollInven;
					// The list index stored here comes back in OnSelectItem as the selection.
					component.m_button.data = i;
					component.m_button.OnEventClick += OnSelectItem;
					m_dicItemBox.Add(m_listInvenData[i].inven_sn, component);
					component.Init(m_listInvenData[i]);
					if (m_equipTab == 6 && i == 0)
					{
						component.SetSelect(true);
					}
				}
			}
			ResetScrollView();
			if (flag)
			{
				base.m_widget.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Clears the list and the dictionary, then unhooks and destroys each child box.
		/// DestroyImmediate removes the child at once, so childCount drops every pass; the deferred
		/// Object.Destroy would leave the count unchanged and the loop would never end.
		/// </summary>
		private void DestroyItemBox()
		{
			if (m_listInvenData != null)
			{
				m_listInvenData.Clear();
				m_listInvenData = null;
			}
			m_dicItemBox.Clear();
			if (!(m_gridInven == null))
			{
				while (m_gridInven.transform.childCount != 0)
				{
					UICom_ItemBox component = m_gridInven.transform.GetChild(0).GetComponent<UICom_ItemBox>();
					component.m_button.OnEventClick -= OnSelectItem;
					component.Destroy();
					UnityEngine.Object.DestroyImmediate(component.gameObject);
				}
				ResetScrollView();
			}
		}

		/// <summary>
		/// The grid is repositioned first, so the scroll view resets against the new content.
		/// </summary>
		private void ResetScrollView()
		{
			m_gridInven.Reposition();
			m_scrollInven.ResetPosition();
			m_scrollInven.UpdateScrollbars(false);
		}

		/// <summary>
		/// Sorts in descending order by item_state, then by the item data's Grade, then by its
		/// Index, because each CompareTo result is negated. For example, two items with equal state
		/// and grades 3 and 5 put the grade-5 item first.
		/// </summary>
		protected int SortItemLists(InventoryData x, InventoryData y)
		{
			if (x.item_state == y.item_state)
			{
				SDataItem sDataItem = SystemDataMgr.Instance.ItemMgr.Find(x.item_index);
				SDataItem sDataItem2 = SystemDataMgr.Instance.ItemMgr.Find(y.item_index);
				if (sDataItem.Grade == sDataItem2.Grade)
				{
					return -sDataItem.Index.CompareTo(sDataItem2.Index);
				}
				return -sDataItem.Grade.CompareTo(sDataItem2.Grade);
			}
			return -x.item_state.CompareTo(y.item_state);
		}

		/// <summary>
		/// Dims Next to 0.25 alpha and disables its collider when there is no valid selection;
		/// otherwise it restores both.
		/// </summary>
		private void CheckNexting()
		{
			BoxCollider component = m_btNext.GetComponent<BoxCollider>();
			if (component != null)
			{
				if (m_listInvenData == null || m_selIndx >= m_listInvenData.Count)
				{
					m_btNext.widget.alpha = 0.25f;
					component.enabled = false;
				}
				else
				{
					m_btNext.widget.alpha = 1f;
					component.enabled = true;
				}
			}
		}

		/// <summary>
		/// Confirm is enabled only when the selection is valid, the grade is below 10, the owned
		/// recipe count covers the amount, and coins cover the price. If the recipe is missing,
		/// owned stays 0 while the amount is still set, so at grade 0 (4 items needed) the button
		/// is disabled.
		/// </summary>
		private void CheckAvailableAnvil()
		{
			BoxCollider component = m_btConfirm.GetComponent<BoxCollider>();
			if (component == null)
			{
				return;
			}
			int i = 0;
			int amount = 0;
			int price = 0;
			if (m_listInvenData != null && m_selIndx < m_listInvenData.Count)
			{
				SDataItem recipeData = GetRecipeData(m_listInvenData[m_selIndx], out amount, out price);
				if (recipeData != null)
				{
					InventoryData inventoryData = Player.Instance.InvenMgr.FindItem(recipeData.Index);
					if (inventoryData != null)
					{
						i = inventoryData.item_count;
					}
				}
			}
			if (m_listInvenData == null || m_selIndx >= m_listInvenData.Count || m_listInvenData[m_selIndx].item_grade >= 10 || amount > i || price > Player.Instance.Coin)
			{
				m_btConfirm.widget.alpha = 0.25f;
				component.enabled = false;
			}
			else
			{
				m_btConfirm.widget.alpha = 1f;
				component.enabled = true;
			}
		}

		/// <summary>
		/// Turns the pad confirm prompt on only for a device binding whose active device exists and
		/// is not named "Touch Input Device" or "None". Every other input type turns it off, and
		/// nothing happens without the pad FSM.
		/// </summary>
		private void OnChangedDevice(BindingSourceType bindType)
		{
			if (!(m_hudMng.m_fsmPadControl == null))
			{
				if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
				}
				else if (bindType == BindingSourceType.DeviceBindingSource)
				{
					if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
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
		}
	}
}
