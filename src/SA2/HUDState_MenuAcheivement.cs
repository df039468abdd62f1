/*
 * Runs the achievement menu state. Enabling it shows its widget, subscribes to the manager's input
 * binder, and syncs the pad confirm prompt with the current device. Disabling it hides the widget
 * and removes the same subscriptions. Every pad action, including back, goes to OnNextScene, and
 * device changes go to OnChangedDevice.
 */
using UnityEngine;
using InControl;

namespace SA2
{
    public class HUDState_MenuAcheivement : HUDState
    {
        //=======================
        private void Awake()
        {
            // Assigned in Awake so the state has its name before the manager calls into it.
            m_stateName = "MenuAcheivement";
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="hudMng">Hud mng.</param>
        /// <param name="state">State.</param>
        public override void Initialize(HudMng hudMng, int state)
        {
            // A repeated Initialize returns here, keeping the first manager and state index.
            if (m_bInitialize)
            {
                return;
            }
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        /// <summary>
        /// State 활성화
        /// </summary>
        public override void StateEnable()
        {
            // The widget is shown before input is linked, so handlers only run while it is
            // visible.
            m_widget.gameObject.SetActive(true);
            // Event 연결
            this.LinkEventControls();
            // Pushes the current input type through once, because the change event only fires on
            // later switches.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        /// <summary>
        /// State 비활성화
        /// </summary>
        public override void StateDisable()
        {
            // The widget is hidden and then input is unlinked, the reverse of the order used in
            // StateEnable.
            m_widget.gameObject.SetActive(false);
            // Event 해제
            UnLinkEventControls();
        }

        /// <summary>
        /// State 반복 처리 구간
        /// </summary>
        public override void UpdateProcessing()
        {
        }

        /// <summary>
        /// State 제거
        /// </summary>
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

        //------------------------------------------------------
        /// <summary>
        /// 사용할 Event control 들을 연걸한다.
        /// </summary>
        protected virtual void LinkEventControls()
        {
            // Every += has a matching -= in UnLinkEventControls. C# events keep duplicates, so
            // linking twice without unlinking would double every callback.
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnNextScene;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;

            // Back is routed to OnNextScene here, and no other handler in this state receives it.
            m_hudMng.m_bindControls.OnBack += OnNextScene;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        /// <summary>
        /// Must remove exactly what LinkEventControls added. Removing an absent delegate is
        /// harmless.
        /// </summary>
        protected virtual void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= OnNextScene;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;

            m_hudMng.m_bindControls.OnBack -= OnNextScene;
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        // Event

        //----Input system
        // Event

        private void OnActionNone(object args)
        {
        }

        private void OnNextScene(object args)
        {
            PlayerAction pa = args as PlayerAction;
            if (pa != null)
            {
                if (pa.WasPressed)
                {
                }
            }

            HUDEventControl ec = args as HUDEventControl;
            if (ec != null)
            {
            }
        }

        /// <summary>
        /// A named controller reported as DeviceBindingSource sends "Event_ConfirmOn". Mouse, None,
        /// other binding types, touch, or a device named "None" send "Event_ConfirmOff". Nothing is
        /// sent when the manager has no pad-control FSM.
        /// </summary>
        private void OnChangedDevice(BindingSourceType bindType)
        {
            if (m_hudMng.m_fsmPadControl == null)
            {
                return;
            }

            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // The ActiveDevice null test runs first, so Name is never read from a missing
                // device.
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null
                    && "" + m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
                    && "" + m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
            }
        }
    }
}
