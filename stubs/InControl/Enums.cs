// Stand-in for InControl's enums: keys, device controls and binding kinds, with the members the game names.
namespace InControl
{
    // Keyboard keys. Each reads the UnityEngine.KeyCode of the same name (PadN and PadEnter read KeypadN and KeypadEnter).
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Return, Escape,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9, PadEnter
    }

    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Pause
    }

    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        UnknownDeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource
    }

    public enum BindingSourceRejectionType
    {
        None
    }

    public enum InputDeviceClass
    {
        Unknown
    }

    public enum InputDeviceStyle
    {
        Unknown
    }
}
