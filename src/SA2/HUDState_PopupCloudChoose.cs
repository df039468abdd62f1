/*
 * Shows a popup that compares the local save with the cloud save held by the HUD manager. On
 * confirm it either overwrites the local data with the cloud copy and restarts from the title
 * scene, or uploads the local data; the choice depends on m_bOn, which SetOn sets beforehand.
 * StateEnable turns on the fade and widget, subscribes handlers to the manager's input bindings
 * and to both buttons, fills the two labels, and syncs pad control with the last input type.
 * StateDisable hides the same objects and removes the same set of handlers. Gamepad cancel goes
 * through SendClose, while button clicks call Exit or Confirm directly.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;

#pragma warning disable

namespace SA2
{/// <summary>
 /// PopupCloudChoose HUD State.
 /// - notice state.
 /// </summary>

    public class HUDState_PopupCloudChoose : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront = null;
        public UISprite m_spriteFade = null;

        [Space(10)]
        [Header("Buttons")]
        public HUDEventControlButton m_btCancel = null;
        public HUDEventControlButton m_btConfirm = null;

        public UILabel m_labelLocal = null;
        public UILabel m_labelCloud = null;

        /// <summary>
        /// Direction chosen through SetOn and read only in Confirm: true restores the cloud save
        /// over local data, false uploads the local data.
        /// </summary>
        private bool m_bOn;
        #region Mono

        // ! Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // State Name
            m_stateName = "PopupCloudChoose";
        }
        #endregion

        #region HUDState implements

        public override void Initialize(HudMng hudMng, int state)
        {
            // Only the first Initialize call takes effect, so later calls cannot replace the
            // manager or state index.
            if (m_bInitialize == true) return;
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = (int)state;
        }

        public override void Destroy()
        {

        }

        public override void UpdateProcessing()
        {

        }

        /// <summary>
        /// Fills the side-by-side comparison labels. The player data is saved first, so the local
        /// file info read below comes after the current data has been written.
        /// </summary>
        private void InitSavedInfo()
        {
            //localPlayer
            Player.Instance.SaveData();

            var str1Local = Util.LocalizedNameString("iCloud_Choose_Local");
            var str1Cloud = Util.LocalizedNameString("iCloud_Choose_Cloud");

            var strLevel = Util.LocalizedNameString("Level");
            var strLevelLocal = Util.AppendString(strLevel, " : ", Player.Instance.Level.ToString());
            var strLevelCloud = Util.AppendString(strLevel, " : ", m_hudMng.CloudSave.Level.ToString());

            var strPlayTime = Util.LocalizedNameString("PlayTime");
            // The local play time adds Time.realtimeSinceStartup to the stored total, so this
            // session counts. For example, 3600 stored plus 120 seconds since startup passes 3720
            // to ConvertSimpleTimeString. The cloud side uses only its stored value.
            var strPlayTimeLocal = Util.AppendString(strPlayTime, " : ", Util.ConvertSimpleTimeString((double)(Player.Instance.PlayTime + Time.realtimeSinceStartup)));
            var strPlayTimeCloud = Util.AppendString(strPlayTime, " : ", Util.ConvertSimpleTimeString((double)(m_hudMng.CloudSave.PlayTime)));

            var SaveDataLocal = SaveDataMgr.GetSaveFileInfo("UserData");
            var strDateLocal = SaveDataLocal.SavedTime.ToString();            
            var strDateCloud = m_hudMng.CloudSave.SavedTime.ToString();            

            // Each label has the same layout: heading, level line, play time line, a blank line,
            // then the saved time.
            m_labelLocal.text = Util.AppendString(str1Local, "\n", strLevelLocal, "\n", strPlayTimeLocal,  "\n\n", strDateLocal);
            m_labelCloud.text = Util.AppendString(str1Cloud, "\n", strLevelCloud, "\n", strPlayTimeCloud, "\n\n", strDateCloud);
        }

        public override void StateEnable()
        {
            // activate game object!
            m_sprFadeFront.gameObject.SetActive(true);
            m_widget.gameObject.SetActive(true);

            // link event!
            LinkEventControls();

            // The labels are rebuilt on every enable, so they show the player and cloud data
            // current at that moment.
            InitSavedInfo();

            // Applies the current input type once at enable; after that the subscribed
            // OnChangedDevice handler keeps pad control in step.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        public override void StateDisable()
        {
            // inactivate game object!
            m_sprFadeFront.gameObject.SetActive(false);
            m_widget.gameObject.SetActive(false);

            // unlink event!
            UnLinkEventControls();
        }

        // link event controls!
        protected virtual void LinkEventControls()
        {
            // input binds!
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnConfirm;
            m_hudMng.m_bindControls.OnActionB += OnCancel;
            // X, Y, the shoulder buttons, the triggers and pause all go to OnNextScene, whose
            // branches are empty, so these inputs have no effect in this popup.
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            // Back is treated the same as B and cancels.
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
            // Removes exactly the handlers LinkEventControls added. Any handler left out here
            // would keep firing after the popup is disabled.
            m_hudMng.m_bindControls.OnActionA -= OnConfirm;
            m_hudMng.m_bindControls.OnActionB -= OnCancel;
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
            if (hudEvnetControl != null)
            {
            }
        }

        private void OnCancel(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                // Gamepad cancel is ignored while m_spriteFade is active. Otherwise it goes
                // through SendClose rather than calling Exit directly.
                if (playerAction.WasPressed && !m_spriteFade.gameObject.activeSelf) SendClose();
            }
            // hud event!
            HUDEventControl hudEvnetControl = (args as HUDEventControl);
            if (hudEvnetControl != null)
            {
                // A cancel button click leaves the popup by returning the HUD manager to its
                // previous state.
                Exit();
            }
        }

        private void OnConfirm(System.Object args)
        {
            // action event!
            PlayerAction playerAction = (args as PlayerAction);
            if (playerAction != null)
            {
                // Acts only on the frame the button is first pressed, not while it is held.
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
            // Cloud branch: writes the cloud data over the local user data, clears the initialize
            // flags on ResourcesMgr and Player, zeroes PlayTime, then fades out.
            if(m_bOn)
            {
                SaveDataMgr.OverwriteUserData(m_hudMng.CloudSave.Data);
                ResourcesMgr.isInitialize = false;
                Player.Instance.PlayTime = 0f;
                Player.Instance.IsInitialize = false;

                m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");
                // Invoke finds the method by its string name, so renaming RestartGame would
                // silently stop the scene reload. The one-second delay gives the fade-out event
                // time before the Title scene loads.
                Invoke("RestartGame", 1f);


            }
            else
            {
                m_hudMng.m_fsmFadeInOut.SendEvent("Event_Loading");
                // The upload is asynchronous; OnEndUpload runs when its callback arrives.
                CloudMgr.Upload((success) => OnEndUpload(success));
            }


            // Runs in both branches immediately after the restore or upload starts, without
            // waiting for either to finish.
            SendClose();
        }

        void RestartGame()
        {
            SceneManager.LoadScene("Title");
        }

        void OnEndUpload(bool success)
        {
            // The loading overlay is ended whether or not the upload succeeded; the success branch
            // does nothing more.
            m_hudMng.m_fsmFadeInOut.SendEvent("Event_End");
            if (success)
            {
            }
        }

        protected virtual void Exit()
        {
            m_hudMng.PrevState();
        }

        protected void SendClose()
        {
            // If the cancel button has no PlayMakerFSM, this does nothing, and a gamepad cancel
            // then has no effect.
            var fsm = m_btCancel.GetComponent<PlayMakerFSM>();
            if (fsm != null)
            {
                m_btCancel.OnClick();
                fsm.SendEvent("NGUI / ON CLICK");
            }
        }

        /// <summary>
        /// Must be called before the player confirms; otherwise m_bOn keeps its last value, which
        /// starts as false (upload).
        /// </summary>
        public void SetOn(bool flag)
        {
            m_bOn = flag;
        }

        #region Slot Device Change Binding

        // on changed device!
        protected virtual void OnChangedDevice(BindingSourceType bindType)
        {
            // Without a pad-control FSM, device changes are ignored.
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
