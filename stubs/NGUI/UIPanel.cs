// Stand-in for NGUI's UIPanel: the clip region that a scroll view moves with clipOffset.
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping
    {
        None,
        SoftClip
    }

    public Clipping clipping = Clipping.None;

    // The clipped area in the panel's own space (corner and size), before clipOffset is added.
    public Rect baseClipRegion;
    public Vector2 clipOffset;

    // The visible area in the panel's own space: the clip region moved by clipOffset.
    internal Vector2 viewMin
    {
        get { return new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y); }
    }

    internal Vector2 viewMax
    {
        get { return new Vector2(viewMin.x + baseClipRegion.width, viewMin.y + baseClipRegion.height); }
    }

    // With no UIRoot to rescale it, the window is the screen.
    public Vector2 GetWindowSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    public Vector2 GetViewSize()
    {
        if (clipping == Clipping.None)
        {
            return GetWindowSize();
        }
        return new Vector2(baseClipRegion.width, baseClipRegion.height);
    }
}
