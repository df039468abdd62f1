using UnityEngine;
using System.Collections.Generic;

using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;

namespace SA2
{
    public class MonsterBaseController : MoveController
    {
        public System.Action<MonsterBaseController> OnEventSetGauge = null;
        public System.Action<bool> OnEventDestroyGauge = null;
        public System.Action<MonsterBaseController> OnEventDropItem = null;
        public System.Action OnEventOnDie = null;
        public System.Action<Affect, Ability, MonsterBaseController> OnEventDamageGauge = null;
        public System.Action<AbnormalType> OnEventSetAbnormalHPGauge = null;

        public bool showGaugeOnHUD = false;
        protected Blackboard blackBoard = null;
        protected BehaviourTreeOwner behaviourTree = null;

        [HideInInspector]
        public bool warnAttack = false;
        [HideInInspector]
        public bool canSummon = true;
        [HideInInspector]
        public GameObject curPatrolPoint = null;
        protected List<GameObject> patrol_points = null;
        protected UnityEngine.AI.NavMeshAgent naviAgent = null;
        public UnityEngine.AI.NavMeshAgent NaviAgent { get { return naviAgent; } }

        public override void Init(Spawner spawner)
        {
            base.Init(spawner);

            if (characterController != null)
            {
                characterController.stepOffset = 0.1f;
            }

            blackBoard = GetComponent<Blackboard>();
#if UNITY_EDITOR
            if (blackBoard == null)
                Debug.LogError("no black board " + name, this);
#endif
            behaviourTree = GetComponent<BehaviourTreeOwner>();
#if UNITY_EDITOR
            if (behaviourTree == null)
                Debug.LogError("no beahvior tree " + name, this);
#endif
            MonsterBaseSpawner character_spawner = (MonsterBaseSpawner)spawner;

            if (character_spawner != null)
            {
                patrol_points = character_spawner.GetPatrolPoints();
#if UNITY_EDITOR
                if (patrol_points == null)
                    Debug.LogError("no error " + name, this);
#endif
                if (patrol_points != null && blackBoard != null)
                {
                    blackBoard.SetValue("patrolPoints", patrol_points);
                }
            }

            naviAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();

            if (naviAgent != null)
            {
                if (characterController != null)
                {
                    naviAgent.radius = characterController.radius;
                    naviAgent.height = characterController.height;
                }
                naviAgent.autoTraverseOffMeshLink = false;
                naviAgent.stoppingDistance = 0.2f;
            }


            if (blackBoard != null && characterAnimation != null)
            {
                blackBoard.SetValue("characterAnimator", characterAnimation.animator);
            }
        }

        public override void Reset()
        {
            base.Reset();

            cachedObject.tag = "Monster";
            warnAttack = false;
            canSummon = true;

            if (blackBoard != null)
            {
                if (blackBoard["waitFlag"] != null)
                {
                    blackBoard.SetValue("waitFlag", false);
                }
                if (blackBoard["PhaseOn"] != null)
                {
                    blackBoard.SetValue("PhaseOn", false);
                }
                if (blackBoard["wanderFlag"] != null)
                {
                    blackBoard.SetValue("wanderFlag", false);
                }
                if (blackBoard["encounterFlag"] != null)
                {
                    blackBoard.SetValue("encounterFlag", false);
                }
                if (blackBoard["EvadeFailureChance"] != null)
                {
                    blackBoard.SetValue("EvadeFailureChance", 0);
                }
            }
        }

        public override void OnSpawn(bool is_local)
        {
            base.OnSpawn(is_local);

            StartBehaviourTree();

            if (!showGaugeOnHUD)
            {
                ShowGauge();
            }
        }

        public override void OnDespawn()
        {
            base.OnDespawn();

            StopBehaviourTree();
            ClearTargetController();
        }

        private void StartNavi()
        {
            if (naviAgent != null)
            {
                if (!naviAgent.enabled)
                {
                    naviAgent.enabled = true;

                    if (naviAgent.isOnNavMesh)
                    {
                        naviAgent.isStopped = false;
                    }
                }
            }
        }

        private void StopNavi()
        {
            if (naviAgent != null)
            {
                if (naviAgent.enabled)
                {
                    if (naviAgent.isOnNavMesh)
                    {
                        naviAgent.isStopped = true;
                    }
                    naviAgent.enabled = false;
                }
            }
        }

        public override void StartBehaviourTree()
        {
            if (!IsAlive)
            {
                return;
            }

            Move(Vector3.zero);
            StartNavi();
            
            if (behaviourTree != null && !behaviourTree.isRunning)
            {
                behaviourTree.StartBehaviour();
            }
        }

        public override void StopBehaviourTree()
        {
            Move(Vector3.zero);

            if (behaviourTree != null && behaviourTree.isRunning)
            {
                behaviourTree.StopBehaviour();
            }
            StopNavi();
        }

        public override void OnWarnAttack()
        {
            warnAttack = true;
        }

        public override void SetTargetController(MoveController target)
        {
            base.SetTargetController(target);

            if (targetController != null && spawner != null)
            {
                spawner.OnSpawnedAttack();
            }
        }

        public override void SetDetectDistance(float detect_distance)
        {
            blackBoard.SetValue("detectDistance", detect_distance);
        }

        protected override void SendDamage(Affect affect)
        {
            if (isLocal && affect.Creator.CompareTag("Player"))
            {
                base.SendDamage(affect);
            }
        }

        public override void Teleport(Vector3 pos, Vector3 forward)
        {
            base.Teleport(pos, forward);

            if (naviAgent != null)
            {
                naviAgent.Warp(pos);
            }

            if (targetController != null)
            {
                cachedTransform.forward = targetController.CachedTransform.position - cachedTransform.position;
            }
        }

        public override bool Can_SendMessage()
        {
            if (NetworkMgr.IsConnected() == false)
            {
                return false;
            }
            else
            {
                if (isLocal == false || NetworkMgr.IsMasterClient() == false)
                {
                    return false;
                }
            }

            return true;
        }

        protected override void OnDamage(Affect_Damage affect)
        {
            base.OnDamage(affect);

            if (OnEventDamageGauge != null)
            {
                OnEventDamageGauge(affect, ability, this);
            }
        }

        protected override void Die(Affect_Damage affect)
        {
            base.Die(affect);
        }
        
        public override void SetAbnormalHPGauge(AbnormalType type)
        {
            if (OnEventSetAbnormalHPGauge != null)
            {
                OnEventSetAbnormalHPGauge(type);
            }
        }

        public void OnStartSummon()
        {
            canSummon = false;
        }

        public void OnEndSummon()
        {
            canSummon = true;
        }

        public void ShowGauge()
        {
            if (OnEventSetGauge != null)
            {
                OnEventSetGauge(this);
            }
        }

        public void HideGauge()
        {
            if (OnEventDestroyGauge != null)
            {
                OnEventDestroyGauge(true);
            }
        }

        protected override void OnEnd()
        {
            if (OnEventDropItem != null)
            {
                OnEventDropItem(this);
            }
            
            HideGauge();

            base.OnEnd();
        }
    }
}
