using System;
using UnityEngine;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State for an in-app offer.
 /// - shows the offer and its store price; confirming buys it through InAppPurchaseMgr, and the
 ///   store's answer grants the offer or shows the failure.
 /// </summary>

    public class HUDState_PopupContinueInApp : HUDState_PopupContinue
    {
        public UILabel m_labelPrice = null;
        public HUDState_PopupConfirm m_popupFail = null;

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

        protected virtual void Buy()
        {
            InAppPurchaseMgr.OnPurchased -= OnPurchased;
            InAppPurchaseMgr.OnPurchased += OnPurchased;
            InAppPurchaseMgr.Purchase(m_marketIndex);
        }

        /// <summary>
        /// A failed purchase (index -1) shows the failure popup; a paid one grants the offer's
        /// contents and items and saves them, as the settings' restore does.
        /// </summary>
        private void OnPurchased(int error_code, int index)
        {
            InAppPurchaseMgr.OnPurchased -= OnPurchased;
            if (index == -1)
            {
                m_popupFail.m_widget.gameObject.SetActive(true);
                m_popupFail.m_sprFadeFront.gameObject.SetActive(true);
                m_popupFail.SetInit("Fail_Purchase", error_code, null);
                m_hudMng.NextState("PopupConfirm");
                return;
            }

            SDataMarket data = SystemDataMgr.Instance.MarketMgr.Find(index);
            for (int i = 0; i < data.RewardItems.contents.Count; i++)
            {
                Player.Instance.ManagerContents.SetContent(data.RewardItems.contents[i]);
            }
            for (int i = 0; i < data.RewardItems.items.Count; i++)
            {
                Player.Instance.InvenMgr.Generate(data.RewardItems.items[i].index, data.RewardItems.items[i].count);
            }
            Player.Instance.WriteContents();
            Player.Instance.WriteInventory();
            Player.Instance.WriteCurrency();
            Player.Instance.SaveData();
            ((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
        }
    }
}
