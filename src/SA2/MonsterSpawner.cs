using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Spawns a monster whose stats come from a row of the monster table.
    /// </summary>
    public class MonsterSpawner : MonsterBaseSpawner
    {
        public int monsterIndex;

        SDataMonster monsterData;

        /// <summary>
        /// The row is looked up before the base builds the monster, whose Init reads it.
        /// </summary>
        public override void Init()
        {
            monsterData = SystemDataMgr.Instance.MonsterMgr.Find(monsterIndex);

            base.Init();
        }

        public SDataMonster GetMonsterData()
        {
            return monsterData;
        }
    }
}
