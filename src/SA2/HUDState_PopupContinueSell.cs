using System;
using UnityEngine;
using InControl;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State for selling.
 /// - picks how many of the item to sell, pays the coins and hands the count back.
 /// </summary>

    public class HUDState_PopupContinueSell : HUDState_PopupContinue
    {
        [Space(10)]
        [Header("Sell")]
        public HUDEventControlButton m_btCountDown = null;
        public HUDEventControlButton m_btCountUp = null;

        public UILabel m_labelCount = null;
        public UILabel m_labelPrice = null;

        private InventoryData m_item;
        private int m_sellPrice;
        private int m_count;
        private Action<int> m_callbackSell;

        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupContinueSell";
        }
        #endregion

        /// <summary>
        /// Starts at one of the stack; the callback gets the count once the coins are paid.
        /// </summary>
        public void SetItem(InventoryData data, Action<int> callback)
        {
            SDataItem itemData = SystemDataMgr.Instance.ItemMgr.Find(data.item_index);

            m_item = data;
            m_sellPrice = itemData.SellPrice;
            m_callbackSell = callback;

            SetInit(Util.LocalizedNameString(itemData.Localize), Util.LocalizedContentsString(itemData.Localize), null);
            SetCount(1);
        }

        /// <summary>
        /// Keeps the count between 1 and the stack size and shows the coins it pays.
        /// </summary>
        private void SetCount(int count)
        {
            m_count = Math.Min(Math.Max(count, 1), m_item.item_count);

            m_labelCount.text = m_count.ToString();
            m_labelPrice.text = (m_sellPrice * m_count).ToString();
        }

        protected override void LinkEventControls()
        {
            base.LinkEventControls();

            m_hudMng.m_bindControls.OnPadLeft += OnCountDown;
            m_hudMng.m_bindControls.OnPadRight += OnCountUp;

            m_btCountDown.OnEventClick += OnCountDown;
            m_btCountUp.OnEventClick += OnCountUp;
        }

        protected override void UnLinkEventControls()
        {
            base.UnLinkEventControls();

            m_hudMng.m_bindControls.OnPadLeft -= OnCountDown;
            m_hudMng.m_bindControls.OnPadRight -= OnCountUp;

            m_btCountDown.OnEventClick -= OnCountDown;
            m_btCountUp.OnEventClick -= OnCountUp;
        }

        private void OnCountDown(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                if (playerAction.WasPressed) SetCount(m_count - 1);
            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
                SetCount(m_count - 1);
            }
        }

        private void OnCountUp(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                if (playerAction.WasPressed) SetCount(m_count + 1);
            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
                SetCount(m_count + 1);
            }
        }

        /// <summary>
        /// Closes like the base popup, then pays the sell price for the count before the callback
        /// changes the stack and saves.
        /// </summary>
        protected override void Confirm(System.Object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            if (prevState == null) return;

            SendClose();

            Player.Instance.Coin += m_sellPrice * m_count;
            if (m_callbackSell != null)
                m_callbackSell(m_count);
        }
    }
}
