/*
 * Runs a two-player duel. Init fixes both player limits at 2, InitGame registers two inspector
 * spawners, and once all players report Init the master gives index 0 the Blue team and index 1
 * the Red team. At start, the controller from the non-local spawner becomes the opponent. A round
 * is decided by a death, a disconnect during play, or play time passing limitTime; each path
 * records a winner, null for a draw, and enters WaitEnd, which logs the result.
 */
using UnityEngine;
using Photon;

namespace SA2
{
    public class PVPMgr : MultiPlayMgr
    {
        public PlayerSpawner playerSpawner1;
        public PlayerSpawner playerSpawner2;

        private PlayerController opponent = null;
        private PlayerController winner = null;

        private float limitTime = 60.0f;

        protected override void Init()
        {
            this.minPlayers = 2;
            this.maxPlayers = 2;

            base.Init();
        }

        protected override void InitGame()
        {
            // Added before base.InitGame, whose loop initialises every spawner in the list.
            this.playerSpawners.Add(this.playerSpawner1);
            this.playerSpawners.Add(this.playerSpawner2);

            base.InitGame();
        }

        public override void StartGame()
        {
            base.StartGame();

            // The opponent is whichever of the two spawners is not the local one.
            if (LocalPlayerSpawner != playerSpawner1)
            {
                opponent = (PlayerController)playerSpawner1.SpawnedController;
            }
            else
            {
                opponent = (PlayerController)playerSpawner2.SpawnedController;
            }
        }

        protected override void EndGame()
        {
            base.EndGame();

            this.ExitGame();
        }
        
        protected override void Update()
        {
            base.Update();
            // Checked every frame. Timeover acts only in Play, and it leaves Play itself, so it
            // decides at most once.
            if (play_time > limitTime)
            {
                Timeover();
            }
        }        

        protected override void IsAllInit()
        {
            base.IsAllInit();

            // Players are assigned only when NetworkMgr reports every player in Init. Their order
            // in the player list decides index and team.
            if (NetworkMgr.IsAll_SameGameProcess(GameProcess.Init))
            {
                PhotonPlayer[] player_list = NetworkMgr.GetPlayerList();

                for (int i = 0; i < player_list.Length; i++)
                {
                    PhotonPlayer photon_player = player_list[i];
                    if (photon_player != null)
                    {
                        switch (i)
                        {
                            case 0:
                                this.photonView.RPC("RPC_CreateGame", photon_player, i, TeamType.Blue);
                                break;

                            case 1:
                                this.photonView.RPC("RPC_CreateGame", photon_player, i, TeamType.Red);
                                break;

                            default:
                                Debug.LogError("pvp can play just 2 players");
                                break;
                        }
                    }
                }
            }
        }      

        protected override void WaitEndGame()
        {
            base.WaitEndGame();

            this.ShowResult();
        }

        private void ShowResult()
        {
            if (this.winner == null)
            {
                Debug.Log("draw");
            }
            else if (this.winner == localPlayer)
            {
                Debug.Log("win");
            }
            else
            {
                Debug.Log("loose");
            }
        }

        /// <summary>
        /// When time runs out, the player with less health loses.
        /// </summary>
        private void Timeover()
        {
            if (curProcess == GameProcess.Play)
            {
                // Compare Health...
                float myHealth = localPlayer.HP.health;
                float opponentHealth = opponent.HP.health;

                // For example, 40 against 55 makes the local player lose; equal health is a draw.
                if (myHealth < opponentHealth)
                    this.WhoisLooser(this.localPlayer);
                else if (myHealth > opponentHealth)
                    this.WhoisLooser(this.opponent);
                else
                    this.WhoisLooser(null);

                this.WaitEndGame();
            }
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer photon_player)
        {
            // A player leaving during play loses. The base handler then removes its game player.
            if (curProcess == GameProcess.Play)
            {
                PlayerController old_controller = (PlayerController)photon_player.TagObject;
                if (old_controller != null)
                {
                    this.WhoisLooser(old_controller);
                }

                this.WaitEndGame();
            }

            base.OnPhotonPlayerDisconnected(photon_player);
        }

        /// <summary>
        /// Turns a loser into a winner: null means a draw, and otherwise the other of the two
        /// players wins.
        /// </summary>
        private void WhoisLooser(PlayerController looser)
        {
            if (looser == null)
            {
                winner = null;
            }
            else if (looser != localPlayer)
            {
                winner = localPlayer;
            }
            else
            {
                winner = opponent;
            }
        }

        public override void OnPlayerDie(PlayerSpawner spawner)
        {
            // Each client reports only its own death, sent through the server so every client, the
            // sender included, receives it.
            if (spawner == this.LocalPlayerSpawner)
            {
                this.photonView.RPC("RPC_OnPlayerDie", PhotonTargets.AllViaServer, this.localPlayer.photonView.viewID);
            }
        }

        /// <summary>
        /// Overridden so OnEventPlayerEnd is not raised in a duel.
        /// </summary>
        public override void OnPlayerEnd(PlayerSpawner spawner)
        {
            return;
        }

        [PunRPC]
        public void RPC_OnPlayerDie(int view_id)
        {
            // Only the first death counts; later ones arrive after the process has left Play.
            if (this.curProcess != GameProcess.Play)
                return;

            PlayerController opponent = this.FindSpawnedController(view_id) as PlayerController;
            if (opponent != null)
            {
                this.WhoisLooser(opponent);
            }
            else
            {
                Debug.LogError("must be player", this);
            }

            this.WaitEndGame();
        }
    }
}
