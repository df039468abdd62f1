// Stand-in for InControl's one- and two-axis controls and player actions: a value read from the bindings once a frame, with pressed and released edges.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class OneAxisInputControl
    {
        public float Value { get; private set; }
        public float LastValue { get; private set; }

        public bool State
        {
            get { return Value != 0f; }
        }

        public bool LastState
        {
            get { return LastValue != 0f; }
        }

        public bool WasPressed
        {
            get { return State && !LastState; }
        }

        public bool WasReleased
        {
            get { return !State && LastState; }
        }

        internal void CommitWithValue(float value)
        {
            LastValue = Value;
            Value = value;
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> m_bindings = new List<BindingSource>();

        internal PlayerAction(string name, PlayerActionSet owner)
        {
        }

        // The kind of binding that last gave this action input.
        public BindingSourceType LastInputType { get; private set; }

        public void AddDefaultBinding(Key key)
        {
            AddBinding(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddBinding(new DeviceBindingSource(control));
        }

        private void AddBinding(BindingSource binding)
        {
            if (!m_bindings.Contains(binding))
            {
                m_bindings.Add(binding);
            }
        }

        // Nothing listens for bindings here (the game never starts listening), so there is
        // nothing to stop.
        public void StopListeningForBinding()
        {
        }

        // Takes the strongest binding's value. Returns whether the action got new input this frame.
        internal bool Update(InputDevice device)
        {
            float value = 0f;
            BindingSourceType type = BindingSourceType.None;
            foreach (BindingSource binding in m_bindings)
            {
                float v = binding.GetValue(device);
                if (Math.Abs(v) > Math.Abs(value))
                {
                    value = v;
                    type = binding.BindingSourceType;
                }
            }
            bool changed = value != Value;
            CommitWithValue(value);
            if (value == 0f)
            {
                return false;
            }
            LastInputType = type;
            return changed;
        }
    }

    public class TwoAxisInputControl
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public bool LastState { get; private set; }

        public Vector2 Vector
        {
            get { return new Vector2(X, Y); }
        }

        public bool State
        {
            get { return X != 0f || Y != 0f; }
        }

        public bool WasPressed
        {
            get { return State && !LastState; }
        }

        // A vector longer than 1 (two directions at once) is cut down to length 1.
        internal void UpdateWithAxes(float x, float y)
        {
            LastState = State;
            float length = (float)Math.Sqrt(x * x + y * y);
            if (length > 1f)
            {
                x /= length;
                y /= length;
            }
            X = x;
            Y = y;
        }
    }

    // Two axes made of four actions: X is positive minus negative X, Y positive minus negative Y.
    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        private readonly PlayerAction m_negativeX;
        private readonly PlayerAction m_positiveX;
        private readonly PlayerAction m_negativeY;
        private readonly PlayerAction m_positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            m_negativeX = negativeX;
            m_positiveX = positiveX;
            m_negativeY = negativeY;
            m_positiveY = positiveY;
        }

        internal void Update()
        {
            UpdateWithAxes(m_positiveX.Value - m_negativeX.Value, m_positiveY.Value - m_negativeY.Value);
        }
    }
}
