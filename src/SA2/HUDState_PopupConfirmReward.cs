using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Confirm HUD State.
 /// - notice state.
 /// </summary>

    public class HUDState_PopupConfirmReward : HUDState_PopupConfirm
    {
        /// <summary>
        /// Item prefab serves items, drops and currency; context prefab serves unlocked content
        /// rewards.
        /// </summary>
        [Space(10)]
        public GameObject m_resContainerItem;
        public GameObject m_resContainerContext;

        [Space(10)]
        public UIGrid m_gridReward;
        public UIScrollView m_scrollReward;

        /// <summary>
        /// Holds the containers in the grid; SetRewards grants exactly what is listed here.
        /// </summary>
        List<UICom_RewardContainer> m_listReward = new List<UICom_RewardContainer>();

        [Space(10)]
        public HUDState_MainMenu m_stateMainMenu;

        #region Mono

        // ! Awake is called when the script instance is being loaded.
        void Awake()
        {
            // State Name
            m_stateName = "PopupConfirmReward";
        }
        #endregion

        #region HUDState implements
        public override void Initialize(HudMng hudMng, int state)
        {
            base.Initialize(hudMng, state);
        }

        public override void Destroy()
        {
            m_listReward.Clear();
            DestroyRewardContainer();

            base.Destroy();
        }

        /// <summary>
        /// The reward list is rebuilt on every enable from the current play recorder.
        /// </summary>
        public override void StateEnable()
        {
            base.StateEnable();

            m_sprFadeFront.gameObject.SetActive(true);
            // Dims the backdrop to about 78 percent opacity (200 of 255).
            m_sprFadeFront.alpha = 200f / 255f;

            m_widget.gameObject.SetActive(true);

            CreateRewardList();            
        }

        public override void StateDisable()
        {
            base.StateDisable();


            m_sprFadeFront.gameObject.SetActive(false);
            m_widget.gameObject.SetActive(false);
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
        /// Grants the listed rewards first, then writes each player data section and saves once, so
        /// the file holds the granted rewards and the cleared play record.
        /// </summary>
        protected override void Confirm(System.Object args)
        {            


            SetRewards();
            

            var content = m_stateMainMenu.m_btNewSection.GetComponent<UICom_ContentMenu>();
            if (content != null)
            {
                content.CheckLocked();
            }
            // CheckLocked runs before saving, after content rewards may have unlocked new
            // sections.
            Player.Instance.WriteContents();
            Player.Instance.WriteInventory();

            //update quest rec
            Player.Instance.SetQuestRecorder(Player.Instance.PlayRecorder);
            Player.Instance.WriteQuestRecorder();

            //clear play rec
            Player.Instance.PlayRecorder.Clear();
            Player.Instance.WritePlayRecorder();

            Player.Instance.WriteCurrency();

            Player.Instance.SaveData();

            ((HudMainMenuMng)m_hudMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);
        }


        /// <summary>
        /// Dispatches on the data type of each container; types not listed here are shown but never
        /// granted.
        /// </summary>
        void SetRewards()
        {
            for (int i = 0; i < m_listReward.Count; i++)
            {
                var obj = m_listReward[i].GetData();
                if(obj is RewardItemInfo)
                {                  
                    var reward = obj as RewardItemInfo;
                    SetRewardItem(reward.index, reward.count);                  
                }
                else if(obj is DropData)
                {
                    var reward = obj as DropData;
                    SetRewardItem(reward.index, reward.count);
                }
                else if (obj is RewardContentInfo)
                {
                    var reward = obj as RewardContentInfo;
                    SetRewardContent(reward);
                }
                else if(obj is SDataItem)
                {
                    var reward = obj as SDataItem;
                    // SDataItem entries carry no count, so the container's Amount is used.
                    SetRewardItem(reward.Index, m_listReward[i].Amount);
                }

            }
        }

        void SetRewardItem(int indx, int count)
        {
            long next = Player.Instance.InvenMgr.Generate(indx, count);
            // Generate returns 0 on failure; the error is only logged, and the other rewards are
            // still granted.
            if (next == 0)
            {
                Debug.LogError("not generate inven item");
            }            
        }

        void SetRewardContent(RewardContentInfo info)
        {
            Player.Instance.ManagerContents.SetContent(info);
        }

        /// <summary>
        /// Containers that deactivate themselves during Init are moved out of the grid so
        /// Reposition leaves no gap.
        /// </summary>
        void CreateRewardContainer(GameObject res, object info)
        {
            //add obj
            GameObject obj = GameObject.Instantiate(res, Vector3.zero, Quaternion.identity);
            obj.transform.parent = m_gridReward.transform;
            obj.transform.localScale = new Vector3(1,1,1);
            obj.transform.localRotation = Quaternion.identity;

            var com = obj.GetComponent<UICom_RewardContainer>();
            com.Init(info);

            m_listReward.Add(com);
            if (com.gameObject.activeSelf == false)
            {
                obj.transform.parent = m_gridReward.transform.parent;
            }
        }

        void CreateRewardContainer(GameObject res, ItemType type, int amount)
        {
            //add obj
            GameObject obj = GameObject.Instantiate(res, Vector3.zero, Quaternion.identity);
            obj.transform.parent = m_gridReward.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localRotation = Quaternion.identity;

            var com = obj.GetComponent<UICom_RewardContainer>();
            com.Init(type, amount);
            m_listReward.Add(com);
        }

        /// <summary>
        /// For an armor or weapon reward with count above 1, the rest of its group is also shown,
        /// leaving out the item itself.
        /// </summary>
        void CheckSetItem( RewardItemInfo info )
        {
            if (info == null)
                return;
            if (info.count > 1)
            {
                var item = SystemDataMgr.Instance.ItemMgr.Find(info.index, false);
                if (item.Category == ItemCategory.Armor || item.Category == ItemCategory.Weapon)
                {
                    List<SDataItem> items = SystemDataMgr.Instance.ItemMgr.FindByGroup(item.Group, item.Category);
                    if (items != null)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if(items[i].Index != info.index)
                                CreateRewardContainer(m_resContainerItem, items[i]);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Containers are always cleared first, so enabling again does not add duplicates.
        /// </summary>
        void CreateRewardList()
        {            
            DestroyRewardContainer();
            if( Player.Instance.PlayRecorder.succeeded  )
            {
                //퀘스트 미션으로 생성
                int indx = Player.Instance.PlayRecorder.questIndx;
                var questData = SystemDataMgr.Instance.QuestMgr.Find(indx);

                // Third-type quests grant 1 reward, 2 within the time limit, and 3 when within it
                // and no potion was used.
                int addReward = 1;
                if (Player.Instance.PlayRecorder.playtime <= questData.LimitTime)
                {
                    addReward++;
                    if (Player.Instance.PlayRecorder.usePotion <= 0)
                    {
                        addReward++;
                    }
                }

                //context
                if (!Player.Instance.QuestRecorder.ContainsKey(indx) || Player.Instance.QuestRecorder[indx].succeeded == false)
                {
                    for (int i = 0; i < questData.RewardItems.contents.Count; i++)
                    {
                        CreateRewardContainer(m_resContainerContext, questData.RewardItems.contents[i]);
                    }
                }

                // Starts from the rewards already given, so items handed out earlier for this
                // quest are not listed again; rewardCount counts each one added.
                for (int i = Player.Instance.GetCountRewarded(indx); i < Player.Instance.HowMuchRewardAmount( Player.Instance.PlayRecorder ); i++)
                {
                    if(questData.RewardItems.type != "Third")
                    {
                        //add
                        CreateRewardContainer(m_resContainerItem, questData.RewardItems.items[i]);
                        CheckSetItem(questData.RewardItems.items[i]);

                        Player.Instance.PlayRecorder.rewardCount++;
                    }
                    else
                    {
                        if(i < addReward)
                        {
                            CreateRewardContainer(m_resContainerItem, questData.RewardItems.items[i]);
                            CheckSetItem(questData.RewardItems.items[i]);

                            Player.Instance.PlayRecorder.rewardCount++;
                        }                        
                    }
                }
            }

            //add the drop list
            var enumDrops = Player.Instance.PlayRecorder.dicDrops.Values.GetEnumerator();
            while(enumDrops.MoveNext())
            {                
                CreateRewardContainer(m_resContainerItem, enumDrops.Current);
            }

            //add the gold
            if(Player.Instance.PlayRecorder.gold > 0) 
            {
                CreateRewardContainer(m_resContainerItem, ItemType.Gold, Player.Instance.PlayRecorder.gold);
            }

            //add the shard
            if (Player.Instance.PlayRecorder.memoryShard > 0)
            {
                CreateRewardContainer(m_resContainerItem, ItemType.MemoryShard, Player.Instance.PlayRecorder.memoryShard);
            }

            ResetScrollView();
        }

        /// <summary>
        /// DestroyImmediate is needed because childCount would not drop until frame end with
        /// Destroy, and this loop would never finish.
        /// </summary>
        void DestroyRewardContainer()
        {
            m_listReward.Clear();
            if (m_gridReward == null)
                return;

            while( m_gridReward.transform.childCount != 0)
            {
                UICom_RewardContainer com = m_gridReward.transform.GetChild(0).GetComponent<UICom_RewardContainer>();
                GameObject.DestroyImmediate(com.gameObject);
            }
            ResetScrollView();
        }

        /// <summary>
        /// Inactive containers are put back under the grid before Reposition, which lays out only
        /// its children.
        /// </summary>
        void ResetScrollView()
        {
            for(int i = 0; i < m_listReward.Count; ++i)
            {
                if (m_listReward[i].gameObject.activeSelf == false)
                {
                    m_listReward[i].transform.parent = m_gridReward.transform;
                }
            }
            m_gridReward.Reposition();
            m_scrollReward.ResetPosition();
            m_scrollReward.UpdateScrollbars(false);
        }
        #endregion
    }
}
