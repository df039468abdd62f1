// Stand-in for PlayMaker's PlayMakerFSM component: holds an Fsm, runs its active state each frame and takes events by name.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm m_fsm;

    public Fsm Fsm
    {
        get
        {
            if (m_fsm == null || m_fsm.Owner != this)
            {
                m_fsm = new Fsm(this);
            }
            return m_fsm;
        }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    void Update()
    {
        if (Fsm.ActiveState != null)
        {
            Fsm.ActiveState.Update();
        }
    }

    void LateUpdate()
    {
        if (Fsm.ActiveState != null)
        {
            Fsm.ActiveState.LateUpdate();
        }
    }
}
