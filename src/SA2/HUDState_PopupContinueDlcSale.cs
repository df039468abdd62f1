using System;
using UnityEngine;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State for the DLC sale.
 /// - offers the DLC market row with its store price; confirming buys it through
 ///   InAppPurchaseMgr, then runs the caller's callback.
 /// </summary>

    public class HUDState_PopupContinueDlcSale : HUDState_PopupContinue
    {
        public UILabel m_labelPrice = null;

        private int m_marketIndex;
        private Action m_callbackBuy;

        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupContinueDlcSale";
        }
        #endregion

        /// <summary>
        /// The callback may be null. The result of the purchase comes later through
        /// InAppPurchaseMgr.OnPurchased.
        /// </summary>
        public void SetItem(int marketIndex, Action callback)
        {
            SDataMarket data = SystemDataMgr.Instance.MarketMgr.Find(marketIndex);

            m_marketIndex = marketIndex;
            m_callbackBuy = callback;
            m_labelPrice.text = InAppPurchaseMgr.GetLocalizedPrice(marketIndex);

            SetInit(data.Localize, Buy);
        }

        private void Buy()
        {
            InAppPurchaseMgr.Purchase(m_marketIndex);

            if (m_callbackBuy != null)
                m_callbackBuy();
        }
    }
}
