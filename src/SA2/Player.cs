/*
 * Holds the state of one save as a lazily created singleton: level, rounds, currencies, play time,
 * inventory, passive levels, quest records and unlocked contents. Initialize loads each piece from
 * SaveDataMgr under a fixed key and writes a default back whenever that key is missing. Plain
 * values are stored directly, while collections go through Util.ObjectToByteArray and
 * ByteArrayToObject. Callers change the in-memory values and then call the matching Write* method,
 * and SaveData flushes the store. The nested Recorder keeps one quest run and the merged per-quest
 * bests, and ContentsMng tracks lock state and counts per ContentType.
 */
using System.Collections.Generic;
using System;

namespace SA2
{
    /// <summary>
    /// 플레이어 데이터(레벨, 경험치, 장비, 착용잡템, 골드)
    /// </summary>
    public partial class Player
    {
        /// <summary>
        /// Item ids for the default gear, passed to InvenMgr.Generate by DefaultEquipment, which
        /// equips each one it creates.
        /// </summary>
        [NonSerialized] int DefaultWeapon = 30000;
        [NonSerialized] int DefaultUpper = 50010;
        [NonSerialized] int DefaultLower = 50020;
        [NonSerialized] int DefaultHead = 50000;
        [NonSerialized] int DefaultGloves = 50030;
        [NonSerialized] int DefaultBoots = 50040;
        /// <summary>
        /// Stack size of item 85002 that DefaultEquipment generates alongside the gear.
        /// </summary>
        [NonSerialized] int DefaultPotion = 50;
        /// <summary>
        /// Starting coin and memory-shard amounts, written by InitCurrency when no saved value
        /// exists.
        /// </summary>
        [NonSerialized] const int defaultGoldCount = 0;
        [NonSerialized] const int defaultMemoryshardCount = 0;

        /// <summary>
        /// Backing field for Instance; it is created on first access and then shared by every
        /// caller.
        /// </summary>
        private static Player m_Instance;

        [NonSerialized]
        bool isInitialize = false;
        [NonSerialized]
        int level = 1;
        int coin;
        int memoryshard = 0;
        int bossSoul = 0;
        int playRounds = 1;

        [NonSerialized]
        string name = string.Empty;
        [NonSerialized]
        float playTime = 0f;

        [NonSerialized]
        int diedCount = 0;

        [NonSerialized]
        InventoryMgr inventoryMgr = new InventoryMgr();
        /// <summary>
        /// Passive levels keyed by skill type; null until InitPassiveData runs.
        /// </summary>
        Dictionary<SkillType, int> m_dicPassive;

        ContentsMng m_mngContents = new ContentsMng();
        /// <summary>
        /// Record of the current quest run, persisted under "PlayRecorder".
        /// </summary>
        Recorder m_recorder = new Recorder();
        /// <summary>
        /// Best results per quest index, filled by SetQuestRecorder and persisted under
        /// "QuestsRecorder".
        /// </summary>
        Dictionary<int, Recorder> m_dicRecorder = new Dictionary<int, Recorder>();


        public static Player Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Player();
                }
                return m_Instance;
            }
        }

     

        
        public int PlayRounds
        {
            // Clamps the stored round to at most 3, so playRounds 5 reads as 3; VisableRounds
            // returns the raw value.
            get
            {
                if (playRounds > 3)
                {
                    return 3;
                }

                return playRounds;
            }
        }

        public int VisableRounds
        {
            get { return playRounds; }
            // Accepts only 1 through 99; any other value logs a warning and leaves the current
            // round unchanged.
            set
            {
                if (value < 1)
                {
                    UnityEngine.Debug.LogWarning(Util.AppendString("play rounds less than 1 ", value.ToString()));
                    return;
                }

                else if (value > 99)
                {
                    UnityEngine.Debug.LogWarning(Util.AppendString("play rounds more than 99 ", value.ToString()));
                    return;
                }

                try
                {
                    playRounds = value;
                }
                catch (OverflowException e)
                {
                    UnityEngine.Debug.LogError(Util.AppendString("CHECKED and CAUGHT: ", e));
                }
            }
        }

       

       
        

        public bool IsInitialize { get { return isInitialize; } set { isInitialize = value; } }

        public int Level { get { return level; } set { level = value; } }

        /// <summary>
        /// Negative amounts are logged and ignored, so the previous coin value stays.
        /// </summary>
        public int Coin { get { return coin; } set {
                if (value < 0)
                {
                    UnityEngine.Debug.LogWarning("coin less than 0 " + value);
                    return;
                }
                try
                {
                    coin = value;
                }
                catch (OverflowException e)
                {
                    UnityEngine.Debug.LogError(Util.AppendString("CHECKED and CAUGHT:  ", e));
                }
            } }

        public int Memoryshard
        {
            get { return memoryshard; }
            // Same rule as Coin: a negative value is logged and the old amount kept.
            set
            {
                if (value < 0)
                {
                    UnityEngine.Debug.LogWarning("memoryshard less than 0 " + value);
                    return;
                }
                try
                {
                    memoryshard = value;
                }
                catch (OverflowException e)
                {
                    UnityEngine.Debug.LogError(Util.AppendString("CHECKED and CAUGHT:  ", e));
                }
            }
        }

        public int BossSoul
        {
            get { return bossSoul; }
            // Same rule as Coin: a negative value is logged and the old amount kept.
            set
            {
                if (value < 0)
                {
                    UnityEngine.Debug.LogWarning("bossSoul less than 0 " + value);
                    return;
                }
                try
                {
                    bossSoul = value;
                }
                catch (OverflowException e)
                {
                    UnityEngine.Debug.LogError(Util.AppendString("CHECKED and CAUGHT:  ", e));
                }
            }
        }

        public string Name { get { return name; } set { name = value; } }

        public float PlayTime { get { return playTime; } set { playTime = value; } }

        public InventoryMgr InvenMgr { get { return inventoryMgr; } }
        public int DiedCount { get { return diedCount; } set { diedCount = value; } }

        public Dictionary<SkillType, int> DicPassive { get { return m_dicPassive; } set { m_dicPassive = value; } }

        public ContentsMng ManagerContents { get { return m_mngContents; } }

        public Recorder PlayRecorder { get { return m_recorder; } }
        public Dictionary<int, Recorder> QuestRecorder { get { return m_dicRecorder; } }
        // Methods

        public void Initialize()
        {
            // Runs once per session. Plain values load first, so that InitContents, through
            // CheckSlotContents, sees the loaded round. The serialized collections follow, then
            // SaveData flushes whatever defaults were written, and only then are the purchase and
            // cloud managers initialised.
            if (isInitialize)
            {
                return;
            }

          
            InitLevel();
            InitPlayTime();
            InitDiedCount();
            InitPlayRounds();
            InitCurrency();

            InitInventoryData();
            InitPassiveData();
            InitQuestRecorder();
            InitPlayRecorder();
            InitContents();
            SaveData();
            InAppPurchaseMgr.Init();
            CloudMgr.Init();
          
            isInitialize = true;
        }

        void InitQuestRecorder()
        {
            // The existing records are emptied before loading, so nothing from an earlier load
            // survives when the saved dictionary replaces them.
            if (m_dicRecorder != null)
            {
                var iter = m_dicRecorder.GetEnumerator();

                while (iter.MoveNext())
                {
                    var item = iter.Current;
                    item.Value.Clear();
                }

                m_dicRecorder.Clear();
            }
            

            byte[] byteData;
            // A saved blob replaces the dictionary with whatever it deserializes to. Without one,
            // the current, now empty, dictionary is written so the key exists next time.
            if (SaveDataMgr.LoadUserArrayData("QuestsRecorder", out byteData))
            {              
                var player = Util.ByteArrayToObject(byteData) as Dictionary<int, Recorder>;
                if (m_dicRecorder != null)
                {
                    m_dicRecorder = null;
                    GC.Collect();

                    m_dicRecorder = player;
                }
            }
            else
            {
                byteData = Util.ObjectToByteArray(m_dicRecorder);
                SaveDataMgr.WriteUserData("QuestsRecorder", byteData);
            }
        }

        public void ClearQuestRecord()
        {
            // Empties both the current run and every per-quest record, then persists both, so the
            // cleared state survives a restart.
            PlayRecorder.Clear();

            var iter = m_dicRecorder.GetEnumerator();

            while (iter.MoveNext())
            {
                var item = iter.Current;
                item.Value.Clear();
            }

            m_dicRecorder.Clear();

            WriteQuestRecorder();
            WritePlayRecorder();
        }

        public void ClearNewGameContents()
        {
            // Resets all contents except slots, then reapplies the content rewards listed by
            // market entry 125301 and locks the DLC1_Buy menu again before saving.
            m_mngContents.NewGameClear();

            var info = SystemDataMgr.Instance.MarketMgr.Find(125301);

            if (info != null)
            {
                var list = info.RewardItems.contents;

                if (list != null)
                {
                    for (int i = 0; i < list.Count; ++i)
                    {
                        ManagerContents.SetContent(list[i]);
                    }
                }

                ManagerContents.SetLockMenu(ContentType.Menu, MenuType.DLC1_Buy);
            }

            
            WriteContents();
                      
        }
        public void WriteQuestRecorder()
        {
            var byteData = Util.ObjectToByteArray(m_dicRecorder);
            SaveDataMgr.WriteUserData("QuestsRecorder", byteData);
        }


        /// <summary>
        /// Merges one finished run into the stored record for its quest. A lower playtime or potion
        /// count replaces the stored one, and a greater rank replaces the stored rank. rewardCount
        /// is summed, succeeded stays true once set, and treasure keys are added only if absent.
        /// Example: stored playtime 120 and rank Two, new run 95 and Three, gives 95 and Three.
        /// </summary>
        public void SetQuestRecorder(Recorder record)
        {
            Recorder value;
            if (m_dicRecorder.TryGetValue(record.questIndx, out value))
            {
                if (record.playtime < value.playtime)
                {
                    m_dicRecorder[record.questIndx].playtime = record.playtime;
                }

                if (record.usePotion < value.usePotion)
                {
                    m_dicRecorder[record.questIndx].usePotion = record.usePotion;
                }

                if (record.rank > value.rank)
                {
                    m_dicRecorder[record.questIndx].rank = record.rank;
                }

                m_dicRecorder[record.questIndx].rewardCount += record.rewardCount;

                if (m_dicRecorder[record.questIndx].succeeded == false)
                {
                    m_dicRecorder[record.questIndx].succeeded = record.succeeded;
                }

                var iter = record.m_dicTreasure.GetEnumerator();

                while (iter.MoveNext())
                {
                    // AddTreasure uses Dictionary.Add, which throws on an existing key, so the key
                    // is checked first.
                    if (m_dicRecorder[record.questIndx].m_dicTreasure.ContainsKey(iter.Current.Key) == false)
                    {
                        m_dicRecorder[record.questIndx].AddTreasure(iter.Current.Key);
                    }
                }
            }
            else
            {
                // A quest seen for the first time stores the object produced by serializing and
                // deserializing record, not record itself.
                byte[] byteData = Util.ObjectToByteArray(record);
                var recorder = Util.ByteArrayToObject(byteData) as Recorder;
                m_dicRecorder.Add(record.questIndx, recorder);
            }
        }

        public int GetCountRewarded(int indx)
        {
            // A quest with no record counts as never rewarded.
            if (m_dicRecorder.ContainsKey(indx) == false)
            {
                return 0;
            }

            return m_dicRecorder[indx].rewardCount;
        }
        
        /// <summary>
        /// Works out how many rewards a run earns from the quest's reward type. Main pays the item
        /// count and Once pays 1, each only while the stored record has not succeeded. Third always
        /// pays the item count, and any other type pays 0. Because it reads the stored success
        /// flag, calling it after SetQuestRecorder has merged a successful run gives 0 for Main and
        /// Once.
        /// </summary>
        public int HowMuchRewardAmount(Recorder record)
        {
            var data = SystemDataMgr.Instance.QuestMgr.Find(record.questIndx);


            if (data.RewardItems.type == "Main")
            {
                if (m_dicRecorder.ContainsKey(record.questIndx))
                {
                    if (m_dicRecorder[record.questIndx].succeeded)
                    {
                        return 0;
                    }
                }
                return data.RewardItems.items.Count;
            }
            else if (data.RewardItems.type == "Once")
            {
                if (m_dicRecorder.ContainsKey(record.questIndx))
                {
                    if (m_dicRecorder[record.questIndx].succeeded)
                    {
                        return 0;
                    }
                }

                return 1;
            }
            else if (data.RewardItems.type == "Third")
            {
                return data.RewardItems.items.Count;
            }

            return 0;
        }

        void InitPlayRecorder()
        {
            // Clears the in-memory run first, so if no save exists a blank recorder is what gets
            // written.
            m_recorder.Clear();

            byte[] byteData;
            if (SaveDataMgr.LoadUserArrayData("PlayRecorder", out byteData))
            {
                var recorder = Util.ByteArrayToObject(byteData) as Recorder;
                if (m_recorder != null)
                {
                    m_recorder = null;
                    GC.Collect();

                    m_recorder = recorder;
                }
            }
            else
            {
                byteData = Util.ObjectToByteArray(m_recorder);
                SaveDataMgr.WriteUserData("PlayRecorder", byteData);
            }
        }
        public void WritePlayRecorder()
        {
            var byteData = Util.ObjectToByteArray(m_recorder);
            SaveDataMgr.WriteUserData("PlayRecorder", byteData);
        }

        void InitContents()
        {
            byte[] byteData;
            // A loaded contents object is checked against the current round and the DLC state. If
            // there is no save, a freshly cleared manager is written instead.
            if (SaveDataMgr.LoadUserArrayData("PlayContents", out byteData))
            {
                var contents = Util.ByteArrayToObject(byteData) as ContentsMng;
                if (m_mngContents != null)
                {
                    m_mngContents = null;
                    GC.Collect();

                    m_mngContents = contents;
                    CheckSlotContents();
                    CheckInvalidDlcContents();
                }
            }
            else
            {
                m_mngContents.Clear();
                byteData = Util.ObjectToByteArray(m_mngContents);
                SaveDataMgr.WriteUserData("PlayContents", byteData);
            }

        }


        void CheckSlotContents()
        {
            // Tops up the "Shard" slot count for rounds after the first. It returns early before
            // GameCore is ready or in round 1.
            if (!GameCore.IsInitialized)
            {
                return;
            }

            if (PlayRounds == 1)
            {
                return;
            }

            var dic = ManagerContents.GetContentsDictionary(ContentType.Slot);

            if (dic == null)
            {
                return;
            }

            ContentsMng.ContentInfo info;

            // Creates the Shard slot with count 0 if it is missing, so the arithmetic below always
            // has an entry to work on.
            if (dic.ContainsKey("Shard") == false)
            {
                info = new Player.ContentsMng.ContentInfo(ContentType.Slot, false, "Shard", 0);
                dic.Add("Shard", info);
            }

            // Proof quests at the current capped round decide the increase.
            var list = SystemDataMgr.Instance.QuestMgr.FindQuestLevelList(PlayRounds, QuestType.Proof);
            info = dic["Shard"];

            // Example: count 6 with 5 Proof quests leaves it at 6. Count 3 in round 2 becomes 8,
            // and any count up to the list size in round 3 becomes 12.
            if (info.count > list.Count)
            {
                return;
            }

            if (PlayRounds > 2)
            {
                info.count = 12;
            }

            else
            {
                info.count += list.Count;
            }
            WriteContents();
        }

        void CheckInvalidDlcContents()
        {
            var dic = m_mngContents.GetContentsDictionary(ContentType.Menu);
            // Only runs when the DLC1 menu is unlocked. It asks the server to confirm item 125301
            // and passes OnVerify as the callback.
            if (dic != null && dic.ContainsKey((int)MenuType.DLC1))
            {
                if (dic[(int)MenuType.DLC1].locked == false)
                {
                    UnityEngine.Debug.Log("============================ Check Item Confirm ====");

                    var platform = UnityEngine.Application.platform;
                    switch (platform)
                    {
                        // Mobile builds send the check only while GameCore reports a connection.
                        // Editor builds always send it, and every other platform only logs an
                        // error.
                        case UnityEngine.RuntimePlatform.Android:
                        case UnityEngine.RuntimePlatform.IPhonePlayer:
                            if (GameCore.IsConnected())
                            {
                                PacketController.Instance.ItemConfirm(string.Empty, 125301, OnVerify);
                            }
                            break;

                        case UnityEngine.RuntimePlatform.OSXEditor:
                        case UnityEngine.RuntimePlatform.WindowsEditor:
                            PacketController.Instance.ItemConfirm(string.Empty, 125301, OnVerify);
                            break;

                        default:
                            UnityEngine.Debug.LogError("not supported device");
                            break;
                    }
                }
            }
        }

        public void WriteContents()
        {
            var byteData = Util.ObjectToByteArray(m_mngContents);
            SaveDataMgr.WriteUserData("PlayContents", byteData);
        }


        /// <summary>
        /// Reads the level from the "UserExp" key. If it is absent, level becomes 1 and is saved.
        /// Returns the resulting level.
        /// </summary>
        public int InitLevel()
        {
            if (SaveDataMgr.LoadUserData("UserExp", out level))
            {
            }
            else
            {
                level = 1;
                SaveDataMgr.WriteUserData("UserExp", level);
            }
         
            return level;
        }

        void InitPlayTime()
        {
            // A play time already in memory is kept. Only a zero value triggers loading.
            if (PlayTime != 0f)
            {
                return;
            }

            if (SaveDataMgr.LoadUserData("UserPlayTime", out float time))
            {
                PlayTime = time;

                // A stored time without a "UserSaveVersion" entry is discarded and set to 0.
                // Either way the current asset version is then recorded.
                if (SaveDataMgr.ExistUserData("UserSaveVersion") == false)
                {
                    PlayTime = 0f;
                }

                SaveDataMgr.WriteUserData("UserSaveVersion", GameCore.Assetversion);
            }
            else
            {
                time = 0f;
                PlayTime = time;
                SaveDataMgr.WriteUserData("UserPlayTime", PlayTime);
                SaveDataMgr.WriteUserData("UserSaveVersion", GameCore.Assetversion);
            }
        }

        void InitDiedCount()
        {
            // LoadUserData writes straight into diedCount, and the property assignment after it
            // keeps the same value.
            if (SaveDataMgr.LoadUserData("UserDiedCount", out diedCount))
            {
                DiedCount = diedCount;
            }
            else
            {
                diedCount = 0;
                DiedCount = diedCount;
                SaveDataMgr.WriteUserData("UserDiedCount", DiedCount);
            }
        }

        void InitPlayRounds()
        {
            // Goes through VisableRounds, so a saved round outside 1 to 99 is rejected and
            // playRounds keeps its field default of 1.
            if (SaveDataMgr.LoadUserData("UserPlayRounds", out int rounds))
            {
                VisableRounds = rounds;
            }
            else
            {
                rounds = 1;
                VisableRounds = rounds;
                SaveDataMgr.WriteUserData("UserPlayRounds", VisableRounds);
            }
        }

        public void WritePlayerDied()
        {
            SaveDataMgr.WriteUserData("UserDiedCount", DiedCount);
        }

        /// <summary>
        /// Persists level, raw round and death count. Currency, play time and collections have
        /// their own Write methods.
        /// </summary>
        public void WritePlayerData()
        {
            SaveDataMgr.WriteUserData("UserExp", level);
            SaveDataMgr.WriteUserData("UserPlayRounds", VisableRounds);
            SaveDataMgr.WriteUserData("UserDiedCount", DiedCount);
        }

        #region Currency
        public void InitCurrency()
        {   
            int value;
            // Each currency goes through its property setter, so a negative saved value is ignored
            // and the field keeps its previous amount.
            if (SaveDataMgr.LoadUserData("keyUserCoin", out value))
            {
                Coin = value;
            }
            else
            {
                Coin = defaultGoldCount;
                SaveDataMgr.WriteUserData("keyUserCoin", Coin);
            }

            if (SaveDataMgr.LoadUserData("UserMemoryshard", out value))
            {
                Memoryshard = value;
            }
            else
            {
                Memoryshard = defaultMemoryshardCount;
                SaveDataMgr.WriteUserData("UserMemoryshard", Memoryshard);
            }

            if (SaveDataMgr.LoadUserData("UserBossSoul", out value))
            {
                BossSoul = value;
            }
            else
            {
                BossSoul = 0;
                SaveDataMgr.WriteUserData("UserBossSoul", BossSoul);
            }
        }

        public void WriteCurrency()
        {
            SaveDataMgr.WriteUserData("keyUserCoin", Coin);
            SaveDataMgr.WriteUserData("UserMemoryshard", Memoryshard);
            SaveDataMgr.WriteUserData("UserBossSoul", BossSoul);
        }

        #endregion

        #region Inventory

        void InitInventoryData()
        {
            byte[] byteData;
            // Anything stored under "UserInventory" that does not deserialize to an InventoryMgr
            // is treated like a missing save: default gear is built and written over it.
            if (SaveDataMgr.LoadUserArrayData("UserInventory", out byteData))
            {
                var invenMgr = Util.ByteArrayToObject(byteData) as InventoryMgr;

                if (invenMgr != null)
                {
                    inventoryMgr = null;
                    GC.Collect();

                    inventoryMgr = invenMgr;
                }
                else
                {
                    DefaultEquipment();

                    byteData = Util.ObjectToByteArray(inventoryMgr);
                    SaveDataMgr.WriteUserData("UserInventory", byteData);
                }
            }
            else
            {
                DefaultEquipment();

                byteData = Util.ObjectToByteArray(inventoryMgr);
                SaveDataMgr.WriteUserData("UserInventory", byteData);
            }
        }

     
        public void WriteInventory()
        {
            byte[] byteData = Util.ObjectToByteArray(inventoryMgr);
            SaveDataMgr.WriteUserData("UserInventory", byteData);
        }


        void DefaultEquipment()
        {
            // Resets the inventory and adds the starting potion stack. It then generates each
            // default item and equips it only when Generate returns a nonzero guid, since 0 means
            // no item was created.
            if (inventoryMgr == null)
            {
                return;
            }

            InvenMgr.Initialize();
            InvenMgr.Generate(85002, DefaultPotion);

            Int64 guid;

            guid = InvenMgr.Generate(DefaultWeapon, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }

            guid = InvenMgr.Generate(DefaultUpper, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }

            guid = InvenMgr.Generate(DefaultLower, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }

            guid = InvenMgr.Generate(DefaultHead, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }

            guid = InvenMgr.Generate(DefaultGloves, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }

            guid = InvenMgr.Generate(DefaultBoots, 1);

            if (guid != 0)
            {
                InvenMgr.Equip(guid);
            }
        }

        #endregion

        #region ShopPassive

        void InitPassiveData()
        {
            // Existing entries are cleared before loading. A loaded dictionary replaces this one
            // outright.
            if (DicPassive != null)
            {
                DicPassive.Clear();
            }

            byte[] byteData;
            if (SaveDataMgr.LoadUserArrayData("UserAbilities", out byteData))
            {
                var dic = Util.ByteArrayToObject(byteData) as Dictionary<SkillType, int>;
                if (dic != null)
                {
                    DicPassive = dic;
                    return;
                }
            }

            // Without a usable save, each of the seven passive skills starts at level 0 and the
            // set is saved.
            DicPassive = new Dictionary<SkillType, int>();
            DicPassive.Add(SkillType.AddMaxHP, 0);
            DicPassive.Add(SkillType.AddAttackPower, 0);
            DicPassive.Add(SkillType.AddElementPower, 0);
            DicPassive.Add(SkillType.AddAbnormalPower, 0);
            DicPassive.Add(SkillType.AddDefensePower, 0);
            DicPassive.Add(SkillType.AddElementResist, 0);
            DicPassive.Add(SkillType.AddAbnormalImmune, 0);

            byteData = Util.ObjectToByteArray(DicPassive);
            SaveDataMgr.WriteUserData("UserAbilities", byteData);
        }



        public void WritePassive()
        {
            byte[] byteData = Util.ObjectToByteArray(DicPassive);
            SaveDataMgr.WriteUserData("UserAbilities", byteData);
        }

        public void GetAbility(out Ability ability)
        {
            // Stats come only from equipped items. DicPassive is not passed in.
            ability = AbilityCalculator.GetAbility(InvenMgr.GetEquippedItems(), true);
        }
    
        public void ResetPassive()
        {
            // Restores the seven zero-level entries in memory only. WritePassive must follow to
            // persist them, and nothing happens while DicPassive is null.
            if (DicPassive != null)
            {
                DicPassive.Clear();
                DicPassive.Add(SkillType.AddMaxHP, 0);
                DicPassive.Add(SkillType.AddAttackPower, 0);
                DicPassive.Add(SkillType.AddElementPower, 0);
                DicPassive.Add(SkillType.AddAbnormalPower, 0);
                DicPassive.Add(SkillType.AddDefensePower, 0);
                DicPassive.Add(SkillType.AddElementResist, 0);
                DicPassive.Add(SkillType.AddAbnormalImmune, 0);
            }
        }
        #endregion


        public void WriteCurrentQuestInfo(int index)
        {
            SaveDataMgr.WriteUserData("CurQuestIndex", index);
        }

        public void SaveData()
        {
            // Does nothing until GameCore is initialized. The stored time is the loaded time plus
            // seconds since app start, so 100 plus 30 saves 130, while PlayTime in memory stays
            // 100.
            if (!GameCore.IsInitialized)
            {
                return;
            }

            SaveDataMgr.WriteUserData("UserPlayTime", PlayTime + UnityEngine.Time.realtimeSinceStartup);
            SaveDataMgr.SaveUserData();
        }

        /// <summary>
        /// A serializable snapshot of one quest run. It serves both as the live recorder and as the
        /// merged best-of entry per quest.
        /// </summary>
        [Serializable]
        public class Recorder
        {
            public int questIndx;
            public int playtime;

            public Dictionary<int, DropData> dicDrops;
            public QuestRank rank;
            public int gold;
            public int memoryShard;
            public int bossSoul;
            public int usePotion;
            public bool succeeded;
            public int rewardCount;

            public Dictionary<int, bool> m_dicTreasure;

            public Recorder()
            {
                questIndx = 0;
                playtime = 0;
                rank = QuestRank.None;
                usePotion = 0;
                gold = 0;
                memoryShard = 0;
                bossSoul = 0;
                succeeded = false;
                rewardCount = 0;
                dicDrops = new Dictionary<int, DropData>();
                m_dicTreasure = new Dictionary<int, bool>();
            }

            /// <summary>
            /// Rank from the quest's time limit and potion use. With a limit of 300, a 250-second
            /// run with 0 potions is Three, with 2 potions it is Two, and a 310-second run is One.
            /// Every call marks the run succeeded.
            /// </summary>
            public void SetRecord(SDataQuest quest, int _time, int _usePotion)
            {
                questIndx = quest.Index;
                playtime = _time;
                usePotion = _usePotion;

                if (usePotion == 0 && playtime <= quest.LimitTime)
                {
                    rank = QuestRank.Three;
                }

                else if (playtime <= quest.LimitTime)
                {
                    rank = QuestRank.Two;
                }

                else
                {
                    rank = QuestRank.One;
                }

                succeeded = true;
            }

            public void AddDropData(int key, DropData data)
            {
                DropData value;
                // An existing key only gets the new count added. The passed DropData object is
                // stored only for a new key.
                if (dicDrops.TryGetValue(key, out value))
                {
                    value.count += data.count;
                }

                else
                {
                    dicDrops.Add(key, data);
                }
            }

            public void AddTreasure(int key)
            {
                m_dicTreasure.Add(key, true);
            }

            public bool IsContainTreasure(int key)
            {
                if (m_dicTreasure.ContainsKey(key))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Resets every field to the constructor's values but keeps the same dictionary
            /// instances.
            /// </summary>
            public void Clear()
            {
                questIndx = 0;
                playtime = 0;
                rank = QuestRank.None;
                usePotion = 0;
                gold = 0;
                memoryShard = 0;
                bossSoul = 0;
                succeeded = false;
                rewardCount = 0;
                dicDrops.Clear();
                m_dicTreasure.Clear();
            }
        }

        /// <summary>
        /// Tracks unlock state and counts per ContentType. Menu, Market and Quest entries use int
        /// keys, while Slot entries use string keys such as "Shard", so lookups must match the key
        /// type.
        /// </summary>
        [Serializable]
        public class ContentsMng
        {
            Dictionary<ContentType, Dictionary<object, ContentInfo>> m_dicContents = new Dictionary<ContentType, Dictionary<object, ContentInfo>>();

            public ContentsMng()
            {
                Init();
            }

            /// <summary>
            /// Empties every inner dictionary and the outer map, then rebuilds the defaults through
            /// Init.
            /// </summary>
            public void Clear()
            {
                var iter = m_dicContents.Values.GetEnumerator();

                while (iter.MoveNext())
                {
                    iter.Current.Clear();
                }

                m_dicContents.Clear();
                Init();

            }

            /// <summary>
            /// Keeps slot contents and empties every other type. Init then re-adds the locked menus
            /// and the starting quest.
            /// </summary>
            public void NewGameClear()
            {
                var iter = m_dicContents.GetEnumerator();

                while (iter.MoveNext())
                {
                    var pair = iter.Current;

                    var type = pair.Key;

                    if (type == ContentType.Slot)
                    {
                        continue;
                    }

                    iter.Current.Value.Clear();
                }

                Init();
            }

            void Init()
            {
                // Makes sure every ContentType below MAX has a dictionary, so later indexing by
                // type does not miss.
                for (int i = 0; i < (int)ContentType.MAX; ++i)
                {
                    if (m_dicContents.ContainsKey((ContentType)i) == false)
                    {
                        var dic = new Dictionary<object, ContentInfo>();
                        m_dicContents.Add((ContentType)i, dic);
                    }
                }

                // Adds menu ids 0 to 13 as locked, named by MenuType. Add throws on an existing
                // key, so this relies on the Menu dictionary having been emptied first.
                for (int i = 0; i < 14; ++i)
                {
                    var dic = m_dicContents[ContentType.Menu];

                    var info = new ContentInfo(ContentType.Menu, true, ((MenuType)i).ToString());
                    dic.Add(i, info);
                }

                // Main and Setting start unlocked. Quest 1 starts as an unlocked entry with count
                // 1.
                m_dicContents[ContentType.Menu][(int)MenuType.Main].locked = false;
                m_dicContents[ContentType.Menu][(int)MenuType.Setting].locked = false;

                // Init quest successed
                var info2 = new ContentInfo(ContentType.Quest, false, "1");
                m_dicContents[ContentType.Quest].Add(1, info2);
            }

            /// <summary>
            /// Locks the entry in the given type keyed by the menu's int value.
            /// </summary>
            public void SetLockMenu(ContentType type, MenuType menu)
            {
                m_dicContents[type][(int)menu].locked = true;
            }

            public Dictionary<object, ContentInfo> GetContentsDictionary(ContentType type)
            {
                if (m_dicContents.ContainsKey(type))
                {
                    return m_dicContents[type];
                }
                return null;
            }

            /// <summary>
            /// Returns the stored count of the quest entry, or 0 when the quest has none.
            /// </summary>
            public int GetContentQuestCount(int index)
            {
                if (m_dicContents[ContentType.Quest].ContainsKey(index))
                {
                    return m_dicContents[ContentType.Quest][index].count;
                }



                return 0;
            }

            public void SetContent(RewardContentInfo info)
            {
                // info.type must name a ContentType, or Enum.Parse throws. Types without a case
                // here are ignored.
                var type = (ContentType)Enum.Parse(typeof(ContentType), info.type);
                switch (type)
                {
                    case ContentType.Menu:
                        var menu = (MenuType)Enum.Parse(typeof(MenuType), info.index);
                        m_dicContents[type][(int)menu].locked = false;
                        break;
                    // An existing slot adds info.count. A new slot starts at the constructor
                    // default of 1, not info.count.
                    case ContentType.Slot:
                        if (m_dicContents[type].ContainsKey(info.index))
                        {
                            m_dicContents[type][info.index].count += info.count;
                        }
                        else
                        {
                            var newInfo = new ContentInfo(type, false, info.index);
                            m_dicContents[type].Add(info.index, newInfo);
                        }
                        break;
                    case ContentType.Market:
                        {
                            // A market entry is added once with the entry's BuyLimit as its count,
                            // and only if MarketMgr knows the index.
                            var marketIndex = Convert.ToInt32(info.index);

                            if (m_dicContents[type].ContainsKey(marketIndex))
                            {
                                return;
                            }

                            var data = SystemDataMgr.Instance.MarketMgr.Find(marketIndex);
                            if (data != null)
                            {
                                var newInfo = new ContentInfo(type, false, info.index, data.BuyLimit);
                                m_dicContents[type].Add(marketIndex, newInfo);
                            }
                        }
                        break;

                    case ContentType.Quest:
                        {
                            ContentInfo resultInfo;
                            var questIndex = Convert.ToInt32(info.index);
                            // An existing quest entry adds info.count. A new one starts unlocked
                            // with info.count.
                            if (m_dicContents[type].TryGetValue(questIndex, out resultInfo))
                            {
                                m_dicContents[type][questIndex].count += info.count;
                            }

                            else
                            {
                                resultInfo = new ContentInfo(type, false, info.index, info.count);
                                m_dicContents[type].Add(questIndex, resultInfo);
                            }
                        }
                        break;
                }
            }

            public bool IsLockedMenu(MenuType menu)
            {
                return m_dicContents[ContentType.Menu][(int)menu].locked;
            }

            public bool IsLockedQuest(int index)
            {
                var data = SystemDataMgr.Instance.QuestMgr.Find(index);

                // A quest with UnlockCount 0 is never locked. Otherwise it is locked until its
                // entry's count reaches UnlockCount. With UnlockCount 3, a count of 2 is locked,
                // while a count of 3 defers to the entry's own locked flag.
                if (data.UnlockCount == 0)
                {
                    return false;
                }

                if (m_dicContents[ContentType.Quest].Count == 0)
                {
                    return true;
                }

                if (m_dicContents[ContentType.Quest].ContainsKey(index) == false)
                {
                    return true;
                }

                var info = m_dicContents[ContentType.Quest][index];

                if (data.UnlockCount > info.count)
                {
                    return true;
                }

                return m_dicContents[ContentType.Quest][index].locked;
            }

            #region Serializable Classes
            /// <summary>
            /// One entry of ContentsMng: its type, lock flag, name or index text, and a count that
            /// defaults to 1.
            /// </summary>
            [Serializable]
            public class ContentInfo
            {
                public ContentType type;
                public bool locked;
                public string item;
                public int count;

                public ContentInfo(ContentType _type, bool _locked, string _item, int _count = 1)
                {
                    type = _type;
                    locked = _locked;
                    item = _item;
                    count = _count;
                }
            }

            #endregion
        }        
    } 
}
