/*
 * Turns NGUI press, click, drag and scroll messages into C# events that pass the control itself as
 * the argument. The base class caches its UIWidget and shares one BindingControls across all
 * instances. When any control fires, the recorded input type is reset to None. Action and Button
 * raise point-down and point-up events and raise a pressing event every frame while held. Drag
 * forwards drag deltas, and Roll turns a released horizontal drag into a timed scroll followed by
 * recentring.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace SA2
{
    public class HUDEventControl : MonoBehaviour
    {
        public UIWidget widget;
        /// <summary>
        /// Static, so every control shares one reference; only an Awake that finds it null searches
        /// the scene.
        /// </summary>
        public static BindingControls bindControls;
        [HideInInspector]
        public object data;
        /// <summary>
        /// Filled by subclass Init. Each entry holds the delegate the event field had at that
        /// moment, so handlers subscribed to the event afterwards are not reached through this
        /// dictionary.
        /// </summary>
        protected Dictionary<string, Action<object>> m_dicEvents = new Dictionary<string, Action<object>>();

        protected virtual void Init() { }

        void Awake()
        {
            widget = GetComponent<UIWidget>();

            if (bindControls == null)
            {
                bindControls = GameObject.FindObjectOfType<BindingControls>();
            }
            Init();
        }

        /// <summary>
        /// Called first in press, click and drag handlers. It returns early when no BindingControls
        /// was found or the last input type is already None, so OnLastInputTypeChanged runs only on
        /// an actual change.
        /// </summary>
        protected void OnEventActive()
        {
            if (bindControls == null)
            {
                return;
            }
            if (bindControls.PlayerActions.LastInputType == InControl.BindingSourceType.None)
            {
                return;
            }
            bindControls.OnLastInputTypeChanged(InControl.BindingSourceType.None);
        }

        [HideInInspector]
        public Dictionary<string, Action<object>> ControlEvents { get { return m_dicEvents; } }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ChangeActive()
        {
            if (gameObject.activeSelf)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }

    /// <summary>
    /// Same press and click flow as HUDEventControlButton, without the click sound or lock sprite.
    /// </summary>
    public class HUDEventControlAction : HUDEventControl
    {
        [HideInInspector]
        public Vector2 m_pointEventData;

        public event Action<object> OnEventPointDown = delegate (object a) { };
        public event Action<object> OnEventPointUp = delegate (object a) { };
        public event Action<object> OnEventClick = delegate (object a) { };
        public event Action<object> OnEventPressing = delegate (object a) { };

        public UIButton m_button;
        public UISprite m_icon;

        /// <summary>
        /// m_pressed is true only while OnEventPointDown handlers run; m_pressing stays true from
        /// press to release and drives OnEventPressing in Update.
        /// </summary>
        private bool m_pressed;
        private bool m_pressing;
        public bool IsPressed { get { return m_pressed; } }
        public bool IsPressing { get { return m_pressing; } }

        protected override void Init()
        {
            m_dicEvents.Add("OnEventPointDown", OnEventPointDown);
            m_dicEvents.Add("OnEventClick", OnEventClick);
            if (m_button == null)
            {
                m_button = GetComponent<UIButton>();
            }
        }

        protected virtual void Update()
        {
            if (m_pressing && OnEventPressing != null)
            {
                OnEventPressing(this);
            }
        }

        /// <summary>
        /// NGUI passes true on touch down and false on release; m_pressing is set before the events
        /// fire so handlers see the new held state.
        /// </summary>
        public virtual void OnPress(bool pressed)
        {
            OnEventActive();
            m_pressing = pressed;
            if (pressed)
            {
                m_pressed = pressed;
                if (OnEventPointDown != null)
                {
                    OnEventPointDown(this);
                }
                m_pressed = false;
            }
            else
            {
                if (OnEventPointUp != null)
                {
                    OnEventPointUp(this);
                }
            }
        }

        public void OnClick()
        {
            OnEventActive();
            if (OnEventClick != null)
            {
                OnEventClick(this);
            }

        }
    }

    public class HUDEventControlButton : HUDEventControl
    {
        [HideInInspector]
        public Vector2 m_pointEventData;

        public event Action<object> OnEventPointDown = delegate (object a) { };
        public event Action<object> OnEventPointUp = delegate (object a) { };
        public event Action<object> OnEventClick = delegate (object a) { };
        public event Action<object> OnEventPressing = delegate (object a) { };

        public UIButton m_button;
        public UISprite m_sprLock;

        private bool m_pressed;
        private bool m_pressing;
        public bool IsPressed { get { return m_pressed; } }
        public bool IsPressing { get { return m_pressing; } }

        protected override void Init()
        {
            m_dicEvents.Add("OnEventPointDown", OnEventPointDown);
            m_dicEvents.Add("OnEventClick", OnEventClick);
            if (m_button == null)
            {
                m_button = GetComponent<UIButton>();
            }
        }

        protected virtual void Update()
        {
            if (m_pressing && OnEventPressing != null)
            {
                OnEventPressing(this);
            }
        }

        public virtual void OnPress(bool pressed)
        {
            OnEventActive();
            m_pressing = pressed;
            if (pressed)
            {
                m_pressed = pressed;
                if (OnEventPointDown != null)
                {
                    OnEventPointDown(this);
                }
                m_pressed = false;
            }
            else
            {
                if (OnEventPointUp != null)
                {
                    OnEventPointUp(this);
                }
            }
        }

        public void OnClick()
        {
            // The sound plays before OnEventActive and the click event, on every click.
            AudioController.Play("Ui_Main_button_01");
            OnEventActive();
            if (OnEventClick != null)
            {
                OnEventClick(this);
            }

        }

        /// <summary>
        /// Clears any lock on disable, so the button is enabled again the next time it is shown.
        /// </summary>
        private void OnDisable()
        {
            SetEnable();
        }

        /// <summary>
        /// SetDisable blocks input and shows the lock sprite; SetLock only toggles the sprite and
        /// leaves the button clickable.
        /// </summary>
        public void SetDisable()
        {
            if(m_button != null)
            {
                m_button.isEnabled = false;
            }
            if(m_sprLock != null)
            {
                m_sprLock.gameObject.SetActive(true);
            }
        }

        public void SetEnable()
        {
            if (m_button != null)
            {
                m_button.isEnabled = true;
            }
            if (m_sprLock != null)
            {
                m_sprLock.gameObject.SetActive(false);
            }
        }

        public void SetLock(bool flag)
        {
            if(m_sprLock == null)
            {
                return;
            }
            m_sprLock.gameObject.SetActive(flag);
        }
    }

    public class HUDEventControlDrag : HUDEventControlButton
    {
        private Vector2 m_vecDelta;
        public event Action<object> OnEventDragging = delegate (object a) { };

        protected override void Init()
        {
            base.Init();
        }

        void Reset()
        {
            data = 0;
            m_vecDelta = Vector2.zero;
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Presses are ignored unless the stored delta has a nonzero x. A press stores the touch
        /// position; a release clears delta and data before the base raises the events.
        /// </summary>
        public override void OnPress(bool pressed)
        {
            if (m_vecDelta.x <= float.Epsilon && m_vecDelta.x >= -float.Epsilon)
            {
                return;
            }
            if (pressed)
            {
                m_vecDelta = UICamera.currentTouch.pos;
            }
            else
            {
                Reset();
            }

            base.OnPress(pressed);
        }

        public void OnDrag(Vector2 delta)
        {
            OnEventActive();
            data = delta;
            m_vecDelta = delta;
            OnEventDragging(this);
        }

        /// <summary>
        /// Same name as the base's OnClick but an empty body, so a call through a
        /// HUDEventControlDrag reference plays no sound and raises no OnEventClick.
        /// </summary>
        public void OnClick ()
        {

        }
    }

    //HUD의 드레그 기능
    public class HUDEventControlRoll : HUDEventControlButton
    {
        public UIScrollView scrollView;

        private Vector2 m_vecDelta;
        private Vector2 m_vecScroll;

        /// <summary>
        /// Set by SetRolling on release and cleared only by Reset when centerOnChild finishes
        /// recentring; while it is set, drags, presses and wheel input are ignored.
        /// </summary>
        private bool m_bRolling = false;
        public float rollWidth = 100.0f;
        public bool IsRolling { get { return m_bRolling; } }

        private float m_deltaTime;

        protected override void Init()
        {
            base.Init();
            m_vecScroll = new Vector2(rollWidth, 0.0f);
        }

        /// <summary>
        /// Clears direction, delta and timer, then starts the centerOnChild spring, whose
        /// onFinished callback Reset ends the roll. With the delta cleared, Update returns here
        /// each frame until that callback fires.
        /// </summary>
        void ResetCenter()
        {
            data = 0;
            m_vecDelta = Vector2.zero;
            m_deltaTime = 0f;
            if (scrollView.centerOnChild && NGUITools.GetActive(scrollView.centerOnChild))
            {
                scrollView.centerOnChild.Recenter();
                scrollView.centerOnChild.onFinished = new SpringPanel.OnFinished(Reset);
            }
        }

        private void Reset()
        {
            m_bRolling = false;
        }

        /// <summary>
        /// Each frame moves the view by m_vecScroll times Time.deltaTime * 5 and adds the same
        /// factor to m_deltaTime. At dt 0.02 with rollWidth 100, that is 10 units and 0.1 per
        /// frame, so about one rollWidth in 0.2 s before ResetCenter runs.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (scrollView && NGUITools.GetActive(this) && m_bRolling)
            {
                if (m_vecDelta.x > 0.0f)
                {
                    m_vecScroll.x = rollWidth;
                }
                else if (m_vecDelta.x < 0.0f)
                {
                    m_vecScroll.x = -rollWidth;
                }
                else
                {
                    ResetCenter();
                    return;
                }
                m_deltaTime += Time.deltaTime * 5f;
                if (m_deltaTime <= 1f)
                {
                    Vector2 temp = Vector2.Lerp(Vector2.zero, m_vecScroll, Time.deltaTime * 5f);
                    scrollView.MoveRelative(temp);
                }
                else
                {
                    ResetCenter();
                }
            }
        }

        /// <summary>
        /// Starts a roll at most once; data takes the sign of the drag's x, so a delta of (-12, 3)
        /// gives -1.
        /// </summary>
        public void SetRolling()
        {
            if (m_bRolling)
            {
                return;
            }
            m_bRolling = true;
            if (m_vecDelta.x > 0.0f)
            {
                data = 1;
            }
            else if (m_vecDelta.x < 0.0f)
            {
                data = -1;
            }
            else
            {
                data = 0;
            }
        }

        /// <summary>
        /// On release, the sound plays and the roll starts before base.OnPress raises
        /// OnEventPointUp, so handlers already see IsRolling and the direction in data.
        /// </summary>
        public override void OnPress(bool pressed)
        {
            if (m_vecDelta.x <= float.Epsilon && m_vecDelta.x >= -float.Epsilon)
            {
                return;
            }
            if (m_bRolling)
            {
                return;
            }
            if (pressed == false)
            {
                AudioController.Play("Ui_Main_button_01");
                SetRolling();
            }
            base.OnPress(pressed);
        }

        /// <summary>
        /// Only records the latest delta; the view moves in Update after release, not during the
        /// drag.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_bRolling)
            {
                return;
            }
            m_vecDelta = delta;
        }

        void OnScroll(float delta)
        {
            if (m_bRolling)
            {
                return;
            }
            if (scrollView && NGUITools.GetActive(this))
            {
                scrollView.Scroll(delta);
            }
        }
    }
}
