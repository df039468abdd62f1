/*
 * Defines the game's InControl action set: named button and direction actions, plus two-axis Move
 * and Look actions built from the left and right stick directions. CreateWithDefaultBindings
 * builds one set, attaches keyboard and controller defaults, and configures rebinding by
 * listening. Rebinding accepts unknown controllers and allows up to four bindings per action.
 * Escape cancels listening instead of becoming a binding, and added or rejected bindings are
 * logged.
 */
using UnityEngine;
using InControl;

namespace SA2
{
    public class ActionControls : PlayerActionSet
    {
        public PlayerAction A;
        public PlayerAction B;
        public PlayerAction X;
        public PlayerAction Y;
        public PlayerAction R1;
        public PlayerAction R2;
        public PlayerAction R3;
        public PlayerAction L1;
        public PlayerAction L2;
        public PlayerAction L3;
        public PlayerAction StickLeftDown;
        public PlayerAction StickLeftUp;
        public PlayerAction StickLeftRight;
        public PlayerAction StickLeftLeft;
        public PlayerAction StickRightDown;
        public PlayerAction StickRightUp;
        public PlayerAction StickRightRight;
        public PlayerAction StickRightLeft;
        public PlayerAction PadDown;
        public PlayerAction PadUp;
        public PlayerAction PadRight;
        public PlayerAction PadLeft;
        public PlayerAction Start;
        public PlayerAction Back;
        public PlayerAction Pause;

        /// <summary>
        /// Both are composed from the four stick-direction actions, so any binding on a direction
        /// also drives its axis.
        /// </summary>
        public PlayerTwoAxisAction Move;
        public PlayerTwoAxisAction Look;


        /// <summary>
        /// The strings are the names InControl keeps for each action. Move and Look must be created
        /// last, because they take the direction instances made above.
        /// </summary>
        public ActionControls()
        {
            A = CreatePlayerAction("A");
            B = CreatePlayerAction("B");
            X = CreatePlayerAction("X");
            Y = CreatePlayerAction("Y");
            R1 = CreatePlayerAction("R1");
            R2 = CreatePlayerAction("R2");
            R3 = CreatePlayerAction("R3");
            L1 = CreatePlayerAction("L1");
            L2 = CreatePlayerAction("L2");
            L3 = CreatePlayerAction("L3");
            StickLeftDown = CreatePlayerAction("StickLeftDown");
            StickLeftUp = CreatePlayerAction("StickLeftUp");
            StickLeftRight = CreatePlayerAction("StickLeftRight");
            StickLeftLeft = CreatePlayerAction("StickLeftLeft");
            StickRightDown = CreatePlayerAction("StickRightDown");
            StickRightUp = CreatePlayerAction("StickRightUp");
            StickRightRight = CreatePlayerAction("StickRightRight");
            StickRightLeft = CreatePlayerAction("StickRightLeft");
            PadDown = CreatePlayerAction("PadDown");
            PadUp = CreatePlayerAction("PadUp");
            PadRight = CreatePlayerAction("PadRight");
            PadLeft = CreatePlayerAction("PadLeft");
            Start = CreatePlayerAction("Start");
            Back = CreatePlayerAction("Back");
            Pause = CreatePlayerAction("Pause");

            // The argument order is negative X, positive X, negative Y, positive Y, so Left/Right
            // form the horizontal axis and Down/Up the vertical one.
            Move = CreateTwoAxisPlayerAction(StickLeftLeft, StickLeftRight, StickLeftDown, StickLeftUp);
            Look = CreateTwoAxisPlayerAction(StickRightLeft, StickRightRight, StickRightDown, StickRightUp);

        }

        public static ActionControls CreateWithDefaultBindings()
        {
            var p = new ActionControls();

            // Each of the next eight actions gets one numeric-keypad key and one controller
            // control; L3 and R3 below get controller bindings only.
            p.A.AddDefaultBinding(Key.Pad1);
            p.A.AddDefaultBinding(InputControlType.Action1);
            p.B.AddDefaultBinding(Key.Pad2);
            p.B.AddDefaultBinding(InputControlType.Action2);

            p.L1.AddDefaultBinding(Key.Pad0);
            p.L1.AddDefaultBinding(InputControlType.LeftBumper);

            p.Y.AddDefaultBinding(Key.Pad3);
            p.Y.AddDefaultBinding(InputControlType.Action4);

            p.X.AddDefaultBinding(Key.Pad4);
            p.X.AddDefaultBinding(InputControlType.Action3);

            p.R1.AddDefaultBinding(Key.Pad5);
            p.R1.AddDefaultBinding(InputControlType.RightBumper);
            p.L2.AddDefaultBinding(Key.Pad6);
            p.L2.AddDefaultBinding(InputControlType.LeftTrigger);
            p.R2.AddDefaultBinding(Key.PadEnter);
            p.R2.AddDefaultBinding(InputControlType.RightTrigger);

            p.L3.AddDefaultBinding(InputControlType.LeftStickButton);
            p.R3.AddDefaultBinding(InputControlType.RightStickButton);

            // For example to allow the A and D keys or Joystick left stick X axis to control left/right
            p.StickLeftLeft.AddDefaultBinding(Key.A);
            p.StickLeftRight.AddDefaultBinding(Key.D);
            p.StickLeftDown.AddDefaultBinding(Key.S);
            p.StickLeftUp.AddDefaultBinding(Key.W);
            // The WASD keys and the left stick feed the same direction actions, so Move responds
            // to either.
            p.StickLeftLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
            p.StickLeftRight.AddDefaultBinding(InputControlType.LeftStickRight);
            p.StickLeftDown.AddDefaultBinding(InputControlType.LeftStickDown);
            p.StickLeftUp.AddDefaultBinding(InputControlType.LeftStickUp);

            p.PadLeft.AddDefaultBinding(InputControlType.DPadLeft);
            p.PadRight.AddDefaultBinding(InputControlType.DPadRight);
            p.PadDown.AddDefaultBinding(InputControlType.DPadDown);
            p.PadUp.AddDefaultBinding(InputControlType.DPadUp);


            // The right stick directions have no keyboard keys, so Look responds only to a
            // controller.
            p.StickRightLeft.AddDefaultBinding(InputControlType.RightStickLeft);
            p.StickRightRight.AddDefaultBinding(InputControlType.RightStickRight);
            p.StickRightDown.AddDefaultBinding(InputControlType.RightStickDown);
            p.StickRightUp.AddDefaultBinding(InputControlType.RightStickUp);

            p.Start.AddDefaultBinding(InputControlType.Start);
            p.Back.AddDefaultBinding(InputControlType.Back);
            // Escape is a default for Back, yet the listen handler below refuses it as a new
            // binding.
            p.Back.AddDefaultBinding(Key.Escape);

            p.Pause.AddDefaultBinding(InputControlType.Pause);

            // Setup a listen handler so we can override these conditions...
            p.ListenOptions.IncludeUnknownControllers = true;
            // Limits each action to four bindings when rebinding by listening.
            p.ListenOptions.MaxAllowedBindings = 4;
            // Returning false discards the detected input. Pressing Escape while listening
            // therefore stops the rebind and leaves the action's bindings unchanged, while any
            // other input is accepted.
            p.ListenOptions.OnBindingFound = delegate (PlayerAction action, BindingSource binding)
            {
                // Compares against a freshly built single-key Escape binding, so this relies on
                // BindingSource equality rather than on reference identity.
                if (binding == (new KeyBindingSource(new[] { Key.Escape })))
                {
                    action.StopListeningForBinding();
                    return false;
                }

                return true;
            };

            p.ListenOptions.OnBindingAdded += delegate (PlayerAction action, BindingSource binding)
            {
                Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
            };

            p.ListenOptions.OnBindingRejected += delegate (PlayerAction action, BindingSource binding, BindingSourceRejectionType reason)
            {
                Debug.Log("Binding rejected... " + reason);
            };

            return p;
        }
    }
}
