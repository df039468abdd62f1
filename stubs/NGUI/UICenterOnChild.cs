// Stand-in for NGUI's UICenterOnChild and SpringPanel: springs the scroll view's panel until the child nearest the view's centre sits there.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    // Called when the spring reaches the centred child.
    public SpringPanel.OnFinished onFinished;

    private UIScrollView mScrollView;

    void OnEnable()
    {
        mScrollView = GetComponentInParent<UIScrollView>();
        if (mScrollView != null)
        {
            mScrollView.centerOnChild = this;
        }
    }

    public void Recenter()
    {
        // When OnEnable found no scroll view, this stub just returns; NGUI's own Recenter first
        // looks for one among the parents.
        if (mScrollView == null)
        {
            return;
        }
        UIPanel panel = mScrollView.panel;
        Vector2 vMin = panel.viewMin;
        Vector2 vMax = panel.viewMax;
        Vector3 center = new Vector3((vMin.x + vMax.x) * 0.5f, (vMin.y + vMax.y) * 0.5f, 0f);
        Transform closest = null;
        Vector3 closestPos = Vector3.zero;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 pos = panel.cachedTransform.InverseTransformPoint(child.position);
            pos.z = 0f;
            float d = (pos - center).sqrMagnitude;
            if (d < best)
            {
                best = d;
                closest = child;
                closestPos = pos;
            }
        }
        if (closest == null)
        {
            return;
        }
        Vector3 offset = center - closestPos;
        if (mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            offset.y = 0f;
        }
        else if (mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            offset.x = 0f;
        }
        SpringPanel.Begin(panel.cachedGameObject, panel.cachedTransform.localPosition + offset, springStrength).onFinished = SpringFinished;
    }

    private void SpringFinished()
    {
        if (onFinished != null)
        {
            onFinished();
        }
    }
}

// Moves a panel toward target a little each frame (in real time, so a paused game still scrolls),
// keeping its clipOffset in step, and calls onFinished when it arrives.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    private UIPanel mPanel;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
        }
        Vector3 before = transform.localPosition;
        float t = 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime);
        Vector3 after = Vector3.Lerp(before, target, t);
        bool arrived = (after - target).sqrMagnitude < 0.01f;
        if (arrived)
        {
            after = target;
        }
        transform.localPosition = after;
        Vector3 moved = after - before;
        mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - moved.x, mPanel.clipOffset.y - moved.y);
        if (arrived)
        {
            enabled = false;
            OnFinished done = onFinished;
            if (done != null)
            {
                done();
            }
        }
    }
}
