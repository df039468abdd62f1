// Stand-in for NGUI's UIToggle: an on/off value shown by its active sprite; toggles sharing a group number act as radio buttons.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    private static readonly List<UIToggle> s_enabled = new List<UIToggle>();

    public int group;
    public UIWidget activeSprite;

    private bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value, true); }
    }

    // Turning one toggle of a group on turns the others of that group off.
    public void Set(bool state, bool notify)
    {
        if (state && group != 0)
        {
            foreach (UIToggle other in s_enabled.ToArray())
            {
                if (other != this && other.group == group && other.mIsActive)
                {
                    other.Set(false, notify);
                }
            }
        }
        mIsActive = state;
        if (activeSprite != null)
        {
            activeSprite.alpha = state ? 1f : 0f;
        }
    }

    void OnEnable()
    {
        s_enabled.Add(this);
    }

    void OnDisable()
    {
        s_enabled.Remove(this);
    }

    // A click turns a toggle on; outside a group it also turns it off again.
    void OnClick()
    {
        if (enabled && (group == 0 || !mIsActive))
        {
            value = !value;
        }
    }
}
