/*
 * Puts a Photon room flow on top of GameMgr. Init connects; reaching the master server joins a
 * random room, or creates one capped at maxPlayers when that fails; joining runs InitGame. Every
 * process change is published as a player property while in a room, and the master client
 * re-checks room progress when properties change or a player leaves. RPC_CreateGame builds the
 * local game and tells the others to spawn a matching remote player under the same view ID. Once
 * the master counts as many game players as room players, it sends RPC_StartGame to everyone, and
 * each client starts after a shared delay.
 */
using UnityEngine;
using System;
using Photon;

namespace SA2
{
    public class MultiPlayMgr : GameMgr
    {

        /// <summary>
        /// minPlayers gates property-change handling; maxPlayers is used only when this client
        /// creates the room.
        /// </summary>
        protected byte minPlayers = 1;
        protected byte maxPlayers = 4;

        protected override void Init()
        {
            base.Init();

            NetworkMgr.Connect(GameCore.BundleVersion);
        }

        protected override void CreateGame()
        {
            base.CreateGame();
        }

        protected override void SetGameProcess(GameProcess process)
        {
            base.SetGameProcess(process);

            // Changes are published only while connected and in a room, so the others can see
            // which stage this client has reached.
            if (NetworkMgr.IsConnected() && NetworkMgr.IsInRoom())
            {
                NetworkMgr.SetPlayer_GameProcess(this.curProcess);
            }
        }
        
        public override void OnConnectedToMaster()
        {
            Debug.Log("OnConnectedToMaster", this);

            NetworkMgr.JoinRandomRoom();
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("OnJoinedRoom", this);

            this.InitGame();
        }

        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            // Reached when no random room could be joined: an unnamed room is created with the
            // player cap.
            RoomOptions options = new RoomOptions();
            options.MaxPlayers = this.maxPlayers;

            NetworkMgr.CreateRoom(null, options);
        }

        public override void OnCustomAuthenticationFailed(string debugMessage)
        {
            Debug.Log("OnCustomAuthenticationFailed " + debugMessage);
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer photon_player)
        {
            Debug.Log("OnPhotonPlayerDisconnected", this);

            // TagObject was set to the controller in RPC_CreateGame or RPC_SpawnRemotePlayer,
            // which lets the leaver's game player be removed and the camera stop following it.
            PlayerController old_controller = (PlayerController)photon_player.TagObject;
            if (old_controller != null)
            {
                this.RemoveGamePlayer(old_controller.photonView.viewID);
                
                if (this.localPlayer.TargetController != null
                    && this.localPlayer.TargetController == old_controller)
                {
                    this.localPlayer.CameraMan.ClearTargetController();
                }
            }
            else
            {
                Debug.LogError("player tag object is null");
            }

            // A player leaving lowers the room count, which may complete the stage the master is
            // waiting on, so the matching check runs again.
            if (NetworkMgr.IsMasterClient())
            {
                switch (this.curProcess)
                {
                    case GameProcess.Init:
                        this.IsAllInit();
                        break;

                    case GameProcess.Create:
                        this.IsAllSpanwed();
                        break;
                }
            }
        }

        public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            // Property changes are ignored while fewer than minPlayers are in the room.
            if (NetworkMgr.GetPlayerList().Length < this.minPlayers) { return; }

            if (NetworkMgr.IsMasterClient())
            {
                switch (this.curProcess)
                {
                    case GameProcess.Init:
                        this.IsAllInit();
                        break;
                }
            }
        }

        /// <summary>
        /// Empty here; subclasses decide how spawner indexes are given out once every player
        /// reports Init.
        /// </summary>
        protected virtual void IsAllInit()
        {
        }

        protected void IsAllSpanwed()
        {
            // For example, 2 room players and 2 registered game players starts the game, stamped
            // with the master's network time.
            if (NetworkMgr.GetPlayerList().Length == this.gamePlayers.Count)
            {
                this.photonView.RPC("RPC_StartGame", PhotonTargets.All, NetworkMgr.Time);
            }
        }

        [PunRPC]
        public void RPC_CreateGame(int spawner_index, TeamType team_type)
        {
            // Rejects indexes outside playerSpawners before LocalPlayerSpawner can use them.
            if (spawner_index < 0 || spawner_index >= this.playerSpawners.Count)
            {
                Debug.LogError("invalid player spawner index " + spawner_index, this);
                return;
            }

            this.localPlayerSpawnerIndex = spawner_index;

            string player_name = Util.AppendString("Player_", spawner_index + 1);
            
            // The local spawner is flagged true and gets the equipped items; remote spawners get
            // false and no items.
            this.LocalPlayerSpawner.SetPlayerInfo(true, team_type, Player.Instance.Level, player_name, Player.Instance.InvenMgr.GetEquippedItems());

            this.CreateGame();

            if (this.localPlayer != null)
            {
                PhotonView spawned_photon_view = this.localPlayer.photonView;
                if (spawned_photon_view != null)
                {
                    // Storing the controller on its owner lets OnPhotonPlayerDisconnected find it
                    // later.
                    spawned_photon_view.owner.TagObject = this.localPlayer;

                    // 모든 플레이어가 로컬 플레이어의 포톤 정보로 로컬 플레이어를 생성한다.
                    this.photonView.RPC("RPC_SpawnRemotePlayer", PhotonTargets.Others, spawned_photon_view.viewID, spawner_index, team_type, Player.Instance.Level, player_name);

                    if (NetworkMgr.IsMasterClient())
                    {
                        this.IsAllSpanwed();
                    }
                }
            }
        }

        [PunRPC]
        public void RPC_SpawnRemotePlayer(int view_id, int spawner_index, TeamType team_type, int lv, string name)
        {
            if (spawner_index < 0 || spawner_index >= this.playerSpawners.Count)
            {
                Debug.LogError("invalid player spawner index " + spawner_index, this);
                return;
            }

            PlayerSpawner spawner = this.playerSpawners[spawner_index];
            spawner.SetPlayerInfo(false, team_type, lv, name, null);

            // Each spawner holds one player, so a second spawn for a filled index is logged and
            // skipped.
            if (spawner.SpawnedController == null)
            {
                GameObject spawned_object = spawner.Spawn();

                if (spawned_object != null)
                {
                    PlayerController spawned_controller = spawner.SpawnedController as PlayerController;
                    if (spawned_controller != null)
                    {
                        PhotonView spawned_photon_view = spawned_controller.photonView;
                        if (spawned_photon_view != null)
                        {
                            // Reuses the sender's view ID so that both clients address the same
                            // player through one PhotonView ID.
                            spawned_photon_view.viewID = view_id;

                            spawned_photon_view.owner.TagObject = spawned_controller;

                            this.AddGamePlayer(spawned_photon_view.viewID, spawner);

                            if (NetworkMgr.IsMasterClient())
                            {
                                this.IsAllSpanwed();
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("player spawner is not empty", this);
            }
        }

        [PunRPC]
        public void RPC_StartGame(double start_time)
        {
            // Repeated start calls are ignored once playing.
            if (this.curProcess == GameProcess.Play)
                return;

            float duration = 3.0f;

            // The delay is measured from the master's start time. For example, a start at 10.0
            // received at 11.2 gives delta 1.2 and starts 1.8 s later; a delta over 3 starts now,
            // and a negative delta is clamped to 0, giving the full 3 s.
            float delta = (float)(NetworkMgr.Time - start_time);
            if (delta < 0.0f)
            {
                delta = 0.0f;
            }

            if (delta > duration)
            {
                this.StartGame();
            }
            else
            {
                Invoke("StartGame", duration - delta);
            }
        }
    }
}
