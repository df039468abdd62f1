// Stand-in for PUN Classic's PhotonStream: values written with SendNext are read back in the same order.
using System.Collections.Generic;

public class PhotonStream
{
    private bool write;
    private Queue<object> data;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new Queue<object>() : new Queue<object>(incomingData);
    }

    public bool isWriting
    {
        get { return write; }
    }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        return data.Dequeue();
    }
}
