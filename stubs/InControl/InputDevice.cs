// Stand-in for InControl's InputDevice and InputManager: devices whose control values the host sets, and the frame update of every live action set.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        // The device in use when none has given input.
        public static readonly InputDevice Null = new InputDevice("None");

        private readonly Dictionary<InputControlType, float> m_values = new Dictionary<InputControlType, float>();

        public InputDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        // Host: sets a control (buttons 0 or 1, each stick direction 0 to 1). A device that is
        // given input becomes the active device, the one used last.
        public void SetControl(InputControlType control, float value)
        {
            m_values[control] = value;
            if (value != 0f)
            {
                InputManager.ActiveDevice = this;
            }
        }

        public float GetControl(InputControlType control)
        {
            float value;
            m_values.TryGetValue(control, out value);
            return value;
        }
    }

    public static class InputManager
    {
        private static readonly List<PlayerActionSet> s_sets = new List<PlayerActionSet>();

        public static InputDevice ActiveDevice { get; set; } = InputDevice.Null;

        static InputManager()
        {
            UnityHost.EarlyUpdate += UpdateFrame;
        }

        internal static void Attach(PlayerActionSet set)
        {
            s_sets.Add(set);
        }

        internal static void Detach(PlayerActionSet set)
        {
            s_sets.Remove(set);
        }

        // Once a frame, after Input has taken the frame's keys and before the game's Update
        // (the player loop's EarlyUpdate), reads every live action set's bindings.
        private static void UpdateFrame()
        {
            foreach (PlayerActionSet set in s_sets.ToArray())
            {
                set.Update();
            }
        }

        // Host: forgets every action set and makes the null device active again.
        public static void Reset()
        {
            s_sets.Clear();
            ActiveDevice = InputDevice.Null;
        }
    }
}
