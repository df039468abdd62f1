using System;
using System.Collections.Generic;

namespace SA2
{
    /// <summary>
    /// Reward of a quest or market row. type is "Main", "Once" or "Third"; SDataMarket.Clear and
    /// SDataQuest.Clear expect both lists to be there.
    /// </summary>
    [Serializable]
    public class RewardInfo
    {
        public string type;
        public List<RewardItemInfo> items = new List<RewardItemInfo>();
        public List<RewardContentInfo> contents = new List<RewardContentInfo>();
    }

    /// <summary>
    /// An item reward, handed to InventoryMgr.Generate(index, count).
    /// </summary>
    [Serializable]
    public class RewardItemInfo
    {
        public int index;
        public int count;
    }

    /// <summary>
    /// A content reward for ContentsMng.SetContent: type is a ContentType name, index a MenuType
    /// name, "Shard" or a quest or market index, and local its localize key.
    /// </summary>
    [Serializable]
    public class RewardContentInfo
    {
        public string type;
        public string index;
        public int count;
        public string local;
    }
}
