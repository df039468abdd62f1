// Stand-in for InControl's touch controls: a touch stick that feeds a stick of the touch device, and the TouchManager that places touches in the world.
using UnityEngine;

namespace InControl
{
    public class Touch
    {
        public Vector2 position;
    }

    // A round sprite of a touch control, placed in world units.
    public class TouchSprite
    {
        public Vector2 Size = new Vector2(1f, 1f);
        public Vector3 Position;

        // Whether it shows as touched.
        public bool State;

        public bool Contains(Vector2 testWorldPoint)
        {
            float dx = testWorldPoint.x - Position.x;
            float dy = testWorldPoint.y - Position.y;
            float r = Size.x * 0.5f;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public abstract class TouchControl : MonoBehaviour
    {
        public abstract void TouchBegan(Touch touch);
        public abstract void TouchMoved(Touch touch);
        public abstract void TouchEnded(Touch touch);
    }

    public class TouchStickControl : TouchControl
    {
        public enum AnalogTarget
        {
            LeftStick,
            RightStick
        }

        public AnalogTarget target = AnalogTarget.LeftStick;
        public TouchSprite ring = new TouchSprite();
        public TouchSprite knob = new TouchSprite();
        public Vector2 Offset;
        public bool snapToInitialTouch = true;
        public bool allowDragging;

        // Where a touch may start the stick, in world units.
        public Rect worldActiveArea;

        protected Vector3 beganPosition;
        protected Touch currentTouch;

        // The stick's value, each axis from -1 to 1.
        public Vector2 Value { get; private set; }

        public bool IsActive
        {
            get { return currentTouch != null; }
        }

        public Vector3 RingPosition
        {
            get { return ring.Position; }
            set { ring.Position = value; }
        }

        public Vector3 KnobPosition
        {
            get { return knob.Position; }
            set { knob.Position = value; }
        }

        public override void TouchBegan(Touch touch)
        {
            if (IsActive)
            {
                return;
            }
            beganPosition = TouchManager.ScreenToWorldPoint(touch.position);
            bool inArea = worldActiveArea.Contains(beganPosition);
            bool inRing = ring.Contains(beganPosition);
            if (snapToInitialTouch && (inArea || inRing))
            {
                RingPosition = beganPosition;
                KnobPosition = beganPosition;
                currentTouch = touch;
            }
            else if (inRing)
            {
                KnobPosition = beganPosition;
                beganPosition = RingPosition;
                currentTouch = touch;
            }
            if (IsActive)
            {
                TouchMoved(touch);
                ring.State = true;
                knob.State = true;
            }
        }

        // The knob follows the touch up to the ring's edge; the value is how far it is from the
        // centre, 1 at the edge. With allowDragging the ring is pulled along past the edge.
        public override void TouchMoved(Touch touch)
        {
            if (touch != currentTouch)
            {
                return;
            }
            Vector3 moved = TouchManager.ScreenToWorldPoint(touch.position);
            Vector3 delta = moved - beganPosition;
            float range = ring.Size.x * 0.5f;
            float length = delta.magnitude;
            if (length > range)
            {
                delta = delta * (range / length);
                if (allowDragging)
                {
                    beganPosition = moved - delta;
                    RingPosition = beganPosition;
                }
            }
            KnobPosition = beganPosition + delta;
            Submit(new Vector2(delta.x / range, delta.y / range));
        }

        public override void TouchEnded(Touch touch)
        {
            if (touch != currentTouch)
            {
                return;
            }
            currentTouch = null;
            KnobPosition = RingPosition;
            ring.State = false;
            knob.State = false;
            Submit(Vector2.zero);
        }

        private void Submit(Vector2 value)
        {
            Value = value;
            InputDevice device = TouchManager.Device;
            bool left = target == AnalogTarget.LeftStick;
            device.SetControl(left ? InputControlType.LeftStickRight : InputControlType.RightStickRight, System.Math.Max(value.x, 0f));
            device.SetControl(left ? InputControlType.LeftStickLeft : InputControlType.RightStickLeft, System.Math.Max(-value.x, 0f));
            device.SetControl(left ? InputControlType.LeftStickUp : InputControlType.RightStickUp, System.Math.Max(value.y, 0f));
            device.SetControl(left ? InputControlType.LeftStickDown : InputControlType.RightStickDown, System.Math.Max(-value.y, 0f));
        }
    }

    public class TouchManager : MonoBehaviour
    {
        // The device the touch controls feed, under the name the game looks for.
        public static readonly InputDevice Device = new InputDevice("Touch Input Device");

        public static TouchManager Instance { get; private set; }

        // The orthographic camera the touch controls are placed with.
        public Camera touchCamera;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        // A screen point in the world plane of the touch camera.
        public static Vector3 ScreenToWorldPoint(Vector2 point)
        {
            Camera cam = Instance.touchCamera;
            float size = cam.orthographicSize;
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = cam.transform.position;
            return new Vector3(c.x + (point.x / Screen.width * 2f - 1f) * size * aspect, c.y + (point.y / Screen.height * 2f - 1f) * size, 0f);
        }
    }
}
