/*
 * Runs a two-player co-op match. It registers three spawners with the base class. Once every
 * networked player reports the Init process, it sends each one an RPC to create the game.
 */
using UnityEngine;

namespace SA2
{
	public class CoOpMgr : MultiPlayMgr
    {
        public PlayerSpawner playerSpawner1;
        public PlayerSpawner playerSpawner2;
        public PlayerSpawner playerSpawner3;

        protected override void Init()
        {
            // These are set before base.Init runs, so its setup sees the two-player limit.
            minPlayers = 2;
            maxPlayers = 2;

            base.Init();
        }

        protected override void InitGame()
        {
            playerSpawners.Add(playerSpawner1);
            playerSpawners.Add(playerSpawner2);
            playerSpawners.Add(playerSpawner3);
            
            base.InitGame();
        }

        protected override void IsAllInit()
        {
            base.IsAllInit();

            if (NetworkMgr.IsAll_SameGameProcess(GameMgr.GameProcess.Init))
            {
                PhotonPlayer[] pList = NetworkMgr.GetPlayerList();
                for( int i = 0; i < pList.Length; i++ )
                {
                    var player = pList[i];
                    if (player != null)
                    {
                        // Each player receives its own list index and the Blue team.
                        photonView.RPC("RPC_CreateGame", player, i, TeamType.Blue);
                    }
                }
            }
        }
    }
}
