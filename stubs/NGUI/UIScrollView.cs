// Stand-in for NGUI's UIScrollView and UIDragScrollView: move the panel and its clipOffset over the widgets it holds.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public Movement movement = Movement.Horizontal;
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public UICenterOnChild centerOnChild;

    private UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    private bool canMoveHorizontally
    {
        get { return movement != Movement.Vertical; }
    }

    private bool canMoveVertically
    {
        get { return movement != Movement.Horizontal; }
    }

    // Moves the content by relative: the panel moves and its clip region moves back the same amount.
    public void MoveRelative(Vector3 relative)
    {
        panel.cachedTransform.localPosition = panel.cachedTransform.localPosition + relative;
        panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
    }

    // Puts the top-left of the content at the top-left of the view.
    public void ResetPosition()
    {
        Vector2 min, max;
        if (!GetContentRect(out min, out max))
        {
            return;
        }
        float x = canMoveHorizontally ? panel.viewMin.x - min.x : 0f;
        float y = canMoveVertically ? panel.viewMax.y - max.y : 0f;
        MoveRelative(new Vector3(x, y, 0f));
    }

    // Moves the content so that it covers the view (or, when smaller, sits at its top-left).
    // Returns whether it had to move.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Vector2 min, max;
        if (!GetContentRect(out min, out max))
        {
            return false;
        }
        Vector2 vMin = panel.viewMin;
        Vector2 vMax = panel.viewMax;
        float x = horizontal ? ConstrainOffset(min.x, max.x, vMin.x, vMax.x, true) : 0f;
        float y = vertical ? ConstrainOffset(min.y, max.y, vMin.y, vMax.y, false) : 0f;
        if (x * x + y * y < 0.01f)
        {
            return false;
        }
        MoveRelative(new Vector3(x, y, 0f));
        return true;
    }

    private static float ConstrainOffset(float min, float max, float viewMin, float viewMax, bool alignMin)
    {
        if (max - min <= viewMax - viewMin)
        {
            return alignMin ? viewMin - min : viewMax - max;
        }
        if (min > viewMin)
        {
            return viewMin - min;
        }
        if (max < viewMax)
        {
            return viewMax - max;
        }
        return 0f;
    }

    // Sets the scroll bars to how far the view has moved through the content (0 at the top-left).
    public void UpdateScrollbars(bool recalculateBounds)
    {
        Vector2 min, max;
        if (!GetContentRect(out min, out max))
        {
            return;
        }
        Vector2 vMin = panel.viewMin;
        Vector2 vMax = panel.viewMax;
        if (horizontalScrollBar != null)
        {
            float range = (max.x - min.x) - (vMax.x - vMin.x);
            horizontalScrollBar.value = range > 0f ? (vMin.x - min.x) / range : 0f;
        }
        if (verticalScrollBar != null)
        {
            float range = (max.y - min.y) - (vMax.y - vMin.y);
            verticalScrollBar.value = range > 0f ? (max.y - vMax.y) / range : 0f;
        }
    }

    // A wheel turn moves the content by scrollWheelFactor of the view per unit of delta.
    public void Scroll(float delta)
    {
        Vector2 size = panel.GetViewSize();
        if (canMoveVertically)
        {
            MoveRelative(new Vector3(0f, -delta * scrollWheelFactor * size.y, 0f));
        }
        else
        {
            MoveRelative(new Vector3(delta * scrollWheelFactor * size.x, 0f, 0f));
        }
        RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }

    // On release the view recentres on a child, or is pulled back inside the content.
    public void Press(bool pressed)
    {
        if (pressed)
        {
            return;
        }
        if (centerOnChild != null)
        {
            centerOnChild.Recenter();
        }
        else
        {
            RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
        }
    }

    // The area covered by the active widgets under the panel, in the panel's own space.
    private bool GetContentRect(out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        bool any = false;
        Transform pt = panel.cachedTransform;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            if (w.gameObject == gameObject)
            {
                continue;
            }
            Vector3 c = pt.InverseTransformPoint(w.cachedTransform.position);
            min.x = System.Math.Min(min.x, c.x - w.width * 0.5f);
            min.y = System.Math.Min(min.y, c.y - w.height * 0.5f);
            max.x = System.Math.Max(max.x, c.x + w.width * 0.5f);
            max.y = System.Math.Max(max.y, c.y + w.height * 0.5f);
            any = true;
        }
        return any;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null)
        {
            scrollView = GetComponentInParent<UIScrollView>();
        }
    }

    void OnPress(bool pressed)
    {
        if (scrollView != null && enabled)
        {
            scrollView.Press(pressed);
        }
    }
}
