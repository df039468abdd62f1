/*
 * Shows the in-app purchase shop. On entry it sets shop tab 3 and lists the in-app market entries
 * except the one with Index 125301. Buying hands the selected entry's Index to the in-app popup
 * state instead of the base confirmation dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InControl;

namespace SA2
{
    public class HUDState_MenuShopInApp : HUDState_MenuShop
    {
        [Header("States")]
        [Space(10f)]
        public HUDState_PopupContinueInApp m_popupInapp;

        public HUDState_MenuShopInApp()
        {
            
        }

        protected override void Awake()
        {
            base.Awake();

            m_stateName = "MenuShopInApp";
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            base.Initialize(hudMng, state);
        }

        /// <summary>
        /// Removes only the first entry with that Index, then stops scanning.
        /// </summary>
        List<SDataMarket> GetLists()
        {
            List<SDataMarket> results = SystemDataMgr.Instance.MarketMgr.Find(ShopType.InApp);
            for (int i = 0; i < results.Count; i++)
            {
                if(results[i].Index == 125301)
                {
                    results.RemoveAt(i);
                    break;
                }
            }

            return results;
        }

        public override void StateEnable()
        {
            base.StateEnable();

            // When the current state is a HUDState_PopupContinue, the existing boxes and selection
            // are kept; otherwise the list is rebuilt with box 0 highlighted, and m_selIndx keeps
            // whatever value it had.
            if( !(m_hudMng.GetCurState() is HUDState_PopupContinue) )
            {
                m_tabShop = 3;

                CreateItemBox(GetLists());
                CheckNexting();
                CheckBuying();
            }
        }

        public override void StateDisable()
        {
            base.StateDisable();
        }

        protected override void LinkEventControls()
        {
            base.LinkEventControls();
        }

        protected override void UnLinkEventControls()
        {
            base.UnLinkEventControls();
        }

        /// <summary>
        /// Keeps the base empty-list and range guards but skips the confirmation callback, so no
        /// rewards are granted or prices deducted in this class.
        /// </summary>
        protected override void OpenBuy()
        {
            if (m_listMarket == null || m_listMarket.Count == 0)
                return;
            if (m_selIndx >= m_listMarket.Count)
                return;

            m_popupInapp.SetItem(m_listMarket[m_selIndx].Index);
            m_hudMng.NextState("PopupContinueInApp");
        }
    }
}
