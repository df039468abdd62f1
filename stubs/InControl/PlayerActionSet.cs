// Stand-in for InControl's PlayerActionSet: the game's actions, updated by InputManager.UpdateFrame, with the kind of input used last.
using System;
using System.Collections.Generic;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> m_actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> m_twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            ListenOptions = new BindingListenOptions();
            InputManager.Attach(this);
        }

        public BindingListenOptions ListenOptions { get; set; }

        /// <summary>
        /// Always the manager's active device in this stub; InControl's own set returns its Device
        /// property first when one is set.
        /// </summary>
        public InputDevice ActiveDevice
        {
            get { return InputManager.ActiveDevice; }
        }

        public BindingSourceType LastInputType { get; set; }
        public InputDeviceClass LastDeviceClass { get; set; }
        public InputDeviceStyle LastDeviceStyle { get; set; }

        // Raised when input comes from a different kind of binding than before.
        public event Action<BindingSourceType> OnLastInputTypeChanged;

        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name, this);
            m_actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            m_twoAxisActions.Add(action);
            return action;
        }

        // The set stops being updated.
        public void Destroy()
        {
            InputManager.Detach(this);
        }

        internal void Update()
        {
            InputDevice device = ActiveDevice;
            BindingSourceType inputType = LastInputType;
            foreach (PlayerAction action in m_actions)
            {
                if (action.Update(device))
                {
                    inputType = action.LastInputType;
                }
            }
            foreach (PlayerTwoAxisAction action in m_twoAxisActions)
            {
                action.Update();
            }
            if (inputType != LastInputType)
            {
                LastInputType = inputType;
                if (OnLastInputTypeChanged != null)
                {
                    OnLastInputTypeChanged(inputType);
                }
            }
        }
    }
}
