/*
 * Runs a single-player stage on top of GameMgr. It sets up the local player's spawner and the end
 * point, creates the local player from the stored player profile, and handles start, reset, clear
 * and death. On start or reset it can trace a navmesh path from the player to a destination and
 * fly an indicator object along it. The path list also serves as a flag that an indicator is in
 * flight until its tween completes. Dialogs, tips, success and reset are passed on through the
 * public Action fields, each called only when set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System;

namespace SA2
{
    public class SinglePlayMgr : GameMgr
    {
        public Action OnEventSuccess;
        public Action OnEventResetGame;
        public Action<int> OnEventShowDialog;
        public Action<string> OnEventShowTip;

        public PlayerSpawner playerSpawner;
        public EndPoint endPoint;
        public Transform destination;
        /// <summary>
        /// This is the last destination a path was shown to; ResetGame shows the way to it again.
        /// </summary>
        Transform curDestination;
        public GameObject indicatorPrefab;
        /// <summary>
        /// The list is non-null from a successful path search until the indicator tween ends, and
        /// while it is set ShowMeTheWay does nothing.
        /// </summary>
        List<Vector3> toDestinationPath; // for nav mesh indicator
        public int startDialogIndex;
        public int endDialogIndex;

        protected override void Init()
        {               
            base.Init();
            InitGame();
        }

        protected override void InitGame()
        {
            playerSpawners.Add(playerSpawner);
            if (endPoint != null) {
                endPoint.Init();
            }
            else {
                Debug.LogWarning("need endpoint",this);
            }


            base.InitGame();

        }

        protected override void WaitEndGame()
        {          
            base.WaitEndGame();

            // The loop runs over a copy of the controller values, so it is unaffected if killing a
            // monster changes spawnedControllers.
            var monsters = new List<MoveController>(spawnedControllers.Values);
            foreach(var monster in monsters) {
                var m = monster as MonsterController;
                if (m != null && m.IsAlive) {
                    m.KillMySelf(DestructionType.Normal);
                }
            }
            PlayBGM(this, successBGM.audio_id, successBGM.priority);
            if (OnEventSuccess != null) {
                OnEventSuccess();
            }
        }
        protected override void EndGame()
        {
            // An endDialogIndex of 0 or less means no closing dialog is shown.
            if (endDialogIndex > 0) {
                ShowDialog(endDialogIndex);
            }
            // Invoke finds ShowEndPoint by its name string, so renaming that method stops the end
            // point from turning on; it turns on 3 seconds after the clear.
            Invoke("ShowEndPoint", 3.0f);
            base.EndGame();
        }

        void ShowEndPoint()
        {
            if (endPoint != null) {
                endPoint.On();
            }
        }

        protected  void Start()
        {
            CreateGame();
        }

        protected override void CreateGame()
        {
            // Single play always uses spawner index 0, and the player id is built from "Player_"
            // and index + 1, which is 1.
            localPlayerSpawnerIndex = 0;

            string player_id = Util.AppendString("Player_", localPlayerSpawnerIndex + 1);
            // The local player joins the blue team with the level and equipped items taken from
            // the Player singleton.
            LocalPlayerSpawner.SetPlayerInfo(true, TeamType.Blue, Player.Instance.Level, player_id, Player.Instance.InvenMgr.GetEquippedItems());

            base.CreateGame();
        }
        public override void ResetGame()
        {
            base.ResetGame();

            // Entities are reset and the player is respawned before the path is shown again, so
            // the indicator starts from the respawn position.
            ResetEntities();
            RespawnLocalPlayer();

            if (curDestination != null) {
                ShowMeTheWay(curDestination);
            }

            if (OnEventResetGame != null) {
                OnEventResetGame();
            }
        }
        public override void StartGame()
        {
            if (destination != null) {           
                ShowMeTheWay(destination);
            }

            SetPotionCount(2, 3);
            base.StartGame();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            indicatorPrefab = null;
        }

        public override void ShowMeTheWay(Transform dest)
        {
            if (dest == null) {
                return;
            }

            if (localPlayer == null) {
                return;
            }

            // An indicator is already flying, so a new one waits until EndIndicator clears the
            // path.
            if (toDestinationPath != null) {
                return;
            }

            // No guide is shown while any Mother is in its Attack state.
            foreach (var mother in allMothers) {
                if (mother.CurState == Mother.State.Attack) {
                    return;
                }
            }

            var from = localPlayer.CachedTransform.position;
            var to = dest.position;
            var path = new NavMeshPath();
            // The search is limited to the navmesh area named "Walkable" by turning its area index
            // into a one-bit mask; for example, area index 3 gives mask 8.
            int walkable_mask = 1 << NavMesh.GetAreaFromName("Walkable");
            var found = NavMesh.CalculatePath(from, to, walkable_mask, path);

            // Only a complete path with at least two corners is used; any other result leaves
            // toDestinationPath and curDestination unchanged.
            if (found && path.status == NavMeshPathStatus.PathComplete && path.corners.Length > 1) {
                toDestinationPath = new List<Vector3>();

                var pos = localPlayer.CachedTransform.position;
                // Each point, starting with the player's own position, is raised 3 units.
                pos.y += 3.0f;
                toDestinationPath.Add(pos);
                for (int i = 0; i < path.corners.Length; ++i) {
                    pos = path.corners[i];
                    // A corner within 0.3 units of the world origin is still added, but the extra
                    // increment makes the loop skip the corner after it.
                    if (Vector3.Distance(pos, Vector3.zero) < 0.3f) {
                        ++i;
                    }
                    pos.y += 3.0f;
                    toDestinationPath.Add(pos);
                }

                ShowIndicator();
             
                // The destination is remembered only after a path was built, so that ResetGame can
                // show it again.
                curDestination = dest;
            }
        }

        void ShowIndicator()
        {
            if (indicatorPrefab == null) {
                Debug.LogWarning("indicator prefab is null",this);
                return;
            }

            var arrow = GameObject.Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity) as GameObject;

            if (arrow != null) {

                var pos = localPlayer.CachedTransform.position;
                pos.y += 3.0f;
                arrow.transform.position = pos;
                var last_one = toDestinationPath[toDestinationPath.Count - 1];
                // The spline tween is given at least four points: a short path gets copies of its
                // last point, each 0.1 higher, so two points become four, with the copies at +0.1
                // and +0.2.
                while (toDestinationPath.Count < 4) {
                    last_one.y += 0.1f;
                    toDestinationPath.Add(last_one);
                }
                var tw = LeanTween.moveSpline(arrow, toDestinationPath.ToArray(), 20.0f);
                tw.speed = 20.0f;
                // EndIndicator clears the path when the tween ends, which lets ShowMeTheWay run
                // again.
                tw.setOnComplete(EndIndicator);
                Debug.Log("ShowIndicator " + Time.time,this);


            }
            else {
                Debug.LogError("fail to create indicator",this);
            }
        }

        void EndIndicator()
        {
            toDestinationPath = null;

            Debug.Log("EndIndicator "+ Time.time,this);
        }

        public override void OnPlayerDie(PlayerSpawner spawner)
        {
            base.OnPlayerDie(spawner);
            PlayBGM(this, failBGM.audio_id, failBGM.priority);
        }
        public override void OnPlayerPickEndPoint(Transform tr)
        {
            // The player is moved onto the end point and turned to face its forward direction
            // before being told the point was picked.
            localPlayer.Teleport(tr.position, tr.forward);
            localPlayer.OnPlayerPickEndPoint();
        }
        public override void OnPlayerTriggerRespawnPoint(Vector3 pos, Quaternion rot)
        {
            base.OnPlayerTriggerRespawnPoint(pos, rot);
            // The local spawner stores the trigger's position and rotation as the place of the
            // next respawn.
            LocalPlayerSpawner.SetRespawnPoint(pos, rot);
        }

        public override void ShowDialog(int index)
        {
            // The index is passed through unchanged; with no listener, nothing happens.
            if (OnEventShowDialog != null) {
                OnEventShowDialog(index);
            }
        }
        public override void ShowTip(string local_key)
        {
            if (OnEventShowTip != null) {
                OnEventShowTip(local_key);
            }
        }
    }
}
