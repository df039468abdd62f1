// Stand-in for NGUI's UICamera: the touch being handled, and Click, which delivers a tap to an object as NGUI sends it (OnPress true, OnPress false, OnClick).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    // The touch whose events are being sent; null outside them.
    public static MouseOrTouch currentTouch;

    // A tap at screen point pos on go. It lands only on an active object whose collider, if it
    // has one, is on. Returns whether it landed.
    public static bool Click(GameObject go, Vector2 pos = default(Vector2))
    {
        Collider c = go.GetComponent<Collider>();
        if (!go.activeInHierarchy || (c != null && !c.enabled))
        {
            return false;
        }
        currentTouch = new MouseOrTouch { pos = pos };
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        currentTouch = null;
        return true;
    }
}
