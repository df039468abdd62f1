/*
 * Runs the main menu screen of a HUD state machine. One second after the first Initialize it
 * checks the player's play recorder: if the run succeeded or has drops, it opens the reward
 * confirmation popup; otherwise it checks whether the DLC menu entry is unlocked and opens a sale
 * popup if not. StateEnable hooks controller actions and on-screen buttons to handlers and shows
 * currency, and StateDisable unhooks them and stops pending coroutines. A flag set when the reward
 * popup opens makes the next StateEnable run the DLC check after a short delay.
 */
using InControl;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
	public class HUDState_MainMenu : HUDState
	{
		[HeaderAttribute("Buttons")]
		[SpaceAttribute(10)]
		public HUDEventControlButton m_btQuest;
		public HUDEventControlButton m_btMenu;
		public HUDEventControlButton m_btNewSection;
		public HUDEventControlButton m_btSale;
		public HUDEventControlButton m_btConsume;

		[HeaderAttribute("States")]
		[SpaceAttribute(10)]
		public HUDState_PopupContinueDlcSale m_popupInapp;
		public HUDState_PopupContinue m_popupContinue;

		/// <summary>
		/// Set when the reward popup opens, because the DLC check is skipped on that path;
		/// StateEnable reads and clears it to run the check once this state is shown again.
		/// </summary>
		bool m_bRewarded;

		public HUDState_MainMenu()
		{
		}

		private void Awake() {
			m_stateName = "MainMenu";
			// The consume button starts hidden, and nothing in this state shows it again.
			m_btConsume.gameObject.SetActive(false);
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			// Initialize runs once; later calls return without starting the reward check again.
			if(m_bInitialize)
				return;

			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();

			StartCoroutine(WaitForMethod(1f, CheckReward));
		}

		void CheckReward()
		{
			// Either condition is enough, so a failed run with at least one drop still goes to the
			// reward popup.
			if(Player.Instance.PlayRecorder.succeeded || Player.Instance.PlayRecorder.dicDrops.Count > 0)
			{
				m_hudMng.NextState("PopupConfirmReward");
				m_bRewarded = true;
			}
			else
				CheckDlcPurchased();
		}

		void CheckDlcPurchased()
		{
			Dictionary<object, Player.ContentsMng.ContentInfo> dicInfo = Player.Instance.ManagerContents.GetContentsDictionary(ContentType.Menu);
			if(dicInfo != null)
			{
				// The DLC's menu entry must be present and unlocked to skip the sale; a missing
				// key, or a null dictionary, opens the sale just as a locked entry does.
				if(dicInfo.ContainsKey((int)MenuType.DLC1))
				{
					if(dicInfo[(int)MenuType.DLC1].locked)
					{
						OpenDlcSales();
					}
				}
				else
					OpenDlcSales();
			}
			else
				OpenDlcSales();
		}

		void OpenDlcSales()
		{
			PlayMakerFSM fsm = m_btSale.GetComponent<PlayMakerFSM>();
			if(fsm != null)
			{
				// Sends the click event to the sale button's PlayMaker FSM so it reacts as if
				// clicked; without that component, no sale popup opens either.
				fsm.SendEvent("NGUI / ON CLICK");

				// Uses the same item id as OnSale, so the automatic and manual paths show the same
				// offer.
				m_popupInapp.SetItem(125301, null);
				m_hudMng.NextState("PopupContinueDlcSale");
			}
		}

		public override void StateEnable()
		{
			Debug.Log("========== State : " + m_stateName);

			LinkEventControls();

			// Sets the pad confirm prompt from the last input type as soon as the state shows,
			// without waiting for a device-change event.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

			(m_hudMng as HudMainMenuMng).SetCurrency(Player.Instance.Coin, Player.Instance.Memoryshard);

			if(m_bRewarded)
			{
				// Cleared before scheduling, so each reward triggers the DLC check only once.
				m_bRewarded = false;
				StartCoroutine(WaitForMethod(0.3f, CheckDlcPurchased));
			}
		}

		public override void StateDisable()
		{
			UnLinkEventControls();

			// Cancels delayed checks, so a popup can't open after this state has left; disabling
			// within a second of Initialize also drops the first reward check.
			StopAllCoroutines();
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

		private void HUD_Destroy()
		{
		}

		protected virtual void LinkEventControls()
		{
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
			m_hudMng.m_bindControls.OnBack += OnGameExit;
			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

			m_btQuest.OnEventClick += OnQuest;
			m_btMenu.OnEventClick += OnMenu;
			m_btNewSection.OnEventClick += OnNewSection;
			m_btSale.OnEventClick += OnSale;
			m_btConsume.OnEventClick += OnConsume;
		}

		/// <summary>
		/// This must mirror LinkEventControls; a handler added there but not removed here would
		/// fire twice after the state is enabled again.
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
			m_hudMng.m_bindControls.OnBack -= OnGameExit;
			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

			m_btQuest.OnEventClick -= OnQuest;
			m_btMenu.OnEventClick -= OnMenu;
			m_btNewSection.OnEventClick -= OnNewSection;
			m_btSale.OnEventClick -= OnSale;
			m_btConsume.OnEventClick -= OnConsume;
		}

		private void OnActionNone(object args) {
		}

		private void OnNextScene(object args) {
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
			}
		}

		private void OnQuest(object args) {
			// Each button handler takes either a PlayerAction, acting only on the frame it was
			// pressed, or an HUDEventControl from a click, acting at once.
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
					m_hudMng.NextState("MainMenuQuestFade");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
				m_hudMng.NextState("MainMenuQuestFade");
			}
		}

		private void OnMenu(object args) {
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
					m_hudMng.NextState("MainMenuListFade");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
				m_hudMng.NextState("MainMenuListFade");
			}
		}

		void CallbackNewSection()
		{
			// Runs when the next-cycle popup confirms. The round counter is raised and written
			// before the quest record and new-game contents are cleared, and everything is saved
			// before the fade starts.
			Player.Instance.VisableRounds++;
			Player.Instance.WritePlayerData();

			Player.Instance.ClearQuestRecord();

			Player.Instance.ClearNewGameContents();

			Player.Instance.SaveData();

			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

			// Invoke finds the method by its name string, so renaming RestartScene breaks this;
			// the one-second delay leaves time for the fade-out.
			Invoke("RestartScene", 1f);
		}

		void RestartScene()
		{
			SceneMgr.LoadAsyncAddScene("cleanup", "Camp_UI_01");
		}

		private void OnNewSection(object args)
		{
			PlayerAction action = args as PlayerAction;
			if(action != null)
			{
				if(action.WasPressed)
				{
					// The popup gets its text key and callback before the state switch so it opens
					// already set up.
					m_popupContinue.SetInit("Next_Cycle_Confirmation", CallbackNewSection);
					m_hudMng.NextState("PopupContinue");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null)
			{
				m_popupContinue.SetInit("Next_Cycle_Confirmation", CallbackNewSection);
				m_hudMng.NextState("PopupContinue");
			}
		}

		private void OnSale(object args) {
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
					m_popupInapp.SetItem(125301, null);
					m_hudMng.NextState("PopupContinueDlcSale");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
				m_popupInapp.SetItem(125301, null);
				m_hudMng.NextState("PopupContinueDlcSale");
			}
		}

		private void OnConsume(object args) {
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
			}
		}

		void ExitGame()
		{
			Application.Quit();
		}

		private void OnGameExit(object args) {
			PlayerAction action = args as PlayerAction;
			if(action != null) {
				if(action.WasPressed) {
					m_popupContinue.SetInit("EXITGAME", ExitGame);
					// Unlike the next-cycle path, the exit popup also turns on its widget and
					// front fade sprite directly. Only a pressed back action opens it; a click
					// argument does nothing.
					m_popupContinue.m_widget.gameObject.SetActive(true);
					m_popupContinue.m_sprFadeFront.gameObject.SetActive(true);
					m_hudMng.NextState("PopupContinue");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if(eventControl != null) {
			}
		}

		private void OnChangedDevice(InControl.BindingSourceType bindType) {
			// With no pad-control FSM, device changes are ignored.
			if(m_hudMng.m_fsmPadControl == null) {
				return;
			}

			// None and mouse inputs hide the confirm prompt. Device bindings show it only for an
			// active device not named "Touch Input Device" or "None", and every other binding type
			// hides it.
			if(bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource) {
				m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
			}
			else if(bindType == BindingSourceType.DeviceBindingSource) {
				if(m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
					&& m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
					m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOn");
				else
					m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
			}
			else {
				m_hudMng.m_fsmPadControl.SendEvent("Event_ConfirmOff");
			}
		}
	}
}
