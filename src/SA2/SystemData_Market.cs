/*
 * Describes the shop entries held by a market data set: an array of SDataMarket, each naming a
 * price in a currency, a purchase limit, display strings and a RewardInfo.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_Market : SystemData_Base
    {
        [SerializeField] public SDataMarket[] data;
    }

    [Serializable]
    public class SDataMarket
    {
        [SerializeField] public int Index;                      // 일련번호 
        [SerializeField] public string Name;                   // 판매항목
        [SerializeField] public ShopType Type;
        [SerializeField] public int CurrencyIndex;             // 재화종류
        [SerializeField] public int CurrencyAmount;          // 판매 금액
        [SerializeField] public int BuyLimit;               // 구매제한 횟수
        [SerializeField] public string Localize;             // 패키지 이름
        [SerializeField] public string Icon;                 // 패키지 이미지
        [SerializeField] public RewardInfo RewardItems;

        /// <summary>
        /// Empties both RewardItems collections in place and then drops the reference; does nothing
        /// when RewardItems is already null.
        /// </summary>
        public void Clear()
        {
            if(RewardItems != null)
            {
                RewardItems.items.Clear();
                RewardItems.contents.Clear();
                RewardItems = null;
            }
        }
    }
}
