/*
 * Runs a group of child monster spawners as one encounter through the states None, Dumb or Idle,
 * Attack, Die and End. Reset enters the starting state. Idle spawns every spawner and watches a
 * sphere for players, while player detection, spawned monsters that are hit or attack, or a summon
 * switch it to Attack. Spawners report back through OnSpawnedDie, which leads to Die once
 * spawnedSpawners is empty, and OnSpawnedEnd, which leads to OnEnd once diedSpawners is empty.
 * OnEnd either sends a summoned group back to its starting state or ends the encounter for the
 * game manager and the door.
 */
using UnityEngine;
using System.Collections.Generic;


namespace SA2
{
    public class Mother : MonoBehaviour
    {
        public enum State
        {
            None,
            Dumb,
            Idle,
            Attack,
            Die,
            End,
        }

        /// <summary>
        /// Assigned to the PhotonView in Init, but only while the network is connected.
        /// </summary>
        public int viewID;

        public bool dumbOnStart;

        public Transform destination;
        /// <summary>
        /// Radius of the player check in Idle; zero or less turns the check off.
        /// </summary>
        public float detectDistance;

        public ComponentBinding[] OnIdleMessage;
        public ComponentBinding[] OnAttackMessage;

        public ComponentBinding[] OnSpawnedSummonMessage;

        /// <summary>
        /// Threshold on a damaged spawned monster's normalized HP, compared only while attacking;
        /// the help messages fire at most once per Init, because onSpawnedHelp is then set to null.
        /// </summary>
        public float helpPercent;
        public ComponentBinding[] OnSpawnedHelpMessage;
        private List<ComponentBinding> onSpawnedHelp;

        public ComponentBinding[] OnSpawnedDieMessage;
        public ComponentBinding[] OnDieMessage;

        public BGM_Priority motherBGM = new BGM_Priority(string.Empty, 100);

        protected State curState = State.None;

        protected GameMgr gm;
        protected Transform cachedTransform;

        /// <summary>
        /// Every spawner found at Init; cleared and set to null in Clear and on a final End.
        /// </summary>
        protected List<MonsterBaseSpawner> allSpawners;
        /// <summary>
        /// Spawners currently spawned whose monsters have not died; the entry leaves when
        /// OnSpawnedDie reports it.
        /// </summary>
        protected List<MonsterBaseSpawner> spawnedSpawners;
        /// <summary>
        /// Despite the name, holds the spawners that have not yet reported their end; OnEnd runs
        /// when it becomes empty.
        /// </summary>
        protected List<MonsterBaseSpawner> diedSpawners;

        protected Door keepDoor;

        protected PhotonView photonView;

        /// <summary>
        /// Controller that started the current summon; while it is set, OnEnd returns to the
        /// starting state instead of ending the encounter.
        /// </summary>
        protected MonsterBaseController summoner;

        public State CurState { get { return curState; } }

        /// <summary>
        /// Initializes the active child spawners before collecting them into allSpawners. Inactive
        /// children are skipped by both GetComponentsInChildren calls.
        /// </summary>
        public void Init()
        {
            gm = GameMgr.Instance;
            cachedTransform = transform;

            List<MonsterBaseSpawner> list = new List<MonsterBaseSpawner>(
                        GetComponentsInChildren<MonsterBaseSpawner>());
            for (int i = 0; i < list.Count; ++i)
                list[i].Init();

            allSpawners = new List<MonsterBaseSpawner>(GetComponentsInChildren<MonsterBaseSpawner>());
            if (OnSpawnedHelpMessage.Length > 0)
                onSpawnedHelp = new List<ComponentBinding>(OnSpawnedHelpMessage);

            if (NetworkMgr.IsConnected())
            {
                photonView = GetComponent<PhotonView>();
                if (photonView == null)
                {
                    photonView = gameObject.AddComponent<PhotonView>();
                }
                photonView.viewID = viewID;
            }
        }

        /// <summary>
        /// From None it enters the starting state. From Attack it stops the music, resets the
        /// spawners that have not ended, drops both lists and starts again. From Die it forces
        /// OnEnd. Dumb, Idle and End are left unchanged.
        /// </summary>
        public void Reset()
        {
            switch (curState)
            {
                case State.None:
                    SetInitState();
                    break;

                case State.Attack:
                    gm.StopBGM(this, motherBGM.audio_id);
                    summoner = null;

                    if (diedSpawners != null && diedSpawners.Count > 0)
                    {
                        for (int i = 0; i < diedSpawners.Count; ++i)
                            diedSpawners[i].Reset();
                    }
                    if (spawnedSpawners != null)
                    {
                        spawnedSpawners.Clear();
                        spawnedSpawners = null;
                    }
                    if (diedSpawners != null)
                    {
                        diedSpawners.Clear();
                        diedSpawners = null;
                    }

                    SetCurState(State.None);
                    SetInitState();
                    break;

                case State.Die:
                    OnEnd();
                    break;
            }
        }

        /// <summary>
        /// Only after End, so listeners that missed them get the death messages again.
        /// </summary>
        public void ResendMessages()
        {
            if (curState == State.End)
            {
                Util.BroadCastEvent(OnSpawnedDieMessage);
                Util.BroadCastEvent(OnDieMessage);
            }
        }

        private void SetInitState()
        {
            if (dumbOnStart)
                OnDumb();
            else
                OnIdle();
        }

        public void Clear()
        {
            if (allSpawners != null)
            {
                for (int i = 0; i < allSpawners.Count; ++i)
                {
                    allSpawners[i].Clear();
                }
                allSpawners.Clear();
                allSpawners = null;
            }

            if (onSpawnedHelp != null)
                onSpawnedHelp.Clear();
            onSpawnedHelp = null;
        }

        /// <summary>
        /// Does nothing while the game is suspended, and only the Idle state does any work.
        /// </summary>
        private void Update()
        {
            if (gm.IsSuspend())
            {
                return;
            }

            switch (curState)
            {
                case State.Idle:
                    if (detectDistance > 0)
                    {
                        // CheckSphere is true as soon as any collider on the player layer overlaps
                        // the detection sphere.
                        int mask = 1 << LayerMask.NameToLayer("player");
                        if (Physics.CheckSphere(cachedTransform.position, detectDistance, mask))
                        {
                            OnAttack();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only valid from None; it hides all spawners so nothing appears until something calls
        /// OnIdle or OnAttack.
        /// </summary>
        private void OnDumb()
        {
            if (curState != State.None)
                return;

            for (int i = 0; i < allSpawners.Count; ++i)
                allSpawners[i].gameObject.SetActive(false);

            SetCurState(State.Dumb);
        }

        /// <summary>
        /// Valid from None or Dumb. Both tracking lists start as copies of all spawners, and each
        /// spawner is activated and spawned.
        /// </summary>
        public void OnIdle()
        {
            if (curState == State.Idle || curState == State.Attack ||
                curState == State.Die || curState == State.End)
                return;
            
            diedSpawners = new List<MonsterBaseSpawner>(allSpawners);
            spawnedSpawners = new List<MonsterBaseSpawner>(allSpawners);

            for (int i = 0; i < spawnedSpawners.Count; ++i)
            {
                spawnedSpawners[i].gameObject.SetActive(true);
                spawnedSpawners[i].Spawn();
            }

            Util.BroadCastEvent(OnIdleMessage);

            SetCurState(State.Idle);
        }

        /// <summary>
        /// Valid from None, Dumb or Idle, and only with a living caller. Up to one ring point is
        /// requested per spawner, and only the first points.Count spawners are used: with 5
        /// spawners and 3 points, spawners 0 to 2 are moved to the points, face the caller's
        /// forward and are spawned. This replaces any lists made earlier by OnIdle.
        /// </summary>
        public void OnSummon(MonsterBaseController from)
        {
            if (curState == State.Attack || curState == State.Die || curState == State.End)
                return;

            List<MonsterBaseSpawner> list = new List<MonsterBaseSpawner>(allSpawners);

            if (from != null && from.IsAlive)
            {
                Vector3 startPos = from.CachedTransform.position;
                Vector3 forward = from.CachedTransform.forward;
                List<Vector3> points = Util.GetAroundPoints(startPos, forward, 90f, list.Count, 3f);
                if (points.Count == 0)
                {
                    Debug.LogWarning("fail to get teleport points", this);
                    return;
                }

                summoner = from;
                summoner.OnStartSummon();

                spawnedSpawners = new List<MonsterBaseSpawner>();
                for (int i = 0; i < points.Count; ++i)
                {
                    spawnedSpawners.Add(allSpawners[i]);
                }

                diedSpawners = new List<MonsterBaseSpawner>(spawnedSpawners);

                for (int i = 0; i < spawnedSpawners.Count; ++i)
                {
                    spawnedSpawners[i].CachedTransform.position = points[i];
                    spawnedSpawners[i].CachedTransform.forward = forward;
                    spawnedSpawners[i].gameObject.SetActive(true);
                    spawnedSpawners[i].Spawn();
                }

                OnAttack();
            }
        }

        /// <summary>
        /// From None or Dumb there are no lists yet, so OnIdle spawns everything first and the
        /// group then goes straight on to attack in the same call.
        /// </summary>
        public void OnAttack()
        {
            if (curState == State.Attack || curState == State.Die || curState == State.End)
                return;

            if (spawnedSpawners == null)
            {
                OnIdle();
            }

            for (int i = 0; i < spawnedSpawners.Count; ++i)
                spawnedSpawners[i].Attack();
            Util.BroadCastEvent(OnAttackMessage);

            if (keepDoor != null)
                keepDoor.OnClose();

            gm.PlayBGM(this, motherBGM.audio_id, motherBGM.priority);

            SetCurState(State.Attack);
        }

        /// <summary>
        /// Entered when the last spawned monster dies; the music keeps playing until OnEnd.
        /// </summary>
        private void OnDie()
        {
            if (curState == State.Die || curState == State.End)
                return;

            Util.BroadCastEvent(OnDieMessage);
            gm.OnMotherDie(this);

            SetCurState(State.Die);
        }

        /// <summary>
        /// Called from Reset in Die or when the last spawner ends. With a summoner and a game still
        /// running, the group returns to its starting state and the summoner is released. Otherwise
        /// the game manager and door are told, every spawner is cleared, the music stops and the
        /// way to destination is shown.
        /// </summary>
        private void OnEnd()
        {
            if (curState == State.End)
            {
                return;
            }

            Debug.Log("mother on end", this);
            spawnedSpawners.Clear();
            spawnedSpawners = null;
            diedSpawners.Clear();
            diedSpawners = null;

            if (summoner != null && !gm.IsGameEnd())
            {
                SetCurState(State.None);
                SetInitState();

                summoner.OnEndSummon();
                summoner = null;
            }
            else
            {
                gm.OnMotherEnd(this);

                if (keepDoor != null)
                    keepDoor.OnKeeperEnd(this);

                SetCurState(State.End);

                for (int i = 0; i < allSpawners.Count; ++i)
                {
                    allSpawners[i].Clear();
                }
                allSpawners.Clear();
                allSpawners = null;

                gm.StopBGM(this, motherBGM.audio_id);
                if (destination != null)
                    gm.ShowMeTheWay(destination);
            }
        }

        /// <summary>
        /// A hit in Idle starts the attack. During Attack, if helpPercent is 0.3 and a damaged
        /// monster falls to 0.25 HP, the help messages are broadcast once.
        /// </summary>
        public void OnSpawnedDamage(MoveController controller)
        {
            switch (curState)
            {
                case State.Idle:
                    OnAttack();
                    break;

                case State.Attack:
                    if (onSpawnedHelp != null)
                    {
                        if (controller.HP.NormalizedHP < helpPercent)
                        {
                            Util.BroadCastEvent(onSpawnedHelp.ToArray());
                            onSpawnedHelp = null;
                        }
                    }
                    break;
            }
        }

        public void OnSpawnedAttack()
        {
            switch (curState)
            {
                case State.Idle:
                    OnAttack();
                    break;
            }
        }

        public void OnSpawnedSummon(MoveController summoner)
        {
            Util.BroadCastEvent(OnSpawnedSummonMessage, summoner);
        }

        /// <summary>
        /// A spawner not in the list is logged and ignored, so a repeated report cannot trigger
        /// OnDie again.
        /// </summary>
        public void OnSpawnedDie(MonsterBaseSpawner spawner)
        {
            if (spawnedSpawners.Contains(spawner))
            {
                spawnedSpawners.Remove(spawner);
                Util.BroadCastEvent(OnSpawnedDieMessage);
                if (spawnedSpawners.Count == 0)
                    OnDie();
            }
            else
            {
                Debug.LogError("not exist spawner " + spawner.name);
            }
        }

        /// <summary>
        /// Mirrors OnSpawnedDie for the end reports, and leads to OnEnd instead of OnDie.
        /// </summary>
        public void OnSpawnedEnd(MonsterBaseSpawner spawner)
        {
            if (diedSpawners.Contains(spawner))
            {
                diedSpawners.Remove(spawner);
                if (diedSpawners.Count == 0)
                    OnEnd();
            }
            else
            {
                Debug.LogError("not exist spawner " + spawner.name);
            }
        }

        public void SetDoor(Door door)
        {
            keepDoor = door;
        }

        /// <summary>
        /// The only place curState is assigned.
        /// </summary>
        private void SetCurState(State state)
        {
            curState = state;
        }

        /// <summary>
        /// Draws the detection radius in the editor and a red line to each component that any
        /// message array targets.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (detectDistance > 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, detectDistance);
            }

            List<ComponentBinding> list = new List<ComponentBinding>();
            if (OnIdleMessage.Length > 0)
                list.AddRange(OnIdleMessage);
            if (OnAttackMessage.Length > 0)
                list.AddRange(OnAttackMessage);
            if (OnSpawnedSummonMessage.Length > 0)
                list.AddRange(OnSpawnedSummonMessage);
            if (OnSpawnedHelpMessage.Length > 0)
                list.AddRange(OnSpawnedHelpMessage);
            if (OnSpawnedDieMessage.Length > 0)
                list.AddRange(OnSpawnedDieMessage);
            if (OnDieMessage.Length > 0)
                list.AddRange(OnDieMessage);

            foreach (var o in list)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, o.component.transform.position);
            }
        }
    }
}
