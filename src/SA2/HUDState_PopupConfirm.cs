/*
 * Shows a single-button message popup. SetInit fills the title and description from one
 * localization key, optionally appends an error code, and stores a callback. StateEnable
 * subscribes the input and button handlers and syncs pad control; StateDisable removes them.
 * Showing and hiding objects is left to subclasses. A, Back and the button all lead to OnConfirm.
 * A gamepad press clicks the confirm button through SendClose, and a button click runs Confirm and
 * then Exit back to the previous state.
 */
using System;
using UnityEngine;
using InControl;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Confirm HUD State.
 /// - notice state.
 /// </summary>

    public class HUDState_PopupConfirm : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront = null;

        [Space(10)]
        [Header("Buttons")]
        public HUDEventControlButton m_btConfirm = null;

        public UILabel m_labelTitle = null;
        public UILabel m_labelDescription = null;

        /// <summary>
        /// Action run on confirm; it may stay null, in which case confirming only closes the popup.
        /// </summary>
        private Action m_callbackConfirm;

        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupConfirm";
        }
        #endregion

        #region HUDState implements
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true) return;
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = (int)state;

            // Reached only on the first Initialize because of the guard above.
            HUD_Initialize();
        }
        public override void StateEnable()
        {
            // link event!
            LinkEventControls();

            // Syncs pad control with the current input type as soon as the popup is enabled.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }
        public override void StateDisable()
        {
            // unlink event!
            UnLinkEventControls();
        }

        public override void UpdateProcessing()
        {

        }

        public override void Destroy()
        {
            HUD_Destroy();
        }

        private void HUD_Initialize()
        {

        }
        private void HUD_Destroy()
        {

        }

        // link event controls!
        protected virtual void LinkEventControls()
        {
            // input binds!
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnConfirm;
            // Unlike the two-button popups, B goes to the empty OnNextScene here, so only A, Back
            // and the button confirm.
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            // With no cancel button, Back also confirms.
            m_hudMng.m_bindControls.OnBack += OnConfirm;

            // ui listener!
            m_btConfirm.OnEventClick += OnConfirm;

            // device slot changed binding!
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }
        // unlink event controls!
        protected virtual void UnLinkEventControls()
        {
            // input binds!
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            // Mirrors LinkEventControls handler by handler so nothing keeps firing after
            // StateDisable.
            m_hudMng.m_bindControls.OnActionA -= OnConfirm;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnConfirm;

            m_btConfirm.OnEventClick -= OnConfirm;

            // device slot changed binding!
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        #endregion

        #region binding event controls!

        private void OnActionNone(System.Object args)
        {
        }

        private void OnNextScene(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                if (playerAction.WasPressed) { }
            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
            }
        }


        protected void SendClose()
        {
            // Gamepad confirm depends on the confirm button having a PlayMakerFSM; without one,
            // the press does nothing.
            var fsm = m_btConfirm.GetComponent<PlayMakerFSM>();
            if (fsm != null)
            {
                m_btConfirm.OnClick();
                fsm.SendEvent("NGUI / ON CLICK");
            }
        }
        private void OnConfirm(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                //confirm
                if (playerAction.WasPressed) SendClose();

            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
                // Confirm runs before Exit, so the callback runs while this state is still the
                // current one.
                Confirm(args);
                Exit();
            }
        }

        protected virtual void Confirm(System.Object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            // With no previous state, the callback is skipped. When Confirm is called from
            // OnConfirm, Exit still runs afterwards.
            if (prevState == null) return;


            if (m_callbackConfirm != null)
                m_callbackConfirm();
        }

        protected virtual void Exit()
        {
            m_hudMng.PrevState();
        }

        public virtual void SetInit(string localize, Action callback) {
            // The same key is looked up for the title and for the description.
            m_labelTitle.text = Util.LocalizedNameString(localize);
            m_labelDescription.text = Util.LocalizedContentsString(localize);
            m_callbackConfirm = callback;
        }

        public virtual void SetInit(string localize, int error_code, Action callback)
        {
            m_labelTitle.text = Util.LocalizedNameString(localize);
            m_labelDescription.text = Util.LocalizedContentsString(localize);
            // Puts the error code in parentheses after the description, so code 3 adds "(3)" to
            // the end of the localized text.
            m_labelDescription.text =  Util.AppendString(m_labelDescription.text, "(", error_code.ToString(), ")");
            m_callbackConfirm = callback;
        }

        #region Slot Device Change Binding

        // on changed device!
        private void OnChangedDevice(BindingSourceType bindType)
        {
            // Sends Event_ConfirmOn/Off, unlike the Continue events used by the other popups.
            if (m_hudMng.m_fsmPadControl == null) return;
            // keyboard / mouse!
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                // turn off pad control!
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            // Joystic..?
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // valid device name!
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    // turn on pad control!
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
                }
                else
                {
                    // turn off pad control!
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
                }
            }
            // etc..
            else
            {
                // turn off pad control!
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
        }

        #endregion

        #endregion
    }
}
