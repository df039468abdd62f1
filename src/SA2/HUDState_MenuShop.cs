/*
 * Runs a shop screen inside the HUD state machine. CreateItemBox turns a list of market entries
 * into clickable item boxes. Clicking a box calls SelectItem, which records m_selIndx, resets
 * m_tabNext and redraws the header and the description or stat panel through SetItemInformation.
 * The Next button cycles m_tabNext through that entry's reward items. Buy opens a confirmation
 * popup whose callback grants the rewards, deducts the price and saves the player. StateEnable and
 * StateDisable attach and detach every input handler as a matched pair, and subclasses fill
 * m_listMarket and set m_tabShop before any of this runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InControl;

namespace SA2
{
    public class HUDState_MenuShop : HUDState
    {
        [Space(10f)]
        public UISprite m_spriteFade;

        [Space(10f)]
        [Header("Resources")]
        public GameObject m_resItemBox;

        [Space(10f)]
        [Header("Scrolls")]
        public UIScrollView m_scrollInven;
        public UIGrid m_gridInven;

        [Space(10f)]
        public HUDEventControlButton m_btBack;
        public HUDEventControlButton m_btBuy;
        public HUDEventControlButton m_btNext;

        [Space(10f)]
        public UILabel m_labelDescription;
        public UIWidget m_widgetStat;
        public UILabel m_labelStatTitle;

        [Header("HeadInfo")]
        [Space(10f)]
        public UISprite m_spriteIcon;
        public UILabel m_labelName;
        public UILabel m_labelPrice;
        public UISprite m_spritePrice;

        [Header("Default Info")]
        [Space(10f)]
        public UICom_InfoAbilitySimple m_infoHp;
        public UICom_InfoAbilitySimple m_infoAttk;
        public UICom_InfoAbilitySimple m_infoDef;
        public UICom_InfoAbilitySimple m_infoCritical;
        public UICom_InfoAbilitySimple m_infoStability;
        public UICom_InfoAbilitySimple m_infoForce;

        [Header("Elemental Power")]
        [Space(10f)]
        public UICom_InfoAbilitySimple m_infoEPFire;
        public UICom_InfoAbilitySimple m_infoEPWind;
        public UICom_InfoAbilitySimple m_infoEPLighting;
        public UICom_InfoAbilitySimple m_infoEPDark;

        [Space(10f)]
        [Header("Elemental Resist")]
        public UICom_InfoAbilitySimple m_infoERFire;
        public UICom_InfoAbilitySimple m_infoERWind;
        public UICom_InfoAbilitySimple m_infoERLighting;
        public UICom_InfoAbilitySimple m_infoERDark;

        [Space(10f)]
        [Header("Abnormal Power")]
        public UICom_InfoAbilitySimple m_infoAPStun;
        public UICom_InfoAbilitySimple m_infoAPExplosion;
        public UICom_InfoAbilitySimple m_infoAPPoison;
        public UICom_InfoAbilitySimple m_infoAPWeak;

        [Header("Abnormal Immune")]
        [Space(10f)]
        public UICom_InfoAbilitySimple m_infoAIStun;
        public UICom_InfoAbilitySimple m_infoAIExplosion;
        public UICom_InfoAbilitySimple m_infoAIPoison;
        public UICom_InfoAbilitySimple m_infoAIWeak;

        [Space(10f)]
        [Header("FSMs")]
        public PlayMakerFSM m_fsmSlotSelector;
        public PlayMakerFSM m_fsmBack;

        [Header("States")]
        [Space(10f)]
        public HUDState_PopupContinue m_statePopup;

        /// <summary>
        /// Filled in Awake in fire, wind, lightning, dark order; SetElementPowerValue compares each
        /// list position with (int)ElementType, so this order must follow that enum.
        /// </summary>
        private List<UICom_InfoAbilitySimple> m_listEP = new List<UICom_InfoAbilitySimple>();
        private List<UICom_InfoAbilitySimple> m_listER = new List<UICom_InfoAbilitySimple>();
        /// <summary>
        /// Filled in stun, explosion, poison, weak order; SetAbnormalPowerValue compares each
        /// position with (int)AbnormalType, so the order must match that enum.
        /// </summary>
        private List<UICom_InfoAbilitySimple> m_listAP = new List<UICom_InfoAbilitySimple>();
        private List<UICom_InfoAbilitySimple> m_listAI = new List<UICom_InfoAbilitySimple>();

        /// <summary>
        /// Maps each market entry's Index to its on-screen box so SelectItem can hand that box's
        /// GameObject to the slot selector FSM; rebuilt by CreateItemBox and emptied by
        /// DestroyItemBox.
        /// </summary>
        private Dictionary<int, UICom_ItemBox> m_dicItemBox = new Dictionary<int, UICom_ItemBox>();
        /// <summary>
        /// Entries currently shown; m_selIndx indexes into it, and DestroyItemBox clears the list
        /// object in place before dropping it.
        /// </summary>
        protected List<SDataMarket> m_listMarket;

        /// <summary>
        /// Shop category set by a subclass before CreateItemBox; value 2 forces the description
        /// view and disables Next, and value 3 changes which panel tab 0 shows for single-reward
        /// entries.
        /// </summary>
        protected int m_tabShop = -1;
        protected int m_selIndx = 0;
        /// <summary>
        /// Tab 0 shows the text description for multi-reward entries; tab k shows the stats of
        /// reward item k-1, and NextTab cycles it from 0 up to the reward count.
        /// </summary>
        protected int m_tabNext = 0;

        public HUDState_MenuShop()
        {
            
        }

        /// <summary>
        /// Gathers the per-type stat widgets into lists so the display code can address them by
        /// enum index rather than by field name.
        /// </summary>
        protected virtual void Awake()
        {
            m_stateName = "MenuShop";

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
        /// The m_bInitialize guard makes repeated calls no-ops, so the first call's manager and
        /// state id stay in effect.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize)
                return;
            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        public override void StateEnable()
        {
            Debug.Log("========== State : " + m_stateName);

            LinkEventControls();

            // Applies the pad confirm prompt for the device used last, so the prompt is right on
            // entry without waiting for a device-change event.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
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
            HUD_Destroy();
        }

        void HUD_Initialize()
        {

        }

        void HUD_Destroy()
        {

        }

        /// <summary>
        /// Every subscription here has a matching removal in UnLinkEventControls; if a line is
        /// added to one and not the other, the handler fires once more on each later entry into
        /// this state.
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
            m_btBuy.OnEventClick += OnBuy;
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
            m_btBuy.OnEventClick -= OnBuy;
            m_btNext.OnEventClick -= OnNext;
        }

        void OnActionNone(object args)
        {

        }

        void OnNextScene(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {

                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {

            }
        }

        /// <summary>
        /// A pad or keyboard press goes back only while m_spriteFade is hidden and also plays the
        /// back button's click through m_fsmBack. A button click skips both, and either path plays
        /// the main menu's out animation before PrevState; m_hudMng must be a HudMainMenuMng for
        /// either path.
        /// </summary>
        void OnBack(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed && m_spriteFade.gameObject.activeSelf == false)
                {
                    m_fsmBack.SendEvent("NGUI / ON CLICK");

                    HudMainMenuMng hudMainMenuMng = m_hudMng as HudMainMenuMng;
                    hudMainMenuMng.m_gameMgr.m_fsmAnim.SendEvent("Event_Out");
                    m_hudMng.PrevState();
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                HudMainMenuMng hudMainMenuMng = m_hudMng as HudMainMenuMng;
                hudMainMenuMng.m_gameMgr.m_fsmAnim.SendEvent("Event_Out");

                m_hudMng.PrevState();
            }
        }

        /// <summary>
        /// Exits quietly when nothing is listed or m_selIndx is past the end. Otherwise it builds a
        /// localized message with the item name and hands CallbackConfirmBuy to the popup, which
        /// calls it only if the player confirms.
        /// </summary>
        protected virtual void OpenBuy()
        {
            if (m_listMarket == null || m_listMarket.Count == 0)
                return;
            if (m_selIndx >= m_listMarket.Count)
                return;

            string title = Util.LocalizedNameString("BUYITEM");
            string message = Util.LocalizedContentsString("BUYITEM");
            string name = Util.LocalizedNameString(m_listMarket[m_selIndx].Localize);
            message = Util.AppendFormat(message, name);

            m_statePopup.SetInit(title, message, CallbackConfirmBuy);
            m_hudMng.NextState("PopupContinue");
        }

        /// <summary>
        /// Runs after confirmation and reads m_selIndx at that moment. Each reward item is added to
        /// the inventory, the price is deducted once, and then contents, inventory and currency are
        /// written and saved before the header currency display is refreshed.
        /// </summary>
        protected virtual void CallbackConfirmBuy()
        {
            SDataMarket data = m_listMarket[m_selIndx];
            List<RewardItemInfo> list = data.RewardItems.items;
            Dictionary<object, Player.ContentsMng.ContentInfo> dicContentsMarket = Player.Instance.ManagerContents.GetContentsDictionary(ContentType.Market);

            for (int i = 0; i < list.Count; i++)
            {
                // 아이템 획득
                Player.Instance.InvenMgr.Generate(list[i].index, list[i].count);

                // 마트 카운팅 제한 관리
                if (dicContentsMarket.ContainsKey(data.Index) && dicContentsMarket[data.Index].count > 0)
                {
                    // The limit check sits inside the per-reward loop, so the remaining count
                    // drops once per reward item: an entry with 2 rewards and a count of 2 reaches
                    // 0 in one purchase, which also resets m_selIndx.
                    dicContentsMarket[data.Index].count--;
                    if (dicContentsMarket[data.Index].count <= 0)
                    {
                        m_selIndx = 0; // 구입 갯수가 허용 수치를 다 사용했을 경우
                    }
                }
            }

            ConsumePrice(data);


            Player.Instance.WriteContents();
            Player.Instance.WriteInventory();
            Player.Instance.WriteCurrency();
            Player.Instance.SaveData();

            HudMainMenuMng hudMain = m_hudMng as HudMainMenuMng;
            hudMain.SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
        }

        /// <summary>
        /// Both a pad press and a click of m_btBuy funnel into OpenBuy; its own guards cover an
        /// empty list.
        /// </summary>
        void OnBuy(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                     OpenBuy();
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                OpenBuy();
            }
        }

        /// <summary>
        /// Does nothing for tab 2 or an empty list. With 2 reward items, maxTab is 2 and m_tabNext
        /// goes 0, 1, 2, 0, redrawing the panel each time.
        /// </summary>
        void NextTab()
        {
            if (m_tabShop == 2)
                return;

            if (m_listMarket == null || m_listMarket.Count <= 0)
                return;

            SDataMarket selectMarket = m_listMarket[m_selIndx];
            int maxTab = selectMarket.RewardItems.items.Count;

            m_tabNext = m_tabNext + 1;
            if (m_tabNext > maxTab)
                m_tabNext = 0;

            SetItemInformation(selectMarket);
        }

        void OnNext(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                    NextTab();
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                NextTab();
            }
        }

        /// <summary>
        /// Ignores indexes past the end of m_listMarket. Otherwise it selects the entry, returns to
        /// tab 0, moves the slot selector to the entry's box and re-evaluates both button states.
        /// </summary>
        protected virtual void SelectItem(int index)
        {
            if (index >= m_listMarket.Count)
                return;
            m_selIndx = index;
            m_tabNext = 0;
            SetItemInformation(m_listMarket[m_selIndx]);

            // SlotSelector 위치 이동
            m_fsmSlotSelector.FsmVariables.GetFsmGameObject("prevItem").Value = m_dicItemBox[m_listMarket[m_selIndx].Index].gameObject;

            CheckNexting();
            CheckBuying();
        }

        /// <summary>
        /// Button clicks carry the box's list position as data, set by CreateItemBox, and this
        /// casts it back to int for SelectItem.
        /// </summary>
        void OnSelectItem(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {

                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
                SelectItem((int) ec.data);
            }
        }

        /// <summary>
        /// Picks between the text description and the stat comparison. Tab 2, or an entry with no
        /// rewards, always shows text. Multi-reward entries show text on tab 0 and the stats of
        /// reward m_tabNext-1 otherwise. Single-reward entries show stats on tab 0 unless the shop
        /// is tab 3, where tab 0 shows text and tab 1 shows the stats.
        /// </summary>
        void SetItemInformation(SDataMarket data)
        {
            SetHeadInformation(data);

            if(m_tabShop == 2 || data.RewardItems.items == null || data.RewardItems.items.Count <= 0)
            {
                // set contents
                m_labelDescription.gameObject.SetActive(true);
                m_labelDescription.text = Util.LocalizedContentsString(data.Localize);

                // set stat info
                m_widgetStat.gameObject.SetActive(false);
            }
            else if(data.RewardItems.items.Count > 1) // 2개 이상
            {
                if (m_tabNext == 0)
                {
                    // set contents
                    m_labelDescription.gameObject.SetActive(true);
                    string text = Util.AppendString(Util.LocalizedContentsString(data.Localize), "\n\n", Util.LocalizedTooltipString(data.Localize));
                    m_labelDescription.text = text;

                    // set stat info
                    m_widgetStat.gameObject.SetActive(false);
                }
                else
                {
                    int idx = data.RewardItems.items[m_tabNext - 1].index;
                    SDataItem iData = SystemDataMgr.Instance.ItemMgr.Find(idx);

                    // set contents
                    m_labelDescription.gameObject.SetActive(false);

                    // set stat info
                    m_widgetStat.gameObject.SetActive(true);
                    SetInfoItemStatSimple(iData);
                }
            }
            else
            {
                if(m_tabNext == 0 && m_tabShop != 3)
                {
                    int idx = data.RewardItems.items[0].index;
                    SDataItem iData = SystemDataMgr.Instance.ItemMgr.Find(idx);

                    // set contents
                    m_labelDescription.gameObject.SetActive(false);

                    // set stat info
                    m_widgetStat.gameObject.SetActive(true);
                    SetInfoItemStatSimple(iData);
                }
                else if(m_tabNext == 0)
                {
                    // set contents
                    m_labelDescription.gameObject.SetActive(true);
                    string text = Util.AppendString(Util.LocalizedContentsString(data.Localize), "\n\n", Util.LocalizedTooltipString(data.Localize));
                    m_labelDescription.text = text;

                    // set stat info
                    m_widgetStat.gameObject.SetActive(false);
                }
                else
                {
                    int idx = data.RewardItems.items[0].index;
                    SDataItem iData = SystemDataMgr.Instance.ItemMgr.Find(idx);

                    // set contents
                    m_labelDescription.gameObject.SetActive(false);

                    // set stat info
                    m_widgetStat.gameObject.SetActive(true);
                    SetInfoItemStatSimple(iData);
                }
            }
        }

        /// <summary>
        /// A null entry blanks the header and shows a price of "0". In-app entries use the store's
        /// localized price string. Other entries turn the price red when it exceeds what the player
        /// owns of that currency, and boss-shop entries also show the owned amount, for example
        /// price 5 with 3 owned renders as 5(3) in red.
        /// </summary>
        void SetHeadInformation(SDataMarket data)
        {
            if (data == null)
            {
                m_spriteIcon.spriteName = string.Empty;
                m_labelName.text = string.Empty;
                m_labelPrice.text = "0";
                m_spritePrice.spriteName = string.Empty;
            }
            else
            {
                m_spriteIcon.spriteName = data.Icon;
                m_labelName.text = Util.LocalizedNameString(data.Localize);

                if(data.Type == ShopType.InApp)
                {
                    m_labelPrice.text = InAppPurchaseMgr.GetLocalizedPrice(data.Index);
                }
                else
                {
                    int owned = GetConsumeOwned(data);
                    Color priceColor = Color.white;
                    if (data.CurrencyAmount > owned)
                    {
                        priceColor = Util.redColor;
                    }
                    if (data.Type == ShopType.Boss)
                    {
                        m_labelPrice.text = Util.ColorMarkup(priceColor, Util.AppendFormat("{0}({1})", data.CurrencyAmount, owned));
                    }
                    else
                    {
                        m_labelPrice.text = Util.ColorMarkup(priceColor, data.CurrencyAmount.ToString());
                    }
                }

                // If the currency item is not found, the price sprite stays visible with no sprite
                // name; in-app entries hide it, and the rest show the currency item's icon.
                SDataItem dataPriceItem = SystemDataMgr.Instance.ItemMgr.Find(data.CurrencyIndex);
                if (dataPriceItem == null)
                {
                    m_spritePrice.gameObject.SetActive(true);
                    m_spritePrice.spriteName = string.Empty;
                }
                else
                {
                    if(data.Type == ShopType.InApp)
                    {
                        m_spritePrice.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_spritePrice.gameObject.SetActive(true);
                        m_spritePrice.spriteName = dataPriceItem.IconName;
                    }
                }
            }
        }

        /// <summary>
        /// Zeroes every stat row and shows the stat panel in place of the description, so callers
        /// that fall back to it always end with the stat widget visible.
        /// </summary>
        void BodyInfoEmpty()
        {
            m_infoHp.SetValue(0);
            m_infoAttk.SetValue(0);
            m_infoDef.SetValue(0);
            m_infoCritical.SetValue(0);
            m_infoStability.SetValue(0);
            m_infoForce.SetValue(0);

            for (int i = 0; i < 4; i++)
            {
                m_listEP[i].SetValue(0);
                m_listER[i].SetValue(0);
            }

            for (int i = 0; i < 4; i++) {             
                m_listAP[i].SetValue(0);
                m_listAI[i].SetValue(0);
            }

            m_widgetStat.gameObject.SetActive(true);
            m_labelDescription.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the rows for the two items' element types get values, and each side shows zero on
        /// the row that is not its own type. For example, a selected item of type 1 and an equipped
        /// item of type 3 give row 1 (sel, 0), row 3 (0, eq) and zero elsewhere; equal types share
        /// one row with both values.
        /// </summary>
        void SetElementPowerValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i == (int)data.ElementType && i == (int)_equipData.ElementType)
                {
                    list[i].SetValue(
                        (int)AbilityCalculator.GetElementPower(sel),
                        (int)AbilityCalculator.GetElementPower(eq));
                }
                else if (i == (int)data.ElementType)
                {
                    list[i].SetValue(
                        (int)AbilityCalculator.GetElementPower(sel),
                        0);
                }
                else if (i == (int)_equipData.ElementType)
                {
                    list[i].SetValue(
                        0,
                        (int)AbilityCalculator.GetElementPower(eq));
                }
                else
                {
                    list[i].SetValue(0);
                }
            }
        }

        /// <summary>
        /// Same row-by-type placement as SetElementPowerValue, using AbnormalType and the abnormal
        /// power of each ability.
        /// </summary>
        void SetAbnormalPowerValue(List<UICom_InfoAbilitySimple> list, SDataItem data, SDataItem _equipData, Ability sel, Ability eq)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i == (int)data.AbnormalType && i == (int)_equipData.AbnormalType)
                {
                    list[i].SetValue(
                        (int)AbilityCalculator.GetAbnormalPower(sel),
                        (int)AbilityCalculator.GetAbnormalPower(eq));
                }
                else if (i == (int)data.AbnormalType)
                {
                    list[i].SetValue(
                        (int)AbilityCalculator.GetAbnormalPower(sel),
                        0);
                }
                else if (i == (int)_equipData.AbnormalType)
                {
                    list[i].SetValue(
                        0,
                        (int)AbilityCalculator.GetAbnormalPower(eq));
                }
                else
                {
                    list[i].SetValue(0);
                }
            }
        }

        /// <summary>
        /// A null item clears the title and zeroes every stat. Otherwise it compares the item with
        /// whatever is equipped in the slot for its type; if that slot is empty, every row is
        /// zeroed.
        /// </summary>
        void SetInfoItemStatSimple(SDataItem item)
        {
            if(item == null)
            {
                m_labelStatTitle.text = string.Empty;
                BodyInfoEmpty();
                return;
            }

            string name = Util.LocalizedNameString(item.Localize);
            string manufacture = Util.LocalizedContentsString("MANUFACTUREPARAMETER");
            m_labelStatTitle.text = Util.AppendFormat(manufacture, name);

            ItemSlot slot = Player.Instance.InvenMgr.GetEquipSlot(item.Type);
            InventoryData _currentData = Player.Instance.InvenMgr.GetEquippedItem(slot);

            if (_currentData != null)
            {
                Ability _ability = AbilityCalculator.GetItemAbility(_currentData);
                SDataItem _data = SystemDataMgr.Instance.ItemMgr.Find(_currentData.item_index);

                m_infoHp.SetValue(0);
                m_infoAttk.SetValue((int)item.Ability.AttackPower, (int)_ability.AttackPower);
                m_infoDef.SetValue((int)item.Ability.DefensePower, (int)_ability.DefensePower);
                // Critical rate goes through SetValuePer, while the other rows use SetValue.
                m_infoCritical.SetValuePer(item.Ability.CriticalRate, _ability.CriticalRate);
                m_infoStability.SetValue(item.Ability.Stability, _ability.Stability);
                m_infoForce.SetValue(item.Ability.Force, _ability.Force);

                // 원소력
                SetElementPowerValue(m_listEP, item, _data, item.Ability, _ability);

                // Resistances below are set field by field instead of through m_listER, and
                // abnormal immunity is always shown as zero.
                SetAbnormalPowerValue(m_listAP, item, _data, item.Ability, _ability);

                // 원소내성
                m_infoERFire.SetValue((int)item.Ability.FireResist, (int)_ability.FireResist);
                m_infoERWind.SetValue((int)item.Ability.WindResist, (int)_ability.WindResist);
                m_infoERLighting.SetValue((int)item.Ability.ElectronicResist, (int)_ability.ElectronicResist);
                m_infoERDark.SetValue((int)item.Ability.DarknessResist, (int)_ability.DarknessResist);

                // 이상 면역
                for (int i = 0; i < 4; i++)
                {
                    m_listAI[i].SetValue(0);
                }

                // Hands the computed Ability back to AbilityCalculator; it is called after the
                // last read of _ability in this method.
                AbilityCalculator.RefundAbilityVariable(_ability);
            }
            else
            {
                BodyInfoEmpty();
            }
        }

        /// <summary>
        /// If the state's root widget is inactive, it is switched on for the rebuild and switched
        /// off again afterwards, so the boxes are created and the grid is repositioned under an
        /// active hierarchy.
        /// </summary>
        protected void CreateItemBox(List<SDataMarket> list, bool bSelcted = false)
        {
            bool isActive = false;
            if(m_widget.gameObject.activeSelf == false)
            {
                m_widget.gameObject.SetActive(true);
                isActive = true;
            }

            // Clearing first also empties the previous m_listMarket object in place, so the list
            // passed in must not be that same object.
            DestroyItemBox();

            m_listMarket = list;

            if (m_listMarket == null || m_listMarket.Count == 0)
            {
                SetHeadInformation(null);
                SetInfoItemStatSimple(null);
            }
            else
            {
                for (int i = 0; i < m_listMarket.Count; i++)
                {
                    // Each box is parented under the grid with unit scale and no rotation so the
                    // grid controls its layout. Its button data is its list position, and it is
                    // keyed in m_dicItemBox by market Index; Dictionary.Add throws if two entries
                    // share an Index.
                    GameObject boxObj = (GameObject)GameObject.Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity);
                    boxObj.transform.parent = m_gridInven.transform;
                    boxObj.transform.localScale = Vector3.one;
                    boxObj.transform.localRotation = Quaternion.identity;

                    UICom_ItemBox _box = boxObj.GetComponent<UICom_ItemBox>();
                    _box.m_dragScroll.scrollView = m_scrollInven;
                    _box.m_button.data = i;
                    _box.m_button.OnEventClick += OnSelectItem;
                    m_dicItemBox.Add(m_listMarket[i].Index, _box);
                    _box.Init(m_listMarket[i]);

                    // Without bSelcted the first box is highlighted; with it, the box at the
                    // current m_selIndx is highlighted. Neither branch changes m_selIndx.
                    if(i == 0 && bSelcted == false)
                    {
                        _box.SetSelect(true);
                    }

                    if(bSelcted && m_selIndx == i)
                    {
                        _box.SetSelect(true);
                    }
                }
            }

            ResetScrollView();

            if(isActive)
            {
                m_widget.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unhooks and destroys every box under the grid. DestroyImmediate is what lets the
        /// childCount loop end, because each call removes the child at once.
        /// </summary>
        void DestroyItemBox()
        {
            if(m_listMarket != null)
            {
                m_listMarket.Clear();
                m_listMarket = null;
            }
            
            m_dicItemBox.Clear();

            if (m_gridInven == null)
                return;

            while (m_gridInven.transform.childCount != 0)
            {
                UICom_ItemBox _box = m_gridInven.transform.GetChild(0).GetComponent<UICom_ItemBox>();
                _box.m_button.OnEventClick -= OnSelectItem;
                _box.Destroy();
                GameObject.DestroyImmediate(_box.gameObject);
            }

            ResetScrollView();
        }

        /// <summary>
        /// Called after every rebuild or teardown so the grid re-lays its children and the scroll
        /// view and scrollbars return to the start.
        /// </summary>
        void ResetScrollView()
        {
            m_gridInven.Reposition();
            m_scrollInven.ResetPosition();
            m_scrollInven.UpdateScrollbars(false);
        }

        /// <summary>
        /// Next is dimmed to 25% alpha and its collider disabled when there is no valid selection,
        /// the shop tab is 2, or tab 0 or 1 shows an entry with exactly one reward. Other tabs keep
        /// it enabled so single rewards can still switch between text and stats.
        /// </summary>
        protected void CheckNexting()
        {
            BoxCollider box = m_btNext.GetComponent<BoxCollider>();
            if (box != null)
            {
                if(m_listMarket == null ||
                    m_selIndx >= m_listMarket.Count ||
                    m_tabShop == 2 || (
                    (m_tabShop == 0 || m_tabShop == 1) &&m_listMarket[m_selIndx].RewardItems.items.Count == 1))
                {
                    m_btNext.widget.alpha = 0.25f;
                    box.enabled = false;
                }
                else
                {
                    m_btNext.widget.alpha = 1.0f;
                    box.enabled = true;
                }
            }
        }

        /// <summary>
        /// Buy is dimmed and made unclickable unless the selected entry passes IsConsume; this is
        /// the only affordability check before the purchase popup.
        /// </summary>
        protected void CheckBuying()
        {
            BoxCollider box = m_btBuy.GetComponent<BoxCollider>();
            if (box != null)
            {
                if (m_listMarket == null ||
                    m_selIndx >= m_listMarket.Count ||
                    IsConsume(m_listMarket[m_selIndx]) == false)
                {
                    m_btBuy.widget.alpha = 0.25f;
                    box.enabled = false;
                }
                else
                {
                    m_btBuy.widget.alpha = 1.0f;
                    box.enabled = true;
                }
            }
        }

        /// <summary>
        /// Returns how much of the entry's price currency the player holds: coins for Gold, memory
        /// shards for MemoryShard, or the inventory count of that currency item for BossSoul; any
        /// other type, or a missing item, yields 0.
        /// </summary>
        int GetConsumeOwned(SDataMarket data)
        {
            if (data == null)
                return 0;

            SDataItem here = SystemDataMgr.Instance.ItemMgr.Find(data.CurrencyIndex);
            if (here != null)
            {
                switch (here.Type)
                {
                    case ItemType.Gold:
                        return Player.Instance.Coin;
                    case ItemType.MemoryShard:
                        return Player.Instance.Memoryshard;
                    case ItemType.BossSoul:
                        InventoryData find = Player.Instance.InvenMgr.FindItem(data.CurrencyIndex);
                        if (find != null)
                        {
                            return find.item_count;
                        }
                        break;
                }
            }

            return 0;
        }

        /// <summary>
        /// For BossSoul both the player's BossSoul total and the matching inventory stack are
        /// reduced, and the stack is floored at zero: a stack of 8 paying 5 leaves 3, and a stack
        /// of 3 paying 5 leaves 0.
        /// </summary>
        void ConsumePrice(SDataMarket data)
        {
            if (data == null)
                return;

            SDataItem here = SystemDataMgr.Instance.ItemMgr.Find(data.CurrencyIndex);
            if (here != null)
            {
                switch (here.Type)
                {
                    case ItemType.Gold:
                        Player.Instance.Coin -= data.CurrencyAmount;
                        break;
                    case ItemType.MemoryShard:
                        Player.Instance.Memoryshard -= data.CurrencyAmount;
                        break;
                    case ItemType.BossSoul:
                        Player.Instance.BossSoul -= data.CurrencyAmount;

                        InventoryData find = Player.Instance.InvenMgr.FindItem(data.CurrencyIndex);
                        if (find != null)
                        {
                            int value = find.item_count <= data.CurrencyAmount ? 0 : find.item_count - data.CurrencyAmount;
                            Player.Instance.InvenMgr.ChangeInvenCount(find, value);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// In-app entries are always buyable here. For the rest, the player's holding of the price
        /// currency must be at least CurrencyAmount, and a currency type outside the switch counts
        /// as not buyable.
        /// </summary>
        bool IsConsume(SDataMarket data)
        {
            if (data == null)
                return false;

            if(data.Type == ShopType.InApp)
            {
                return true;
            }

            SDataItem dataPriceItem = SystemDataMgr.Instance.ItemMgr.Find(data.CurrencyIndex);
            if (dataPriceItem != null)
            {
                switch (dataPriceItem.Type)
                {
                    case ItemType.Gold:
                        if (Player.Instance.Coin < data.CurrencyAmount)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    case ItemType.MemoryShard:
                        if (Player.Instance.Memoryshard < data.CurrencyAmount)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    case ItemType.BossSoul:
                        InventoryData find = Player.Instance.InvenMgr.FindItem(data.CurrencyIndex);
                        if(find != null)
                        {
                            if(find.item_count < data.CurrencyAmount)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// The pad confirm prompt is shown only for a device binding with an active device whose
        /// name is neither "Touch Input Device" nor "None"; mouse, none and every other binding
        /// type hide it. Nothing happens if the manager has no pad control FSM.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null)
                return;

            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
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
