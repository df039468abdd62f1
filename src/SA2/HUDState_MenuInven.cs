/*
 * Drives the inventory screen of the main menu HUD. It lists the player's items for one equipment
 * slot at a time as boxes in a scrolling grid, shows a detail panel for the selected item, and
 * offers equip, sell and view-toggle buttons. StateEnable wires input and button events, resets to
 * the first tab and builds the list. Left and right switch tabs and rebuild the list, clicking a
 * box selects it by its list index, and each change ends by rechecking which buttons are enabled.
 * Every handler reads two pieces of shared state: the sorted item list and the box dictionary
 * keyed by inventory serial number. Selling goes through a separate popup state that calls back
 * with the sold count, and both equipping and selling write and save player data.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using InControl;

namespace SA2
{
    public class HUDState_MenuInven : HUDState
    {
        /// <summary>
        /// While the fade sprite's object is active, OnBack ignores the pad back action; a clicked
        /// Back button is not checked against it.
        /// </summary>
        [Space(10)]
        public UISprite m_spriteFade;

        /// <summary>
        /// Each button is subscribed in LinkEventControls and unsubscribed in UnLinkEventControls;
        /// Next, Sell and Equip are also dimmed and made unclickable by the Check methods.
        /// </summary>
        [Space(10), Header("Buttons")]
        public HUDEventControlButton m_btBack;
        public HUDEventControlButton m_btLeft;
        public HUDEventControlButton m_btRight;
        public HUDEventControlButton m_btNext;
        public HUDEventControlButton m_btSell;
        public HUDEventControlButton m_btEquip;

        /// <summary>
        /// Item boxes are instantiated as children of the grid's transform and bound to this scroll
        /// view for dragging.
        /// </summary>
        [Space(10), Header("Scrolls")]
        public UIScrollView m_scrollInven;
        public UIGrid m_gridInven;

        /// <summary>
        /// Prefab for one item box; it must carry a UICom_ItemBox component, since CreateItemBox
        /// uses that component straight away.
        /// </summary>
        [Header("Resources"), Space(10)]
        public GameObject m_resItemBox;

        [Space(10), Header("Item Information")]
        public UISprite m_spriteIcon;
        public UILabel m_labelName;
        public UILabel m_labelSellPrice;
        public UILabel m_labelGrade;
        public UILabel m_labelCounts;
        public UILabel m_labelBodyTitle;

        /// <summary>
        /// In two-argument SetValue calls on these rows, the first value belongs to the selected
        /// item or swapped total and the second to what it is compared with.
        /// </summary>
        [Space(10), Header("Default Info")]
        public UICom_InfoAbilitySimple m_infoHp;
        public UICom_InfoAbilitySimple m_infoAttk;
        public UICom_InfoAbilitySimple m_infoDef;
        public UICom_InfoAbilitySimple m_infoCritical;
        public UICom_InfoAbilitySimple m_infoStability;
        public UICom_InfoAbilitySimple m_infoForce;

        [Header("Elemental Power"), Space(10)]
        public UICom_InfoAbilitySimple m_infoEPFire;
        public UICom_InfoAbilitySimple m_infoEPWind;
        public UICom_InfoAbilitySimple m_infoEPLighting;
        public UICom_InfoAbilitySimple m_infoEPDark;

        [Space(10), Header("Elemental Resist")]
        public UICom_InfoAbilitySimple m_infoERFire;
        public UICom_InfoAbilitySimple m_infoERWind;
        public UICom_InfoAbilitySimple m_infoERLighting;
        public UICom_InfoAbilitySimple m_infoERDark;

        [Header("Abnormal Power"), Space(10)]
        public UICom_InfoAbilitySimple m_infoAPStun;
        public UICom_InfoAbilitySimple m_infoAPExplosion;
        public UICom_InfoAbilitySimple m_infoAPPoison;
        public UICom_InfoAbilitySimple m_infoAPWeak;

        [Header("Abnormal Immune"), Space(10)]
        public UICom_InfoAbilitySimple m_infoAIStun;
        public UICom_InfoAbilitySimple m_infoAIExplosion;
        public UICom_InfoAbilitySimple m_infoAIPoison;
        public UICom_InfoAbilitySimple m_infoAIWeak;

        [Header("FSMs"), Space(10)]
        public PlayMakerFSM m_fsmSlotSelector;
        public PlayMakerFSM m_fsmBack;

        /// <summary>
        /// Popup state that asks how many to sell; OpenSell hands it the selected item together
        /// with CallbackConfirmSell.
        /// </summary>
        [Header("States"), Space(10)]
        public HUDState_PopupContinueSell m_statePopSell;

        /// <summary>
        /// Rows grouped by kind so loops can address a row by casting an ElementType or
        /// AbnormalType to int; Awake fills them, and their order decides which row each type lands
        /// on.
        /// </summary>
        private List<UICom_InfoAbilitySimple> m_listEP = new List<UICom_InfoAbilitySimple>();
        private List<UICom_InfoAbilitySimple> m_listER = new List<UICom_InfoAbilitySimple>();
        private List<UICom_InfoAbilitySimple> m_listAP = new List<UICom_InfoAbilitySimple>();
        private List<UICom_InfoAbilitySimple> m_listAI = new List<UICom_InfoAbilitySimple>();
        /// <summary>
        /// Current tab as an ItemSlot value cast to int, from 0 to ItemSlot.Consumable; LeftMenu
        /// and RightMenu wrap it at both ends.
        /// </summary>
        private int m_equipTab;
        /// <summary>
        /// Items of the current tab after sorting; set to null by DestroyItemBox and replaced by
        /// CreateItemBox. Every box's button data is an index into this list.
        /// </summary>
        private List<InventoryData> m_listInvenData;
        /// <summary>
        /// Index of the selected entry in m_listInvenData; the Check methods treat a value at or
        /// past the count as no selection.
        /// </summary>
        private int m_selIndx;
        /// <summary>
        /// Item boxes keyed by inven_sn, so lookups stay valid when removing a sold-out item shifts
        /// the list indices.
        /// </summary>
        private Dictionary<long, UICom_ItemBox> m_dicItemBox = new Dictionary<long, UICom_ItemBox>();
        /// <summary>
        /// Detail view: 0 compares the selected item alone with the equipped item in its slot, 1
        /// compares the character's totals with and without the swap; NextTab toggles it.
        /// </summary>
        private int m_tabNext;

        /// <summary>
        /// Sets the state name printed by StateEnable and collects the per-type rows into lists in
        /// Fire, Wind, Lighting, Dark and Stun, Explosion, Poison, Weak order.
        /// </summary>
        void Awake()
        {
            m_stateName = "MenuInven";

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
        }

        /// <summary>
        /// Looks up the item's static data, fills the header, then fills the body in the view
        /// chosen by m_tabNext. The header goes first because the item-stat view builds its title
        /// from the name label. The item must be non-null, since its item_index is read here.
        /// </summary>
        void SetItemInformation(InventoryData item)
        {
            SDataItem _data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);

            SetHeadInformation(item, _data);
            if (m_tabNext == 0)
                SetInfoItemStatSimple(item, _data);
            else
                SetInfoCharStatSimple(item, _data);
        }

        /// <summary>
        /// Blanks every header field when either argument is null. Otherwise, for item_count 3 the
        /// count label reads "x3", and the grade label is the localized Equipment_Level format
        /// filled with item_grade.
        /// </summary>
        void SetHeadInformation(InventoryData item, SDataItem data)
        {
            if (item == null || data == null)
            {
                m_spriteIcon.spriteName = string.Empty;
                m_labelName.text = string.Empty;
                m_labelGrade.text = string.Empty;
                m_labelSellPrice.text = string.Empty;
                m_labelCounts.text = string.Empty;
            }
            else
            {
                m_spriteIcon.spriteName = data.IconName;
                m_labelName.text = Util.LocalizedNameString(data.Localize);
                m_labelGrade.text = Util.AppendFormat(Util.LocalizedNameString("Equipment_Level"), item.item_grade);
                m_labelSellPrice.text = data.SellPrice.ToString();
                m_labelCounts.text = Util.AppendString("x", item.item_count.ToString());
            }
        }

        /// <summary>
        /// Builds two Ability totals from the equipped items: one as they are, and one with the
        /// entry in the selected item's slot replaced by the selected item. Each row then shows the
        /// swapped total against the current total; for example, max HP 1200 against 1150 if the
        /// swap adds 50. If no equipped entry shares the slot, both totals come from the same items
        /// and every pair matches.
        /// </summary>
        void SetInfoCharStatSimple(InventoryData item, SDataItem data)
        {
            // Body
            m_labelBodyTitle.text = Util.LocalizedNameString("MANUFACTUREPARAMETER");

            if (item == null || data == null)
            {
                BodyInfoEmpty();
            }
            else
            {
                // Equipped Ability
                List<InventoryData> _equips = Player.Instance.InvenMgr.GetEquippedItems();
                Ability _ability = AbilityCalculator.GetAbility(_equips, true);

                // Selected Ability
                for (int j = 0; j < _equips.Count; j++)
                {
                    if (_equips[j].item_slot == item.item_slot)
                    {
                        _equips[j] = item;
                    }
                }

                Ability _abiSelect = AbilityCalculator.GetAbility(_equips, true);

                // Max HP, stability and force also depend on the player's level data, looked up by
                // Player.Instance.Level.
                SDataPlayer _ddPlayer = SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);

                float _origin = AbilityCalculator.GetMaxHP(_ddPlayer, _ability);
                float _final = AbilityCalculator.GetMaxHP(_ddPlayer, _abiSelect);

                // HP
                m_infoHp.SetValue((int)_final, (int)_origin);
                // Attack Power
                m_infoAttk.SetValue((int)AbilityCalculator.GetAttackPower(_abiSelect), (int)AbilityCalculator.GetAttackPower(_ability));
                // Defensive Power
                m_infoDef.SetValue((int)AbilityCalculator.GetDefensePower(_abiSelect), (int)AbilityCalculator.GetDefensePower(_ability));
                // Critical Rate
                m_infoCritical.SetValuePer(AbilityCalculator.GetCriticalRate(_abiSelect), AbilityCalculator.GetCriticalRate(_ability));
                // Stability
                m_infoStability.SetValue((int)AbilityCalculator.GetStability(_ddPlayer, _abiSelect), (int)AbilityCalculator.GetStability(_ddPlayer, _ability));
                // Force
                m_infoForce.SetValue((int)AbilityCalculator.GetForce(_ddPlayer, _abiSelect), (int)AbilityCalculator.GetForce(_ddPlayer, _ability));

                // Only weapons show elemental and abnormal power, taken from the weapon data of
                // the selected and equipped items; for other slots those rows are zeroed.
                if ((int)item.item_slot == (int)ItemSlot.Weapons)
                {
                    int _invenSNEq = Player.Instance.InvenMgr.GetEquippedItem((ItemSlot)item.item_slot).item_index;

                    SDataItem _equipData = SystemDataMgr.Instance.ItemMgr.Find(_invenSNEq, false);

                    SetElementPowerValue(m_listEP, data, _equipData, _abiSelect, _ability);
                    SetAbnormalPowerValue(m_listAP, data, _equipData, _abiSelect, _ability);
                }
                else
                {
                    // These loops run up to each enum's Max value, so the lists must hold at least
                    // that many rows.
                    for (int j = 0; j < (int)ElementType.Max; j++)
                    {
                        m_listEP[j].SetValue(0);
                    }
                    for (int j = 0; j < (int)AbnormalType.Max; j++)
                    {
                        m_listAP[j].SetValue(0);
                    }
                }

                // Elemental Resist
                m_infoERFire.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Fire, _abiSelect), (int)AbilityCalculator.GetElementResist(ElementType.Fire, _ability));
                m_infoERWind.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Wind, _abiSelect), (int)AbilityCalculator.GetElementResist(ElementType.Wind, _ability));

                m_infoERLighting.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Electronic, _abiSelect), (int)AbilityCalculator.GetElementResist(ElementType.Electronic, _ability));
                m_infoERDark.SetValue((int)AbilityCalculator.GetElementResist(ElementType.Darkness, _abiSelect), (int)AbilityCalculator.GetElementResist(ElementType.Darkness, _ability));

                // Abnormal Immune
                for (int j = 0; j < (int)AbnormalType.Max; j++)
                {
                    // Row j of m_listAI is read with (AbnormalType)j, so the order in Awake must
                    // follow the enum.
                    m_listAI[j].SetValue((int)AbilityCalculator.GetAbnormalImmune((AbnormalType)j, _abiSelect),
                        (int)AbilityCalculator.GetAbnormalImmune((AbnormalType)j, _ability));
                }

                // Both Ability objects are passed to RefundAbilityVariable only after every row
                // has read them; any new row that reads them must come before these calls.
                AbilityCalculator.RefundAbilityVariable(_ability);
                AbilityCalculator.RefundAbilityVariable(_abiSelect);
            }
        }

        /// <summary>
        /// Compares the selected item's own ability with that of the item currently equipped in the
        /// same slot, ignoring the rest of the character. The title is filled from the name label,
        /// so SetHeadInformation must have run first. HP and abnormal immunity rows are forced to
        /// zero in this view, and the whole body is cleared when the slot has nothing equipped.
        /// </summary>
        void SetInfoItemStatSimple(InventoryData item, SDataItem data)
        {
            // Body
            string _temp = Util.LocalizedContentsString("MANUFACTUREPARAMETER");
            m_labelBodyTitle.text = Util.AppendFormat(_temp, m_labelName.text);

            if (item == null || data == null)
            {
                BodyInfoEmpty();
            }
            else
            {
                // When the selected item is the equipped one, both sides of each pair come from
                // the same item.
                InventoryData _invenEq = Player.Instance.InvenMgr.GetEquippedItem((ItemSlot)item.item_slot);

                // Body
                if (_invenEq != null)
                {
                    Ability _abiSelect = AbilityCalculator.GetItemAbility(item);
                    Ability _abiEquip = AbilityCalculator.GetItemAbility(_invenEq);

                    SDataItem _equipData = SystemDataMgr.Instance.ItemMgr.Find(_invenEq.item_index, false);

                    // HP
                    m_infoHp.SetValue(0); // Insert zero value. (Disable)
                    // Attack Power
                    m_infoAttk.SetValue((int)_abiSelect.AttackPower, (int)_abiEquip.AttackPower);
                    // Defensive Power
                    m_infoDef.SetValue((int)_abiSelect.DefensePower, (int)_abiEquip.DefensePower);
                    // Critical Rate
                    m_infoCritical.SetValuePer(_abiSelect.CriticalRate, _abiEquip.CriticalRate);
                    // Stability
                    m_infoStability.SetValue(_abiSelect.Stability, _abiEquip.Stability);
                    // Force
                    m_infoForce.SetValue(_abiSelect.Force, _abiEquip.Force);

                    // Elemental Power
                    SetElementPowerValue(m_listEP, data, _equipData, _abiSelect, _abiEquip);
                    // Abnormal Power
                    SetAbnormalPowerValue(m_listAP, data, _equipData, _abiSelect, _abiEquip);

                    // Elemental Resist
                    m_infoERFire.SetValue((int)_abiSelect.FireResist, (int)_abiEquip.FireResist);
                    m_infoERWind.SetValue((int)_abiSelect.WindResist, (int)_abiEquip.WindResist);

                    m_infoERLighting.SetValue((int)_abiSelect.ElectronicResist, (int)_abiEquip.ElectronicResist);
                    m_infoERDark.SetValue((int)_abiSelect.DarknessResist, (int)_abiEquip.DarknessResist);

                    // Abnormal Immune
                    for (int j = 0; j < (int)AbnormalType.Max; j++)
                    {
                        m_listAI[j].SetValue(0); // Insert zero value. (Disable)
                    }

                    // Handed back only after the last read, as in the character view.
                    AbilityCalculator.RefundAbilityVariable(_abiSelect);
                    AbilityCalculator.RefundAbilityVariable(_abiEquip);
                }
                else
                {
                    BodyInfoEmpty();
                }
            }
        }

        /// <summary>
        /// Zeroes every body row. The element loop indexes m_listEP and m_listER by ElementType,
        /// and the abnormal loop indexes m_listAP and m_listAI by AbnormalType, so each list needs
        /// as many rows as its enum's Max.
        /// </summary>
        void BodyInfoEmpty()
        {
            // HP
            m_infoHp.SetValue(0);
            // Attack Power
            m_infoAttk.SetValue(0);
            // Defensive Power
            m_infoDef.SetValue(0);
            // Critical Rate
            m_infoCritical.SetValue(0);
            // Stability
            m_infoStability.SetValue(0);
            // Force
            m_infoForce.SetValue(0);

            for (int j = 0; j < (int)ElementType.Max; j++)
            {
                m_listEP[j].SetValue(0);
                m_listER[j].SetValue(0);
            }
            for (int j = 0; j < (int)AbnormalType.Max; j++)
            {
                m_listAP[j].SetValue(0);
                m_listAI[j].SetValue(0);
            }
        }

        /// <summary>
        /// Walks every row and matches its index against the element type of the selected item's
        /// data and of the equipped item's data. Example: selected type at row 1 and equipped type
        /// at row 3 gives row 1 (selected power, 0), row 3 (0, equipped power) and zeros elsewhere.
        /// If both types are at row 1, that row shows both powers. _equipData must be non-null, as
        /// its type is read on every row.
        /// </summary>
        void SetElementPowerValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (j == (int)data.ElementType && j == (int)_equipData.ElementType)
                    list[j].SetValue((int)AbilityCalculator.GetElementPower(sel), (int)AbilityCalculator.GetElementPower(eq));
                else if (j == (int)data.ElementType)
                    list[j].SetValue((int)AbilityCalculator.GetElementPower(sel), 0);
                else if (j == (int)_equipData.ElementType)
                    list[j].SetValue(0, (int)AbilityCalculator.GetElementPower(eq));
                else
                    list[j].SetValue(0);
            }
        }

        /// <summary>
        /// Same row matching as SetElementPowerValue, but on abnormal type and abnormal power
        /// instead of element.
        /// </summary>
        void SetAbnormalPowerValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (j == (int)data.AbnormalType && j == (int)_equipData.AbnormalType)
                    list[j].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), (int)AbilityCalculator.GetAbnormalPower(eq));
                else if (j == (int)data.AbnormalType)
                    list[j].SetValue((int)AbilityCalculator.GetAbnormalPower(sel), 0);
                else if (j == (int)_equipData.AbnormalType)
                    list[j].SetValue(0, (int)AbilityCalculator.GetAbnormalPower(eq));
                else
                    list[j].SetValue(0);
            }
        }

        /// <summary>
        /// Repositions the grid before resetting the scroll view, so the reset and the scrollbar
        /// update see the current layout of the boxes.
        /// </summary>
        void ResetScrollView()
        {
            m_gridInven.Reposition();
            m_scrollInven.ResetPosition();
            m_scrollInven.UpdateScrollbars(false);
        }

        /// <summary>
        /// Comparison for List.Sort that orders descending: higher item_state first, then higher
        /// data Grade, then higher data Index. Example: two items with the same state and grades 3
        /// and 5 put the grade 5 item first, and equal grades fall back to the larger Index first.
        /// Both items need data found by ItemMgr, since Grade is read from each.
        /// </summary>
        protected int SortItemLists(InventoryData x, InventoryData y)
        {
            if (x.item_state == y.item_state)
            {
                SDataItem _x = SystemDataMgr.Instance.ItemMgr.Find(x.item_index, false);
                SDataItem _y = SystemDataMgr.Instance.ItemMgr.Find(y.item_index, false);

                if (_x.Grade == _y.Grade)
                    return -_x.Index.CompareTo(_y.Index);

                return -_x.Grade.CompareTo(_y.Grade);
            }

            return -x.item_state.CompareTo(y.item_state);
        }

        /// <summary>
        /// Rebuilds the grid for m_equipTab. It clears the old boxes, fetches and sorts that slot's
        /// items, instantiates one box per item with its list index as button data, and resets the
        /// scroll view. If the widget's object was inactive, it is activated for the rebuild and
        /// deactivated again at the end.
        /// </summary>
        void CreateItemBox()
        {
            bool _isActive = false;
            if (!m_widget.gameObject.activeSelf)
            {
                m_widget.gameObject.SetActive(true);
                _isActive = true;
            }

            DestroyItemBox();

            // A null or empty list clears the header and body instead of building boxes.
            m_listInvenData = Player.Instance.InvenMgr.GetPartsItems((ItemSlot)m_equipTab);
            if (m_listInvenData == null || m_listInvenData.Count == 0)
            {
                SetHeadInformation(null, null);
                SetInfoItemStatSimple(null, null);
            }
            else
            {
                m_listInvenData.Sort(SortItemLists);

                for (int j = 0; j < m_listInvenData.Count; j++)
                {
                    GameObject _newObj = (GameObject)GameObject.Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity);
                    // Assigning transform.parent keeps the world transform, so the local scale and
                    // rotation are reset afterwards to undo any effect of the grid's own
                    // transform.
                    _newObj.transform.parent = m_gridInven.transform;
                    _newObj.transform.localScale = Vector3.one;
                    _newObj.transform.localRotation = Quaternion.identity;

                    UICom_ItemBox _newItem = _newObj.GetComponent<UICom_ItemBox>();
                    _newItem.m_dragScroll.scrollView = m_scrollInven;
                    // The button data carries the list index that OnSelectItem passes to
                    // SelectItem; RefleshInvenList renumbers it after a removal.
                    _newItem.m_button.data = j;
                    _newItem.m_button.OnEventClick += OnSelectItem;


                    // Dictionary.Add throws on a repeated key, so inven_sn values must be unique
                    // within the tab.
                    m_dicItemBox.Add(m_listInvenData[j].inven_sn, _newItem);

                    _newItem.Init(m_listInvenData[j]);
                    // Only the Consumable tab, the last one, where nothing is equipped, marks its
                    // first box as selected when the list is built.
                    if (m_equipTab == (int)ItemSlot.Consumable && j == 0)
                        _newItem.SetSelect(true);
                }
            }

            ResetScrollView();

            if (_isActive)
                m_widget.gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops the item list and dictionary, then removes every child box. Each box's click
        /// handler is unhooked and its own Destroy called before the object is removed.
        /// </summary>
        void DestroyItemBox()
        {
            if (m_listInvenData != null)
            {
                m_listInvenData.Clear();
                m_listInvenData = null;
            }

            m_dicItemBox.Clear();

            // With no grid there are no boxes to remove, so the scroll reset is skipped too.
            if (m_gridInven == null)
                return;

            // DestroyImmediate removes the child at once, so childCount falls on each pass; a
            // deferred Object.Destroy would leave the count unchanged within this loop and it
            // would never end.
            while (m_gridInven.transform.childCount != 0)
            {
                UICom_ItemBox _box = m_gridInven.transform.GetChild(0).GetComponent<UICom_ItemBox>();

                _box.m_button.OnEventClick -= OnSelectItem;
                _box.Destroy();

                DestroyImmediate(_box.gameObject);
            }

            ResetScrollView();
        }

        #region Implement HUDState
        /// <summary>
        /// Runs once; later calls return at the flag, so the HUD manager and state id from the
        /// first call are kept.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true)
                return;

            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        /// <summary>
        /// Subscribes input and sets the pad prompt for the last used input type. Unless the HUD
        /// manager's current state is the sell popup, it also resets to tab 0, view 0 and the first
        /// entry, then rebuilds the list. Skipping the reset in that case leaves the list,
        /// selection and boxes as CallbackConfirmSell left them.
        /// </summary>
        public override void StateEnable()
        {
            Debug.Log("========== State : " + m_stateName);
            LinkEventControls();

            // Sets the prompt from the last input type now, because device changes that happened
            // before the subscription above reached no handler here.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

            if (m_hudMng.GetCurState() is HUDState_PopupContinueSell == false)
            {
                m_equipTab = 0;
                m_selIndx = 0;
                m_tabNext = 0;

                CreateItemBox();

                CheckNexting();
                CheckSelling();
                CheckEquipping();
            }
        }

        /// <summary>
        /// Undoes LinkEventControls so none of these handlers runs while another state is active.
        /// </summary>
        public override void StateDisable()
        {
            UnLinkEventControls();
        }

        public override void UpdateProcessing()
        {
        }

        /// <summary>
        /// Removes the boxes before the state's own teardown.
        /// </summary>
        public override void Destroy()
        {
            DestroyItemBox();

            HUD_Destroy();
        }
        #endregion

        #region Implement Override
        void HUD_Initialize()
        {
        }

        void HUD_Destroy()
        {
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnLinkEventControls; a handler added
        /// in only one of the two stays attached after StateDisable. Pad action buttons other than
        /// back all go to OnNextScene.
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
            m_btEquip.OnEventClick += OnEquip;
            m_btSell.OnEventClick += OnSell;
            m_btNext.OnEventClick += OnNext;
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
            m_btEquip.OnEventClick -= OnEquip;
            m_btSell.OnEventClick -= OnSell;
            m_btNext.OnEventClick -= OnNext;
        }
        #endregion

        // Button Event
        void OnActionNone(object args)
        {
        }

        void OnNextScene(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
            }
        }

        /// <summary>
        /// Pad path: acts only on the press frame and only while the fade sprite's object is
        /// inactive, and also fires the back FSM's click event. Clicked-button path: skips both
        /// checks. Each path plays the menu's Event_Out animation and returns the HUD to its
        /// previous state; the cast requires the HUD manager to be a HudMainMenuMng.
        /// </summary>
        void OnBack(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                if (m_spriteFade.gameObject.activeSelf == false)
                {
                    m_fsmBack.SendEvent("NGUI / ON CLICK");

                    HudMainMenuMng _hudMng = (HudMainMenuMng)m_hudMng;
                    _hudMng.m_gameMgr.m_fsmAnim.SendEvent("Event_Out");

                    m_hudMng.PrevState();
                }
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                HudMainMenuMng _hudMng = (HudMainMenuMng)m_hudMng;
                _hudMng.m_gameMgr.m_fsmAnim.SendEvent("Event_Out");

                m_hudMng.PrevState();
            }
        }

        /// <summary>
        /// Next stays usable while m_selIndx points inside the list. With no list or an index past
        /// the end, it is dimmed to 25% alpha and its collider disabled; a button without a
        /// BoxCollider is left as it is.
        /// </summary>
        void CheckNexting()
        {
            BoxCollider _boxCollider = m_btNext.GetComponent<BoxCollider>();
            if (_boxCollider != null)
            {
                if (m_listInvenData == null || m_selIndx >= m_listInvenData.Count)
                {
                    m_btNext.widget.alpha = 0.25f;
                    _boxCollider.enabled = false;
                }
                else
                {
                    m_btNext.widget.alpha = 1f;
                    _boxCollider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Same dimming as CheckNexting, with an equipped selection also blocking sale.
        /// </summary>
        void CheckSelling()
        {
            BoxCollider _boxCollider = m_btSell.GetComponent<BoxCollider>();
            if (_boxCollider != null)
            {
                if (m_listInvenData == null || m_selIndx >= m_listInvenData.Count || m_listInvenData[m_selIndx].item_state == InvenState.Equipped)
                {
                    m_btSell.widget.alpha = 0.25f;
                    _boxCollider.enabled = false;
                }
                else
                {
                    m_btSell.widget.alpha = 1f;
                    _boxCollider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, Equip is enabled only for an unequipped
        /// selection whose category is Weapon or Armor.
        /// </summary>
        void CheckEquipping()
        {
            BoxCollider _boxCollider = m_btEquip.GetComponent<BoxCollider>();
            if (_boxCollider != null)
            {
                if (m_listInvenData == null || m_selIndx >= m_listInvenData.Count ||
                      (int)m_listInvenData[m_selIndx].item_category != (int)ItemCategory.Weapon && m_listInvenData[m_selIndx].item_category != ItemCategory.Armor ||
                       m_listInvenData[m_selIndx].item_state == InvenState.Equipped)
                {
                    m_btEquip.widget.alpha = 0.25f;
                    _boxCollider.enabled = false;
                }
                else
                {
                    m_btEquip.widget.alpha = 1f;
                    _boxCollider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Ignores indices past the end of the list. Otherwise it records the selection, refreshes
        /// the detail panel, points the slot selector FSM at the box, clears the box's mark and
        /// rechecks the buttons.
        /// </summary>
        void SelectItem(int index)
        {
            // 보유 아이템에만 정보 보여줘야함.
            if (index >= m_listInvenData.Count)
                return;

            m_selIndx = index;

            long _sn = m_listInvenData[m_selIndx].inven_sn;

            SetItemInformation(m_listInvenData[m_selIndx]);

            // [FSM variable] 슬롯 뽑기 판넬 (Invalidate Effect)
            m_fsmSlotSelector.FsmVariables.GetFsmGameObject("prevItem").Value = m_dicItemBox[_sn].gameObject;

            // 새로 획득한 아이템 표시
            m_dicItemBox[_sn].SetMark(false);

            CheckNexting();
            CheckSelling();
            CheckEquipping();
        }

        /// <summary>
        /// Clicks reach here from item boxes, whose button data is the list index; the pad branch
        /// does nothing.
        /// </summary>
        void OnSelectItem(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                SelectItem((int)_event.data);
            }
        }

        /// <summary>
        /// Moves one tab left, rebuilds the list for it and rechecks the buttons. m_selIndx is not
        /// reset here, so the Check methods judge the carried-over index against the new tab's
        /// list.
        /// </summary>
        void LeftMenu()
        {
            m_equipTab--;
            // Tabs wrap around between slot 0 and ItemSlot.Consumable, which assumes the slot
            // values in between are contiguous.
            if (m_equipTab < 0) m_equipTab = (int)ItemSlot.Consumable;

            CreateItemBox();

            CheckNexting();
            CheckSelling();
            CheckEquipping();
        }

        /// <summary>
        /// Pad input counts only on its press frame, while a clicked button always moves the tab;
        /// the other button handlers follow the same two-branch pattern.
        /// </summary>
        void OnMenuLeft(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                LeftMenu();
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                LeftMenu();
            }
        }

        /// <summary>
        /// Moves one tab right, so from ItemSlot.Consumable it goes to 0, then rebuilds and
        /// rechecks as LeftMenu does.
        /// </summary>
        void RightMenu()
        {
            m_equipTab++;
            // Wraps back to slot 0 after Consumable.
            if (m_equipTab > (int)ItemSlot.Consumable) m_equipTab = 0;

            CreateItemBox();

            CheckNexting();
            CheckSelling();
            CheckEquipping();
        }

        void OnMenuRight(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                RightMenu();
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                RightMenu();
            }
        }

        /// <summary>
        /// Moves the equipped mark from the item now equipped in the selected item's slot to the
        /// selection, then equips it and refreshes the panel and buttons. After that it writes the
        /// inventory, saves and respawns the player. Both serial numbers are looked up in
        /// m_dicItemBox, so the slot must already have an equipped item listed in the current tab.
        /// </summary>
        void EquipItem()
        {
            long _sn = m_listInvenData[m_selIndx].inven_sn;
            // Read before Equip runs, while the slot still reports the item being replaced.
            long _prev = Player.Instance.InvenMgr.GetEquippedItem((ItemSlot)m_listInvenData[m_selIndx].item_slot).inven_sn;

            m_dicItemBox[_prev].SetEquipped(false);
            m_dicItemBox[_sn].SetEquipped(true);

            Player.Instance.InvenMgr.Equip(m_listInvenData[m_selIndx]);

            SetItemInformation(m_listInvenData[m_selIndx]);

            CheckNexting();
            CheckSelling();
            CheckEquipping();

            Player.Instance.WriteInventory();
            Player.Instance.SaveData();

            HudMainMenuMng _hudMng = (HudMainMenuMng)m_hudMng;
            _hudMng.m_gameMgr.RespawnPlayer();
        }

        void OnEquip(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                EquipItem();
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                EquipItem();
            }
        }

        /// <summary>
        /// Passes the selected item and CallbackConfirmSell to the popup, then switches to it; the
        /// popup calls back with the number to sell.
        /// </summary>
        void OpenSell()
        {
            m_statePopSell.SetItem(m_listInvenData[m_selIndx], CallbackConfirmSell);
            m_hudMng.NextState("PopupContinueSell");
        }

        /// <summary>
        /// Receives the count sold and keeps the rest; for example, 5 held and 2 sold leaves 3,
        /// shown on the box and in the panel. Selling all removes the box and the list entry and
        /// renumbers the rest. Either way, currency and inventory are written and saved, the menu
        /// currency display is updated and a sell particle is played. The view resets to 0 first,
        /// so the refreshed panel uses the item-stat view.
        /// </summary>
        void CallbackConfirmSell(int count)
        {
            m_tabNext = 0;

            int _count = m_listInvenData[m_selIndx].item_count - count;
            Player.Instance.InvenMgr.ChangeInvenCount(m_listInvenData[m_selIndx], _count);

            UICom_ItemBox _box = m_dicItemBox[m_listInvenData[m_selIndx].inven_sn];

            _box.SetCount(_count);

            // zero all
            if (_count == 0)
            {
                // Unhooked before the box is destroyed so the click event no longer refers to this
                // handler.
                _box.m_button.OnEventClick -= OnSelectItem;

                _box.Destroy();
                // The key is removed while m_selIndx still points at the sold item; after RemoveAt
                // the same index names the next item.
                m_dicItemBox.Remove(m_listInvenData[m_selIndx].inven_sn);

                m_listInvenData.RemoveAt(m_selIndx);

                DestroyImmediate(_box.gameObject);

                // Renumbers the remaining boxes' button data and moves the selection to the first
                // entry.
                RefleshInvenList();

                CheckNexting();
                CheckSelling();
                CheckEquipping();
            }
            else
            {
                // select flicking for status.
                SetItemInformation(m_listInvenData[m_selIndx]);
            }

            Player.Instance.WriteCurrency();
            Player.Instance.WriteInventory();
            Player.Instance.SaveData();

            HudMainMenuMng _hudMng = (HudMainMenuMng)m_hudMng;
            _hudMng.SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);

            Util.PlayParticle("Particle/UI/UI_A2_Sell_01", _hudMng.m_trsEffect);
        }

        /// <summary>
        /// After a removal, lays out the grid again, then either clears the panel for an empty list
        /// or writes each box's new index into its button data. For example, removing index 2 of 5
        /// turns old indices 3 and 4 into 2 and 3. The selection returns to index 0 and that box is
        /// marked selected.
        /// </summary>
        void RefleshInvenList()
        {
            m_gridInven.Reposition();

            if (m_listInvenData == null || m_listInvenData.Count == 0)
            {
                SetHeadInformation(null, null);
                SetInfoItemStatSimple(null, null);
            }
            else
            {
                for (int j = 0; j < m_listInvenData.Count; j++)
                {
                    m_dicItemBox[m_listInvenData[j].inven_sn].m_button.data = j;
                }

                m_selIndx = 0;
                m_dicItemBox[m_listInvenData[m_selIndx].inven_sn].SetSelect(true);
            }
        }

        void OnSell(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                OpenSell();
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                OpenSell();
            }
        }

        /// <summary>
        /// Toggles m_tabNext between 0 and 1 and redraws the selected item's panel when the list
        /// has entries.
        /// </summary>
        void NextTab()
        {
            m_tabNext++;
            if (m_tabNext > 1) m_tabNext = 0;

            if (m_listInvenData != null && m_listInvenData.Count > 0)
            {
                SetItemInformation(m_listInvenData[m_selIndx]);
            }
        }

        void OnNext(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null && pa.WasPressed)
            {
                NextTab();
            }

            HUDEventControl _event = args as HUDEventControl;
            if (_event != null)
            {
                NextTab();
            }
        }

        /// <summary>
        /// Event_ConfirmOn is sent only for a device binding whose active device is named neither
        /// "Touch Input Device" nor "None". None, mouse and other binding types get
        /// Event_ConfirmOff. Nothing is sent when the HUD manager has no pad FSM.
        /// </summary>
        void OnChangedDevice(InControl.BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null)
                return;

            if (bindType == InControl.BindingSourceType.None ||
                   bindType == InControl.BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == InControl.BindingSourceType.DeviceBindingSource)
            {
                // 컨트롤러 연결해 두고, 사용 중
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                   m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                        m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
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
