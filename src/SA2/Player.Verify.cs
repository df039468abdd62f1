using System;

namespace SA2
{
    public partial class Player
    {
        /// <summary>
        /// Answer of the server's DLC check (PacketController.ItemConfirm for item 125301). A refused
        /// check locks again all that the DLC's market row unlocks, its menus and quests, as on a
        /// profile that never bought it, and saves that.
        /// </summary>
        void OnVerify(JsonResult_ItemConfirm result)
        {
            if (result.error_code == 0)
            {
                return;
            }

            UnityEngine.Debug.LogWarning("DLC item confirm refused " + result.error_code);

            var list = SystemDataMgr.Instance.MarketMgr.Find(125301).RewardItems.contents;
            for (int i = 0; i < list.Count; ++i)
            {
                var type = (ContentType)Enum.Parse(typeof(ContentType), list[i].type);
                if (type == ContentType.Menu)
                {
                    m_mngContents.SetLockMenu(type, (MenuType)Enum.Parse(typeof(MenuType), list[i].index));
                }
                else
                {
                    // A quest (or market row) is open while its entry is there.
                    m_mngContents.GetContentsDictionary(type).Remove(Convert.ToInt32(list[i].index));
                }
            }
            WriteContents();
            SaveData();
        }
    }
}
