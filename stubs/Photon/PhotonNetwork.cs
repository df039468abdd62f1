// Stand-in for PUN Classic's PhotonNetwork: a room server inside this process; this client makes the room, and a test may add the other clients.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    public static ConnectionState connectionState = ConnectionState.Disconnected;
    public static bool inRoom = false;
    public static PhotonPlayer player = new PhotonPlayer(-1, string.Empty);

    private static List<PhotonPlayer> players = new List<PhotonPlayer>();
    private static int lastUsedViewSubId = 0;
    private static Stopwatch clock = Stopwatch.StartNew();
    private static List<Action> pending = new List<Action>();
    private static PhotonHandler handler;

    public static bool connected
    {
        get { return connectionState == ConnectionState.Connected; }
    }

    /// <summary>
    /// This client made the room, so it is the master once it is in one.
    /// </summary>
    public static bool isMasterClient
    {
        get { return inRoom && players.Contains(player); }
    }

    public static PhotonPlayer[] playerList
    {
        get { return players.ToArray(); }
    }

    /// <summary>
    /// Server time in seconds.
    /// </summary>
    public static double time
    {
        get { return clock.Elapsed.TotalSeconds; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected)
        {
            UnityEngine.Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
            return false;
        }

        connectionState = ConnectionState.Connecting;
        Enqueue(delegate
        {
            connectionState = ConnectionState.Connected;
            Raise(delegate (Photon.PunBehaviour b) { b.OnConnectedToMaster(); });
        });
        return true;
    }

    /// <summary>
    /// No other client makes rooms here, so there is never an open room to join.
    /// </summary>
    public static bool JoinRandomRoom()
    {
        if (!connected || inRoom)
        {
            UnityEngine.Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }

        Enqueue(delegate
        {
            Raise(delegate (Photon.PunBehaviour b) { b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }); });
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions)
    {
        if (!connected || inRoom)
        {
            UnityEngine.Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }

        Enqueue(delegate
        {
            inRoom = true;
            player.ID = 1;
            players.Clear();
            players.Add(player);
            Raise(delegate (Photon.PunBehaviour b) { b.OnJoinedRoom(); });
        });
        return true;
    }

    /// <summary>
    /// Leaves the room and the server; the next connect starts as a new client.
    /// </summary>
    public static void Disconnect()
    {
        connectionState = ConnectionState.Disconnected;
        inRoom = false;
        players.Clear();
        pending.Clear();
        player = new PhotonPlayer(-1, string.Empty);
    }

    /// <summary>
    /// Test only: another client joins this room with the next actor number. What it sends is
    /// the test's to deliver.
    /// </summary>
    public static PhotonPlayer TestJoinPlayer(string nickName)
    {
        PhotonPlayer other = new PhotonPlayer(players[players.Count - 1].ID + 1, nickName);
        players.Add(other);
        return other;
    }

    /// <summary>
    /// Test only: that client leaves; the others hear of it in a later Update.
    /// </summary>
    public static void TestLeavePlayer(PhotonPlayer other)
    {
        players.Remove(other);
        Enqueue(delegate
        {
            Raise(delegate (Photon.PunBehaviour b) { b.OnPhotonPlayerDisconnected(other); });
        });
    }

    internal static PhotonPlayer FindPlayer(int ID)
    {
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].ID == ID)
            {
                return players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A view ID is the owner's player ID times MAX_VIEW_IDS plus a number not used before.
    /// </summary>
    public static int AllocateViewID()
    {
        lastUsedViewSubId++;
        return player.ID * MAX_VIEW_IDS + lastUsedViewSubId;
    }

    /// <summary>
    /// What the server sends back is handled by PhotonHandler in a later Update.
    /// </summary>
    internal static void Enqueue(Action action)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add(action);
    }

    internal static void DispatchPending()
    {
        List<Action> actions = new List<Action>(pending);
        pending.Clear();
        for (int i = 0; i < actions.Count; ++i)
        {
            actions[i]();
        }
    }

    internal static void Raise(Action<Photon.PunBehaviour> callback)
    {
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
        {
            callback(behaviour);
        }
    }
}

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.DispatchPending();
    }
}
