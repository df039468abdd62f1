// Stand-in for InControl's binding sources (keys, device controls) and the listen options the game fills in.
using System;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract BindingSourceType BindingSourceType { get; }

        public abstract float GetValue(InputDevice device);

        public abstract bool Equals(BindingSource other);

        public override bool Equals(object other)
        {
            return Equals(other as BindingSource);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(BindingSource a, BindingSource b)
        {
            return !(a == b);
        }
    }

    // A key, or a combination of keys that must all be held.
    public class KeyBindingSource : BindingSource
    {
        private readonly Key[] m_keys;

        public KeyBindingSource(params Key[] keys)
        {
            m_keys = keys;
        }

        public override string Name
        {
            get { return string.Join(" + ", m_keys); }
        }

        public override string DeviceName
        {
            get { return "Keyboard"; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        public override float GetValue(InputDevice device)
        {
            return m_keys.All(k => Input.GetKey(ToKeyCode(k))) ? 1f : 0f;
        }

        public override bool Equals(BindingSource other)
        {
            KeyBindingSource k = other as KeyBindingSource;
            return !ReferenceEquals(k, null) && m_keys.OrderBy(x => x).SequenceEqual(k.m_keys.OrderBy(x => x));
        }

        public override int GetHashCode()
        {
            return string.Join(" + ", m_keys.OrderBy(x => x)).GetHashCode();
        }

        private static KeyCode ToKeyCode(Key key)
        {
            string name = key.ToString();
            if (name.StartsWith("Pad"))
            {
                name = "Keypad" + name.Substring(3);
            }
            KeyCode code;
            return Enum.TryParse(name, out code) ? code : KeyCode.None;
        }
    }

    // A control of the device in use.
    public class DeviceBindingSource : BindingSource
    {
        public readonly InputControlType Control;

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        public override string DeviceName
        {
            get { return "Controller"; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        public override float GetValue(InputDevice device)
        {
            // This stub reads the control without checking the device. InControl's
            // DeviceBindingSource gives 0 when the device is null.
            return device.GetControl(Control);
        }

        public override bool Equals(BindingSource other)
        {
            DeviceBindingSource d = other as DeviceBindingSource;
            return !ReferenceEquals(d, null) && d.Control == Control;
        }

        public override int GetHashCode()
        {
            return Control.GetHashCode();
        }
    }

    // How an action listens for a new binding. Kept as the game sets it; nothing here starts
    // listening, as the game never does.
    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers;
        public uint MaxAllowedBindings;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }
}
