using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    /// <summary>
    /// Holds one monster built from the prefab, and reports what happens to it to the Mother it
    /// sits under.
    /// </summary>
    public class MonsterBaseSpawner : ItemBaseSpawner
    {
        public GameObject prefab;

        public List<GameObject> patrolPoints = new List<GameObject>();

        /// <summary>
        /// How far the monster looks for a target once its Mother attacks.
        /// </summary>
        public float attackDetectDistance = 30f;

        protected Mother mother;

        /// <summary>
        /// Online, only the master runs the monster; the others follow it.
        /// </summary>
        public override void Init()
        {
            base.Init();

            isLocal = NetworkMgr.IsConnected() == false || NetworkMgr.IsMasterClient();
            mother = GetComponentInParent<Mother>();

            PoolInstance();
        }

        protected override void PoolInstance()
        {
            spawned = (GameObject)Instantiate(prefab, cachedTransform.position, cachedTransform.rotation);
            spawned.name = prefab.name;

            base.PoolInstance();

            // The level keeps its characters by view ID: the HUD's gauges and the end of the
            // level find the monsters there.
            if (spawnedController != null && spawnedController.photonView != null && gm != null)
            {
                spawnedController.photonView.viewID = NetworkMgr.AllocateViewID();
                gm.AddSpawnedController(spawnedController.photonView.viewID, spawnedController);
            }
        }

        public override void Clear()
        {
            if (spawnedController != null && spawnedController.photonView != null && gm != null)
            {
                gm.RemoveSpawnedController(spawnedController.photonView.viewID);
            }

            base.Clear();
        }

        public List<GameObject> GetPatrolPoints()
        {
            return patrolPoints;
        }

        /// <summary>
        /// A live monster widens its search so it finds the players.
        /// </summary>
        public void Attack()
        {
            if (spawnedController != null && spawnedController.IsAlive)
            {
                spawnedController.SetDetectDistance(attackDetectDistance);
            }
        }

        public override void OnSpawnedSummon(MoveController summoner)
        {
            if (mother != null)
            {
                mother.OnSpawnedSummon(summoner);
            }
        }

        public override void OnSpawnedDamage()
        {
            if (mother != null)
            {
                mother.OnSpawnedDamage(spawnedController);
            }
        }

        public override void OnSpawnedAttack()
        {
            if (mother != null)
            {
                mother.OnSpawnedAttack();
            }
        }

        public override void OnSpawnedDie()
        {
            if (mother != null)
            {
                mother.OnSpawnedDie(this);
            }
        }

        /// <summary>
        /// The monster goes back to the spawner before the Mother hears of it, so a Mother that
        /// ends on this call can clear every spawner.
        /// </summary>
        public override void OnSpawnedEnd()
        {
            base.OnSpawnedEnd();

            if (mother != null)
            {
                mother.OnSpawnedEnd(this);
            }
        }
    }
}
