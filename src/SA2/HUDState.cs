/*
 * A base component for one HUD screen that a HudMng drives through abstract hooks. The manager
 * calls Initialize and then StateEnable when it switches to this screen, UpdateProcessing every
 * frame while the screen is current, StateDisable when it leaves, and Destroy on teardown.
 * Subclasses also get delayed-call coroutines and shared colours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
public abstract class HUDState : MonoBehaviour
{
    [HeaderAttribute("Container")]
    public UIWidget m_widget;

    protected HudMng m_hudMng;

    protected int m_state;

    protected string m_stateName;

    protected bool m_bInitialize;

    protected List<HUDEventControl> m_listControls = new List<HUDEventControl>();

    /// <summary>
    /// Each component is divided by 255 to map a 0–255 value into Unity's 0–1 colour range.
    /// </summary>
    protected Color upColor = new Color(76f / 255f, 183f / 255f, 178f / 255f);

    protected Color downColor = new Color(183f / 255f, 76f / 255f, 76f / 255f);

    protected Color greyColor = new Color(215f / 255f, 216f / 255f, 216f / 255f);

    protected Color yellowColor = new Color(217f / 255f, 172f / 255f, 26f / 255f);

    public List<HUDEventControl> ListControls
    {
        get
        {
            return m_listControls;
        }
    }

    public abstract void Initialize(HudMng hudMng, int state);

    public abstract void StateEnable();

    public abstract void StateDisable();

    public abstract void UpdateProcessing();

    public abstract void Destroy();

    /// <summary>
    /// Must be run through StartCoroutine. A t of exactly 0 waits only until the end of the current
    /// frame. Any other t waits that many scaled seconds, then calls method(param) and yields one
    /// more frame before finishing.
    /// </summary>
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

    protected IEnumerator WaitForMethod(float t, Action method)
    {
        if (t == 0f)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(t);
        }
        method();
        yield return null;
    }

    public string StateName
    {
        get
        {
            return m_stateName;
        }
    }

    protected void SetVector2Epsilon(ref Vector2 vec2)
    {
        // Zeroes a component only when it lies strictly between -0.1 and 0.1, so (0.05, -0.3)
        // becomes (0, -0.3) while exactly ±0.1 is kept.
        float x = ((!(vec2.x < 0.1f) || !(vec2.x > -0.1f)) ? vec2.x : 0f);
        float y = ((!(vec2.y < 0.1f) || !(vec2.y > -0.1f)) ? vec2.y : 0f);
        vec2.Set(x, y);
    }
}
}
