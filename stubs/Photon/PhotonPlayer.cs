// Stand-in for PUN Classic's PhotonPlayer, its property Hashtable and RoomOptions.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Reading a key that is not there gives null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}

public class PhotonPlayer
{
    public object TagObject;

    public PhotonPlayer(int actorID, string nickName)
    {
        ID = actorID;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public int ID { get; internal set; }

    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    /// <summary>
    /// A null value removes the key. In a room the change comes back from the server as
    /// OnPhotonPlayerPropertiesChanged.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            if (pair.Value == null)
            {
                CustomProperties.Remove(pair.Key);
            }
            else
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }

        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.Enqueue(delegate
            {
                PhotonNetwork.Raise(delegate (Photon.PunBehaviour b) { b.OnPhotonPlayerPropertiesChanged(new object[] { this, propertiesToSet }); });
            });
        }
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
}
