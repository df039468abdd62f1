/*
 * Turns per-frame polling of an InControl action set into C# events so other scripts can subscribe
 * to input instead of querying it. OnEnable builds the action set and subscribes to its input-type
 * changes, and OnDisable undoes both. Each Update passes every action object to its event and
 * raises OnActionNone when no stick moves beyond the dead zone and no button was pressed that
 * frame. When the last input type changes, a lookup table built in Awake picks which
 * OnChangeSetBind event to raise, then OnChangedDevice fires.
 */
using UnityEngine;
using InControl;
using System;
using System.Collections.Generic;


namespace SA2
{
    public class BindingControls : MonoBehaviour
    {
        /// <summary>
        /// Every event starts with an empty handler, so it can be invoked without a null check even
        /// when no one has subscribed.
        /// </summary>
        public event Action<object> OnActionNone = a => { };
        public event Action<object> OnActionA = a => { };
        public event Action<object> OnActionB = a => { };
        public event Action<object> OnActionX = a => { };
        public event Action<object> OnActionY = a => { };
        public event Action<object> OnActionL1 = a => { };
        public event Action<object> OnActionL2 = a => { };
        public event Action<object> OnActionL3 = a => { };
        public event Action<object> OnActionR1 = a => { };
        public event Action<object> OnActionR2 = a => { };
        public event Action<object> OnActionR3 = a => { };
        public event Action<object> OnPadDown = a => { };
        public event Action<object> OnPadUp = a => { };
        public event Action<object> OnPadRight = a => { };
        public event Action<object> OnPadLeft = a => { };
        public event Action<object> OnMove = a => { };
        public event Action<object> OnLook = a => { };
        public event Action<object> OnStart = a => { };
        public event Action<object> OnBack = a => { };
        public event Action<object> OnPause = a => { };
        
        /// <summary>
        /// Raised after the matching OnChangeSetBind event, with the new binding source type.
        /// </summary>
        public event Action<BindingSourceType> OnChangedDevice = a => { };

        /// <summary>
        /// Filled once in Awake with five binding source types; OnLastInputTypeChanged indexes it
        /// directly, so any other type makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<BindingSourceType, Action> m_dicBindAction = new Dictionary<BindingSourceType, Action>();

        /// <summary>
        /// These events are raised with a null argument, so subscribers can only use the fact that
        /// they fired.
        /// </summary>
        public event Action<object> OnChangeSetBindNone = a => { };
        public event Action<object> OnChangeSetBindGamePad = a => { };
        public event Action<object> OnChangeSetBindTouch = a => { };
        public event Action<object> OnChangeSetBindKey = a => { };
        public event Action<object> OnChangeSetBindMouse = a => { };
        public event Action<object> OnChangeSetBindUnknown = a => { };


        private ActionControls m_playerActions;
        public ActionControls PlayerActions
        {
            get
            {
                return m_playerActions;
            }
        }

        /// <summary>
        /// Starts each frame as true and is cleared by any stick or button activity in Update.
        /// </summary>
        private bool bNone = true;

        /// <summary>
        /// Unity runs Awake before OnEnable, so the table is full before the input-type
        /// subscription can call into it.
        /// </summary>
        void Awake()
        {
            m_dicBindAction.Add(BindingSourceType.None, BindNone);
            m_dicBindAction.Add(BindingSourceType.DeviceBindingSource, BindDeviceBindingSource);
            m_dicBindAction.Add(BindingSourceType.KeyBindingSource, BindKeyBindingSource);
            m_dicBindAction.Add(BindingSourceType.MouseBindingSource, BindMouseBindingSource);
            m_dicBindAction.Add(BindingSourceType.UnknownDeviceBindingSource, BindUnknownDeviceBindingSource);
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// A new action set is created on every enable, and OnDisable destroys it, so PlayerActions
        /// returns a different object after a disable and enable cycle.
        /// </summary>
        void OnEnable()
        {
            m_playerActions = ActionControls.CreateWithDefaultBindings();

            m_playerActions.OnLastInputTypeChanged += OnLastInputTypeChanged;
        }

        /// <summary>
        /// Unsubscribing before Destroy means the destroyed action set holds no reference back to
        /// this component.
        /// </summary>
        void OnDisable()
        {
            m_playerActions.OnLastInputTypeChanged -= OnLastInputTypeChanged;

            m_playerActions.Destroy();
        }

        public void OnLastInputTypeChanged(InControl.BindingSourceType bindType)
        {
            // Calls the handler from the table, which raises one of the OnChangeSetBind events.
            m_dicBindAction[bindType]();
            if (OnChangedDevice != null)
                OnChangedDevice(bindType);

            // For None, the last input type, device class and device style are reset to None and
            // Unknown after the events have fired.
            if (bindType == InControl.BindingSourceType.None)
            {
                m_playerActions.LastInputType = InControl.BindingSourceType.None;
                m_playerActions.LastDeviceClass = InControl.InputDeviceClass.Unknown;
                m_playerActions.LastDeviceStyle = InControl.InputDeviceStyle.Unknown;
            }
        }

        /// <summary>
        /// Subscribers always get the action object, even when it is idle; the dead zone and
        /// WasPressed checks only decide whether OnActionNone fires.
        /// </summary>
        void Update()
        {
            bNone = true;

            Vector2 vl = Vector2.zero;

            vl = m_playerActions.Move.Vector;
            // OnMove gets the raw action, not the dead-zoned copy in vl.
            OnMove(m_playerActions.Move);
            SetVector2Epsilon(ref vl);
            if (vl != Vector2.zero)
                bNone = false;
            
            Vector2 vl2 = Vector2.zero;
            vl2 = m_playerActions.Look.Vector;
            OnLook(m_playerActions.Look);
            SetVector2Epsilon(ref vl2);
            if (vl2 != Vector2.zero)
                bNone = false;

            OnPadDown(m_playerActions.PadDown);
            if (m_playerActions.PadDown.WasPressed)
                bNone = false;

            OnPadUp(m_playerActions.PadUp);
            if (m_playerActions.PadUp.WasPressed)
                bNone = false;

            OnPadRight(m_playerActions.PadRight);
            if (m_playerActions.PadRight.WasPressed)
                bNone = false;

            OnPadLeft(m_playerActions.PadLeft);
            if (m_playerActions.PadLeft.WasPressed)
                bNone = false;



            OnActionA(m_playerActions.A);
            if (m_playerActions.A.WasPressed)
                bNone = false;

            OnActionB(m_playerActions.B);
            if (m_playerActions.B.WasPressed)
                bNone = false;

            OnActionX(m_playerActions.X);
            if (m_playerActions.X.WasPressed)
                bNone = false;

            OnActionY(m_playerActions.Y);
            if (m_playerActions.Y.WasPressed)
                bNone = false;

            OnActionL1(m_playerActions.L1);
            if (m_playerActions.L1.WasPressed)
                bNone = false;

            OnActionL2(m_playerActions.L2);
            if (m_playerActions.L2.WasPressed)
                bNone = false;

            OnActionL3(m_playerActions.L3);
            if (m_playerActions.L3.WasPressed)
                bNone = false;

            OnActionR1(m_playerActions.R1);
            if (m_playerActions.R1.WasPressed)
                bNone = false;

            OnActionR2(m_playerActions.R2);
            if (m_playerActions.R2.WasPressed)
                bNone = false;

            OnActionR3(m_playerActions.R3);
            if (m_playerActions.R3.WasPressed)
                bNone = false;

            OnStart(m_playerActions.Start);
            if (m_playerActions.Start.WasPressed)
                bNone = false;

            OnBack(m_playerActions.Back);
            if (m_playerActions.Back.WasPressed)
                bNone = false;

            OnPause(m_playerActions.Pause);
            if (m_playerActions.Pause.WasPressed)
                bNone = false;

            // OnActionNone gets the flag, which is always true here.
            if (bNone)
                OnActionNone(bNone);
        }

        /// <summary>
        /// Update sets bNone back to true at its start, so the flag given here lasts only until the
        /// next frame begins.
        /// </summary>
        public void ActiveActionNone(bool flag)
        {
            bNone = flag;
        }
       

        void BindNone()
        {
            OnChangeSetBindNone(null);
        }

        /// <summary>
        /// A device binding counts as touch only when the active device name equals this exact
        /// string; every other device name raises the game pad event.
        /// </summary>
        void BindDeviceBindingSource()
        {
            switch (m_playerActions.ActiveDevice.Name)
            {
                case "Touch Input Device":
                    OnChangeSetBindTouch(null);
                    break;
                default:
                    OnChangeSetBindGamePad(null);
                    break;
            }
        }

        void BindKeyBindingSource()
        {
            OnChangeSetBindKey(null);
        }

        void BindMouseBindingSource()
        {
            OnChangeSetBindMouse(null);
        }

        void BindUnknownDeviceBindingSource()
        {
            OnChangeSetBindUnknown(null);
        }

        /// <summary>
        /// Zeroes each axis strictly between -0.1 and 0.1. For example, (0.05, -0.3) becomes (0,
        /// -0.3), while an axis of exactly 0.1 is kept.
        /// </summary>
        void SetVector2Epsilon(ref Vector2 vec2)
        {
            var x = (vec2.x < 0.1f && vec2.x > -0.1f) ? 0 : vec2.x;
            var y = (vec2.y < 0.1f && vec2.y > -0.1f) ? 0 : vec2.y;
            vec2.Set(x, y);
        }
    }

}
