/*
 * Shows a two-button prompt. SetInit sets the text, either from a localization key or from ready
 * strings, and stores a confirm callback. StateEnable subscribes the input and button handlers and
 * syncs pad control; StateDisable removes them. Confirm closes through the cancel button's click
 * and FSM, then runs the callback. Cancel from the button returns to the previous state, while
 * gamepad cancel goes through SendClose.
 */
using System;
using UnityEngine;
using InControl;

#pragma warning disable

namespace SA2
{/// <summary>
 /// Continue HUD State.
 /// - notice state.
 /// </summary>

    public class HUDState_PopupContinue : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront = null;
        public UISprite m_spriteFade = null;

        [Space(10)]
        [Header("Buttons")]
        public HUDEventControlButton m_btCancel = null;
        public HUDEventControlButton m_btConfirm = null;

        public UILabel m_labelTitle = null;
        public UILabel m_labelDescription = null;

        /// <summary>
        /// Callback run on confirm; it may be null.
        /// </summary>
        private Action m_callbackConfirm;
        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupContinue";
        }
        #endregion

        #region HUDState implements
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true) return;
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = (int)state;

            HUD_Initialize();
        }

        public virtual void SetInit(string localize, Action callback)
        {
            m_labelTitle.text = Util.LocalizedNameString(localize);
            m_labelDescription.text = Util.LocalizedContentsString(localize);
            m_callbackConfirm = callback;
        }

        /// <summary>
        /// Uses the given text as it is, with no localization lookup.
        /// </summary>
        public virtual void SetInit(string title, string description, Action callback)
        {
            m_labelTitle.text = title;
            m_labelDescription.text = description;
            m_callbackConfirm = callback;
        }

        public override void StateEnable()
        {
            // link event!
            LinkEventControls();

            // Syncs pad control with the input type in use when the popup opens.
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

        private void HUD_Initialize() {

        }
        private void HUD_Destroy() {

        }

        // link event controls!
        protected virtual void LinkEventControls()
        {
            // input binds!
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnConfirm;
            // B and Back cancel; A and the confirm button confirm.
            m_hudMng.m_bindControls.OnActionB += OnCancel;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnCancel;

            // ui listener!
            m_btCancel.OnEventClick += OnCancel;
            m_btConfirm.OnEventClick += OnConfirm;

            // device slot changed binding!
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }
        // unlink event controls!
        protected virtual void UnLinkEventControls()
        {
            // input binds!
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnConfirm;
            m_hudMng.m_bindControls.OnActionB -= OnCancel;
            // Removes exactly the handlers LinkEventControls added.
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnCancel;

            m_btCancel.OnEventClick -= OnCancel;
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
            if (hudEvnetControl != null) {                
            }
        }

        private void OnCancel(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                // Gamepad cancel is ignored while m_spriteFade is active.
                if (playerAction.WasPressed && !m_spriteFade.gameObject.activeSelf) SendClose();
            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null) {
                // A cancel button click returns the HUD manager to its previous state.
                Exit();
            }
        }

        private void OnConfirm(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                // Unlike the single-button popup, a gamepad confirm calls Confirm directly, acting
                // only on the press frame.
                if (playerAction.WasPressed) Confirm(args);

            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
                Confirm(args);
            }
        }

        protected virtual void Confirm(System.Object args)
        {
            HUDState prevState = m_hudMng.GetPrevState();
            // With no previous state, nothing happens: no close and no callback.
            if (prevState == null) return;


            // Closes through the cancel button's FSM before the callback runs, so both buttons
            // close the popup the same way.
            SendClose();
            if (m_callbackConfirm != null)
                m_callbackConfirm();
        }

        protected virtual void Exit()
        {
            m_hudMng.PrevState();
        }

        protected void SendClose()
        {
            // If the cancel button has no PlayMakerFSM, nothing is closed here.
            var fsm = m_btCancel.GetComponent<PlayMakerFSM>();
            if (fsm != null)
            {
                m_btCancel.OnClick();
                fsm.SendEvent("NGUI / ON CLICK");
            }
        }

        #region Slot Device Change Binding

        // on changed device!
        protected virtual void OnChangedDevice(BindingSourceType bindType)
        {
            // Without a pad-control FSM, device changes are ignored; otherwise only a named,
            // non-touch device turns Continue pad control on.
            if (m_hudMng.m_fsmPadControl == null) return;
            // keyboard / mouse!
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                // turn off pad control!
                m_hudMng.m_fsmPadControl.SendEvent("Event_ContinueOff");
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
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ContinueOn");
                }
                else
                {
                    // turn off pad control!
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ContinueOff");
                }
            }
            // etc..
            else
            {
                // turn off pad control!
                m_hudMng.m_fsmPadControl.SendEvent("Event_ContinueOff");
            }
        }

        #endregion

        #endregion
    }
}
