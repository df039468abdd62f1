/*
 * Keeps one shared set of design-table managers, all created together the first time Instance is
 * read. InitializeDefaultData first empties them through ClearDefaultData. It then fills each
 * manager from an asset that Load fetches out of the default data bundle by the table class's
 * name, and records whether every manager accepted its rows. ClearGameData is the lighter
 * teardown: it clears each entry of the action and affect managers and leaves the tables in place.
 * IsInitialized is false from the start of a reload until a full pass ends with every manager
 * reporting success.
 */
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Holds every design table. InitializeDefaultData fills the tables from the loaded
    /// "defaultdata.telrenix" bundle, one asset per table of ComSDataPrefabList plus the market
    /// table, each named after its class; the localize bundle later replaces the localize table.
    /// </summary>
    public class SystemDataMgr
    {
        private const string DefaultDataKey = "defaultdata.telrenix";

        private static SystemDataMgr instance;

        /// <summary>
        /// Builds the instance on the first read. The constructor is private, so this property is
        /// the only way to get one.
        /// </summary>
        public static SystemDataMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SystemDataMgr();
                }
                return instance;
            }
        }

        private bool isInitialized = false;

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        public SDataPlayerMgr PlayerMgr { get; private set; }
        public SDataPlayerActionMgr PlayerActionMgr { get; private set; }
        public SDataSkillMgr PlayerSkillMgr { get; private set; }
        public SDataPlayerAffectMgr PlayerAffectMgr { get; private set; }
        public SDataNPCMgr NPCMgr { get; private set; }
        public SDataMonsterMgr MonsterMgr { get; private set; }
        public SDataMonsterActionMgr MonsterActionMgr { get; private set; }
        public SDataMonsterAffectMgr MonsterAffectMgr { get; private set; }
        public SDataItemMgr ItemMgr { get; private set; }
        public SDataPopupMgr PopupMgr { get; private set; }
        public SDataQuestMgr QuestMgr { get; private set; }
        public SDataComboAttackMgr ComboAttackMgr { get; private set; }
        public SDataBoxDropMgr BoxDropMgr { get; private set; }
        public SDataLocalizeMgr LocalizeMgr { get; private set; }
        public SDataMarketMgr MarketMgr { get; private set; }

        /// <summary>
        /// Every manager exists from construction onward, so the properties are never null and
        /// InitializeDefaultData and ClearDefaultData can call them without checks.
        /// </summary>
        private SystemDataMgr()
        {
            PlayerMgr = new SDataPlayerMgr();
            PlayerActionMgr = new SDataPlayerActionMgr();
            PlayerSkillMgr = new SDataSkillMgr();
            PlayerAffectMgr = new SDataPlayerAffectMgr();
            NPCMgr = new SDataNPCMgr();
            MonsterMgr = new SDataMonsterMgr();
            MonsterActionMgr = new SDataMonsterActionMgr();
            MonsterAffectMgr = new SDataMonsterAffectMgr();
            ItemMgr = new SDataItemMgr();
            PopupMgr = new SDataPopupMgr();
            QuestMgr = new SDataQuestMgr();
            ComboAttackMgr = new SDataComboAttackMgr();
            BoxDropMgr = new SDataBoxDropMgr();
            LocalizeMgr = new SDataLocalizeMgr();
            MarketMgr = new SDataMarketMgr();
        }

        /// <summary>
        /// Reads every table out of the default data bundle, which must be loaded. The tables are
        /// emptied first, so a second call replaces them. A missing table logs an error and the read
        /// throws. The item lookup table has no manager and is not read.
        /// </summary>
        public void InitializeDefaultData()
        {
            ClearDefaultData();

            // The &= operator does not short-circuit, so every manager's Initialize still runs
            // after an earlier one returns false. For example, true, then false, then true leaves
            // result false.
            bool result = true;
            result &= PlayerMgr.Initialize(Load<SystemData_Player>().data);
            result &= PlayerActionMgr.Initialize(Load<SystemData_PlayerAction>().data);
            result &= PlayerSkillMgr.Initialize(Load<SystemData_Skill>().data);
            result &= PlayerAffectMgr.Initialize(Load<SystemData_PlayerAffect>().data);
            result &= NPCMgr.Initialize(Load<SystemData_NPC>().data);
            result &= MonsterMgr.Initialize(Load<SystemData_Monster>().data);
            result &= MonsterActionMgr.Initialize(Load<SystemData_MonsterAction>().data);
            result &= MonsterAffectMgr.Initialize(Load<SystemData_MonsterAffect>().data);
            result &= ItemMgr.Initialize(Load<SystemData_Item>().data);
            result &= PopupMgr.Initialize(Load<SystemData_Popup>().data);
            result &= QuestMgr.Initialize(Load<SystemData_Quest>().data);
            result &= ComboAttackMgr.Initialize(Load<SystemData_ComboAttack>().data);
            result &= BoxDropMgr.Initialize(Load<SystemData_BoxDrop>().data);
            result &= LocalizeMgr.Initialize(Load<SystemData_Localize>().data);
            result &= MarketMgr.Initialize(Load<SystemData_Market>().data);

            // This line is reached only when no Load threw. If one did, the flag stays false from
            // ClearDefaultData.
            isInitialized = result;
        }

        private T Load<T>() where T : SystemData_Base
        {
            // The cast gives null both when no asset has that name and when the asset is of
            // another type. For T = SystemData_Quest, the asset asked for is named
            // "SystemData_Quest".
            T data = ResourcesMgr.GetAssetBundle(DefaultDataKey, typeof(T).Name) as T;
            if (data == null)
            {
                Debug.LogError("Cant find SystemData " + typeof(T).Name);
            }
            return data;
        }

        /// <summary>
        /// Scene teardown: drops the effect prefabs that actions and effects loaded during the
        /// game. The tables themselves stay loaded for the next scene.
        /// </summary>
        public void ClearGameData()
        {
            ClearActions(PlayerActionMgr);
            ClearActions(MonsterActionMgr);
            ClearAffects(PlayerAffectMgr);
            ClearAffects(MonsterAffectMgr);
        }

        private void ClearActions(SDataActionMgr mgr)
        {
            // An action manager maps each key to a list of actions, so two loops are needed. An
            // affect manager maps each key to a single affect, as ClearAffects shows.
            foreach (var list in mgr.dataList.Values)
            {
                foreach (SDataAction data in list)
                {
                    data.Clear();
                }
            }
        }

        private void ClearAffects(SDataAffectMgr mgr)
        {
            foreach (SDataAffect data in mgr.dataList.Values)
            {
                data.Clear();
            }
        }

        private void ClearDefaultData()
        {
            // The flag is cleared before any table is emptied, so IsInitialized reads false while
            // the tables are partly loaded.
            isInitialized = false;
            PlayerMgr.Clear();
            PlayerActionMgr.Clear();
            PlayerSkillMgr.Clear();
            PlayerAffectMgr.Clear();
            NPCMgr.Clear();
            MonsterMgr.Clear();
            MonsterActionMgr.Clear();
            MonsterAffectMgr.Clear();
            ItemMgr.Clear();
            PopupMgr.Clear();
            QuestMgr.Clear();
            ComboAttackMgr.Clear();
            BoxDropMgr.Clear();
            MarketMgr.Clear();
        }
    }
}
