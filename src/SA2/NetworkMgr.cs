using ExitGames.Client.Photon;

namespace SA2
{
    /// <summary>
    /// The game's calls into Photon. Each client shares its game process as a player property,
    /// so the master can tell when every player has reached the same step.
    /// </summary>
    public static class NetworkMgr
    {
        const string GameProcessKey = "GameProcess";

        public static double Time
        {
            get { return PhotonNetwork.time; }
        }

        public static void Connect(string gameVersion)
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
        }

        public static bool IsConnected()
        {
            return PhotonNetwork.connected;
        }

        public static bool IsInRoom()
        {
            return PhotonNetwork.inRoom;
        }

        public static bool IsMasterClient()
        {
            return PhotonNetwork.isMasterClient;
        }

        public static void JoinRandomRoom()
        {
            PhotonNetwork.JoinRandomRoom();
        }

        public static void CreateRoom(string roomName, RoomOptions options)
        {
            PhotonNetwork.CreateRoom(roomName, options);
        }

        public static PhotonPlayer[] GetPlayerList()
        {
            return PhotonNetwork.playerList;
        }

        public static int AllocateViewID()
        {
            return PhotonNetwork.AllocateViewID();
        }

        public static void SetPlayer_GameProcess(GameMgr.GameProcess process)
        {
            Hashtable properties = new Hashtable();
            properties[GameProcessKey] = (int)process;
            PhotonNetwork.player.SetCustomProperties(properties);
        }

        /// <summary>
        /// A player that has not shared a process yet does not count as being at it.
        /// </summary>
        public static bool IsAll_SameGameProcess(GameMgr.GameProcess process)
        {
            PhotonPlayer[] players = PhotonNetwork.playerList;
            for (int i = 0; i < players.Length; i++)
            {
                object value = players[i].CustomProperties[GameProcessKey];
                if (value == null || (int)value != (int)process)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
