// Stand-in for NGUI's UIButtonColor and UIButton: the button state (normal, hover, pressed, disabled), its collider as isEnabled, and the sprite shown for each state.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    // The object whose sprite shows the state; the button's own object when not set.
    public GameObject tweenTarget;

    // A button takes clicks while it is enabled and its collider is on.
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
            }
            else
            {
                enabled = value;
            }
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    public virtual void SetState(State state, bool instant)
    {
    }

    protected virtual void OnEnable()
    {
        SetState(isEnabled ? State.Normal : State.Disabled, true);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            SetState(isPressed ? State.Pressed : State.Normal, false);
        }
    }
}

public class UIButton : UIButtonColor
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    // Shows the sprite named for the state, or the normal one when that state names none.
    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }
        string name = state == State.Hover ? hoverSprite
            : state == State.Pressed ? pressedSprite
            : state == State.Disabled ? disabledSprite
            : normalSprite;
        if (string.IsNullOrEmpty(name))
        {
            name = normalSprite;
        }
        if (!string.IsNullOrEmpty(name))
        {
            sprite.spriteName = name;
        }
    }
}
