using System;
using UnityEngine;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State for an in-app offer.
 /// - shows the offer and its store price; confirming buys it through InAppPurchaseMgr.
 /// </summary>

    public class HUDState_PopupContinueInApp : HUDState_PopupContinue
    {
        public UILabel m_labelPrice = null;

        private int m_marketIndex;

        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupContinueInApp";
        }
        #endregion

        /// <summary>
        /// The result of the purchase comes later through InAppPurchaseMgr.OnPurchased.
        /// </summary>
        public void SetItem(int marketIndex)
        {
            SDataMarket data = SystemDataMgr.Instance.MarketMgr.Find(marketIndex);

            m_marketIndex = marketIndex;
            m_labelPrice.text = InAppPurchaseMgr.GetLocalizedPrice(marketIndex);

            SetInit(data.Localize, Buy);
        }

        private void Buy()
        {
            InAppPurchaseMgr.Purchase(m_marketIndex);
        }
    }
}
