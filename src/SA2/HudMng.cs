/*
 * Runs a set of HUDState screens as a simple state machine and posts short "toss" text messages
 * into two UI grids. Awake collects the child states by hierarchy order, and Start indexes them by
 * StateName and enables the one at curState. Update forwards each frame to that state only.
 * Transitions disable the old state and then initialize and enable the new one. NextState records
 * history on a stack that PrevState and FirstState walk back. Static copies of the grids and
 * prefabs let any code post messages through the static methods without holding a manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SA2
{
public class HudMng : MonoBehaviour
{
    public enum TossEvent
    {
        Top,
        Bottom,
        MAX
    }

    [SpaceAttribute(10f)]
    public List<HUDState> m_listHudStates = new List<HUDState>();

    [HideInInspector]
    public Dictionary<string, int> m_dicKeyState = new Dictionary<string, int>();

    /// <summary>
    /// Indices of states left through NextState. SetState and FirstState empty it.
    /// </summary>
    private Stack<int> m_PrevState = new Stack<int>();

    public Camera m_tempCamera;

    public Camera m_uiCamera;

    public UIPanel m_panelRoot;

    public BindingControls m_bindControls;

    [SpaceAttribute(10f)]
    public Font m_fontThai;

    [SpaceAttribute(10f)]
    public PlayMakerFSM m_fsmPadControl;

    public PlayMakerFSM m_fsmFadeInOut;

    [SpaceAttribute(10f)]
    public UIGrid m_gridTossTop;

    public UIGrid m_gridTossBottom;

    public GameObject m_resTossInfo;

    public GameObject m_resCaption;

    private SaveFileInfo m_cloudSave;

    /// <summary>
    /// Index of the active state. It starts at 0, so the first collected state is shown first. A
    /// value of -1 means no state is active, and transitions then skip StateDisable.
    /// </summary>
    protected int curState;

    /// <summary>
    /// These statics are set in Awake, so they point at whichever manager awoke last. OnDestroy
    /// nulls only the two grids.
    /// </summary>
    public static UIGrid gridTossTop;

    public static UIGrid gridTossBottom;

    public static GameObject resTossInfo;

    public static GameObject resCaption;

    /// <summary>
    /// Index of the state entered by the last NextState or PrevState, or -1 after ClearPrevState.
    /// </summary>
    private int nextState = -1;

    protected Color greenColor = new Color(76f / 255f, 183f / 255f, 178f / 255f);

    protected Color redColor = new Color(183f / 255f, 76f / 255f, 76f / 255f);

    protected Color greyColor = new Color(215f / 255f, 216f / 255f, 216f / 255f);

    protected Color yellowColor = new Color(217f / 255f, 172f / 255f, 26f / 255f);

    /// <summary>
    /// The empty delegate means invoking it with no subscribers does nothing instead of throwing.
    /// </summary>
    private static Action<float> OnEventInteruptToss = delegate { };

    public SaveFileInfo CloudSave
    {
        get
        {
            return m_cloudSave;
        }
        set
        {
            m_cloudSave = value;
        }
    }

    /// <summary>
    /// Returns silently while no manager has supplied a grid, for example after OnDestroy.
    /// </summary>
    public static void AddTossTextBottom(SDataItem item, int count)
    {
        if (gridTossBottom == null)
        {
            return;
        }
        Util.AddTossInfo(resCaption, gridTossBottom, item, count);
    }

    public static void AddTossTextBottom(string key, float time, Color color, LocalizeType type, bool bScroll = false)
    {
        if (gridTossBottom == null)
        {
            return;
        }
        // Unless scrolling is requested, existing messages are removed first so only the new one
        // shows. The loop ends only once each Destroy call takes the child out of the grid.
        if (!bScroll)
        {
            while (gridTossBottom.transform.childCount != 0)
            {
                gridTossBottom.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
            }
        }
        Util.AddTossInfo(resCaption, gridTossBottom, key, time, color, type);
    }

    public static void AddTossTextTop(string key, float time, Color color, LocalizeType type)
    {
        if (gridTossTop == null)
        {
            return;
        }
        // The top grid always holds at most the newest message, and it uses the resTossInfo prefab
        // rather than resCaption.
        while (gridTossTop.transform.childCount != 0)
        {
            gridTossTop.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
        }
        Util.AddTossInfo(resTossInfo, gridTossTop, key, time, color, type);
    }

    protected void InitScreenSetting()
    {
        // For example, 4:3 gives 1.33 and sets orthographicSize to 1.5, while 16:9 gives 1.78 and
        // keeps the inspector value. m_uiCamera must be assigned before this runs.
        float num = (float)Screen.width / (float)Screen.height;
        if (num < 1.7f)
        {
            Debug.Log("=============== Display Changed");
            m_uiCamera.orthographicSize = 1.5f;
        }
    }

    protected virtual void Awake()
    {
        // With more than one scene loaded, the temporary camera is switched off.
        if (SceneManager.sceneCount > 1)
        {
            m_tempCamera.gameObject.SetActive(value: false);
        }
        // Time.timeScale is global, so it is reset to 1 when the manager awakes.
        Time.timeScale = 1f;
        gridTossBottom = m_gridTossBottom;
        gridTossTop = m_gridTossTop;
        resTossInfo = m_resTossInfo;
        resCaption = m_resCaption;
        m_listHudStates.Clear();
        // GetComponentsInChildren skips inactive objects by default, so only active states are
        // collected.
        HUDState[] componentsInChildren = GetComponentsInChildren<HUDState>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            m_listHudStates.Add(componentsInChildren[i]);
        }
    }

    protected virtual void Start()
    {
        for (int i = 0; i < m_listHudStates.Count; i++)
        {
            m_dicKeyState.Add(m_listHudStates[i].StateName, i);
        }
        if (m_listHudStates.Count > 0)
        {
            // Initialize is always called before StateEnable, here and in every transition.
            m_listHudStates[curState].Initialize(this, curState);
            m_listHudStates[curState].StateEnable();
        }
        CheckThaiLanguage();
    }

    protected void CheckThaiLanguage()
    {
        if (GameCore.optionLanguage == GameLanguage.TH && !(m_fontThai == null))
        {
            // FindObjectsOfTypeAll also returns inactive labels, so hidden UI gets the Thai font
            // too.
            UILabel[] array = Resources.FindObjectsOfTypeAll<UILabel>();
            foreach (UILabel uILabel in array)
            {
                uILabel.ambigiousFont = m_fontThai;
            }
        }
    }

    protected virtual void Update()
    {
        if (m_listHudStates.Count > 0)
        {
            m_listHudStates[curState].UpdateProcessing();
        }
    }

    private void OnInteruptToss(float time)
    {
        // CancelInvoke with no argument drops every pending Invoke on this component before a new
        // tip is scheduled 20 seconds past the given time, so a time of 5 gives 25 seconds.
        CancelInvoke();
        if (GameCore.AutoGuide)
        {
            Invoke("ToolTipToss", time + 20f);
        }
    }

    public void ToolTipToss()
    {
        if (!GameCore.AutoGuide)
        {
            CancelInvoke();
            return;
        }
        if (this is HudMainMenuMng)
        {
            // Random.Range with ints excludes the upper bound, so this picks 0–24. D3 pads the
            // number, for example "Tip_Worldmap_007". The shared builder is emptied right after so
            // the next caller starts blank.
            int num = UnityEngine.Random.Range(0, 25);
            string key = Util.sb.AppendFormat("Tip_Worldmap_{0:D3}", num).ToString();
            Util.sb.Remove(0, Util.sb.Length);
            AddTossTextTop(key, 5f, yellowColor, LocalizeType.Contents);
        }
        else if (this is HudStageMng)
        {
            int num2 = UnityEngine.Random.Range(0, 45);
            string key2 = Util.sb.AppendFormat("Tip_Ingame_{0:D3}", num2).ToString();
            Util.sb.Remove(0, Util.sb.Length);
            AddTossTextTop(key2, 5f, yellowColor, LocalizeType.Contents);
        }
    }

    /// <summary>
    /// Cancels pending tips and empties both grids with the same destroy loop as the posting
    /// methods.
    /// </summary>
    public void ToolTipPause()
    {
        CancelInvoke();
        while (gridTossTop.transform.childCount != 0)
        {
            gridTossTop.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
        }
        while (gridTossBottom.transform.childCount != 0)
        {
            gridTossBottom.transform.GetChild(0).GetComponent<PlayTossInfo>().Destroy();
        }
    }

    protected virtual void OnDestroy()
    {
        CancelInvoke();
        for (int i = 0; i < m_listHudStates.Count; i++)
        {
            // Every collected state gets Destroy, not just the active one.
            m_listHudStates[i].Destroy();
        }
        gridTossBottom = null;
        gridTossTop = null;
    }

    public void SetState(string strState)
    {
        // An unknown name or the already-active state does nothing. A successful switch also wipes
        // the back-navigation history.
        if (m_dicKeyState.TryGetValue(strState, out var value) && value != curState)
        {
            if (curState >= 0)
            {
                m_listHudStates[curState].StateDisable();
            }
            ClearPrevState();
            curState = value;
            m_listHudStates[curState].Initialize(this, curState);
            m_listHudStates[curState].StateEnable();
        }
    }

    public void ChangeState(string strState, bool ignoreSame = false)
    {
        // Like SetState but keeps the history. ignoreSame set to true re-runs Initialize and
        // StateEnable on the active state.
        if (m_dicKeyState.TryGetValue(strState, out var value) && (ignoreSame || value != curState))
        {
            if (curState >= 0)
            {
                m_listHudStates[curState].StateDisable();
            }
            curState = value;
            m_listHudStates[curState].Initialize(this, curState);
            m_listHudStates[curState].StateEnable();
        }
    }

    public void NextState(string strState)
    {
        if (m_dicKeyState.TryGetValue(strState, out var value) && value != curState)
        {
            // The current index is pushed before switching. For example, NextState from 0 to 2
            // pushes 0, and a later PrevState returns to 0.
            nextState = value;
            m_PrevState.Push(curState);
            if (curState >= 0)
            {
                m_listHudStates[curState].StateDisable();
            }
            curState = value;
            m_listHudStates[curState].Initialize(this, curState);
            m_listHudStates[curState].StateEnable();
        }
    }

    public void PrevState()
    {
        // The popped index is discarded without any switch when it equals the active state.
        if (m_PrevState.Count != 0)
        {
            int num = m_PrevState.Pop();
            if (num != curState)
            {
                nextState = num;
                if (curState >= 0)
                {
                    m_listHudStates[curState].StateDisable();
                }
                m_listHudStates[num].Initialize(this, curState);
                m_listHudStates[num].StateEnable();
                curState = num;
            }
        }
    }

    public HUDState GetPrevState()
    {
        if (m_PrevState.Count == 0)
        {
            return null;
        }
        // Peek leaves the stack unchanged, so this only previews where PrevState would go.
        int index = m_PrevState.Peek();
        return m_listHudStates[index];
    }

    public HUDState GetNextState()
    {
        if (nextState == -1)
        {
            return null;
        }
        return m_listHudStates[nextState];
    }

    public HUDState GetCurState()
    {
        // Needs curState to be a valid index; with -1 the list indexer throws.
        return m_listHudStates[curState];
    }

    public void ClearPrevState()
    {
        nextState = -1;
        m_PrevState.Clear();
    }

    public void FirstState()
    {
        if (m_PrevState.Count != 0)
        {
            // Stack.ToArray lists items from top to bottom, so the last element is the first one
            // pushed. After pushes of 0 then 2, the array is [2, 0] and this returns to 0.
            int num = m_PrevState.ToArray()[m_PrevState.Count - 1];
            if (num != curState)
            {
                ClearPrevState();
                if (curState >= 0)
                {
                    m_listHudStates[curState].StateDisable();
                }
                m_listHudStates[num].Initialize(this, curState);
                m_listHudStates[num].StateEnable();
                curState = num;
            }
        }
    }

    protected IEnumerator WaitForMethod<T>(float t, Action<T> method, T param)
    {
        if (t == 0f)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(t);
        }
        method(param);
        yield return null;
    }
}
}
