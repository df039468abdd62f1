using System;
using UnityEngine;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State for the DLC sale.
 /// - offers the DLC market row with its store price; confirming buys it like the in-app
 ///   popup, then runs the caller's callback.
 /// </summary>

    public class HUDState_PopupContinueDlcSale : HUDState_PopupContinueInApp
    {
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
            m_callbackBuy = callback;
            SetItem(marketIndex);
        }

        protected override void Buy()
        {
            base.Buy();

            if (m_callbackBuy != null)
                m_callbackBuy();
        }
    }
}
