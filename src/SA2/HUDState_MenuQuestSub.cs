/*
 * Runs the sub quest menu, which shows rewards as fixed info panels instead of a grid. Selecting a
 * quest stores it through the base class, fills either the single "Once" panel or the three
 * "Third" panels, marks rewards already received as cleared, and locks or unlocks the start
 * button. Start saves the chosen quest, fades out and loads its scene one second later.
 */
using UnityEngine;
using System;

using InControl;

namespace SA2
{
	public class HUDState_MenuQuestSub : HUDState_MenuQuest
	{
		#region Reward Objects
		[Header("Reward Objects")]
		[Space(10)]
		public UIWidget     m_widgetRewardOnce;
		public UIWidget     m_widgetRewardThird;
		
		[Space(10)]
		public UICom_InfoSubReward  m_infoRewardOnce;
		public UICom_InfoSubReward[] m_arInfoRewardThird;

		[Space(10)]
		public HUDEventControlButton m_btStart;
		#endregion

		private void Awake()
		{
			this.m_stateName = "MenuQuestSub";
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			base.Initialize(hudMng, state);
		}

		public override void StateEnable()
		{
			base.StateEnable();
		}

		public override void StateDisable()
		{
			base.StateDisable();
		}

		protected override void LinkEventControls()
		{
			base.LinkEventControls();

			m_btStart.OnEventClick	+= OnStart;
		}

		protected override void UnLinkEventControls()
		{
			base.UnLinkEventControls();

			m_btStart.OnEventClick	-= OnStart;
		}

		protected override void SelectQuest(int index)
        {
			base.SelectQuest(index);

			// Runs after base.SelectQuest so m_dataQuest is already the chosen quest.
			this.InitRewardInformation();

			this.CheckLocked(index);
        }

		private void CheckLocked(int index)
		{
			// The button is changed only when it has a BoxCollider; locking dims it to 0.25 alpha
			// and disables the collider.
			BoxCollider box = m_btStart.GetComponent<BoxCollider>();
			if (box != null)
			{
				if (Player.Instance.ManagerContents.IsLockedQuest(index))
				{
					m_btStart.SetLock(true);
					m_btStart.widget.alpha	= 0.25f;
					box.enabled             = false;
				}
				else
				{
					m_btStart.SetLock(false);
					m_btStart.widget.alpha	= 1f;
					box.enabled             = true;
				}
			}
		}

		#region Utilitys
		private void InitRewardInformation()
		{
			if (m_dataQuest == null)
			{
				return;
			}

			// The type is matched exactly; any other value leaves both reward widgets as they
			// were.
			if (m_dataQuest.RewardItems.type == "Once")
			{
				this.m_widgetRewardOnce.gameObject.SetActive(true);
				this.m_widgetRewardThird.gameObject.SetActive(false);

				// Needs at least one reward item; the panel is marked cleared once the player has
				// been rewarded one or more times.
				this.m_infoRewardOnce.Init(m_dataQuest, m_dataQuest.RewardItems.items[0]);

				if (Player.Instance.GetCountRewarded(this.m_dataQuest.Index) >= 1)
				{
					this.m_infoRewardOnce.SetClear(true);
				}
			}
			else if (m_dataQuest.RewardItems.type == "Third")
			{
				this.m_widgetRewardOnce.gameObject.SetActive(false);
				this.m_widgetRewardThird.gameObject.SetActive(true);

				// Only exactly three items fill the panels; other counts leave the three panels as
				// they were.
				if (m_dataQuest.RewardItems.items.Count == 3)
				{
					for (int i = 0; i < m_dataQuest.RewardItems.items.Count; i++)
					{
						this.m_arInfoRewardThird[i].Init(m_dataQuest, m_dataQuest.RewardItems.items[i]);

						// With a rewarded count of 2, panels 0 and 1 are marked cleared and panel
						// 2 is not.
						if (i < Player.Instance.GetCountRewarded(this.m_dataQuest.Index))
						{
							this.m_arInfoRewardThird[i].SetClear(true);
						}
					}
				}
			}
		}
		#endregion

		#region OnEvents
		#region Control Events
		private void StartGame()
		{
			if (this.m_dataQuest == null)
			{
				return;
			}

            Player.Instance.WriteCurrentQuestInfo(this.m_dataQuest.Index);
            Player.Instance.SaveData();

			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

			// The one-second delay gives the fade-out time to play before the scene load starts.
			Invoke("LoadScene", 1f);
		}

		private void LoadScene()
		{
			SceneMgr.LoadAsyncAddScene("StageLoading", this.m_dataQuest.Scene);
		}

		private void OnStart(object args)
		{
			// Keyboard or pad actions start only when just pressed, button events always start,
			// and other arguments do nothing.
			PlayerAction playerInput	= args as PlayerAction;
            if (playerInput != null)
            {
                if (playerInput.WasPressed)
                {
					StartGame();
                }
            }

			HUDEventControl eventBtn	= args as HUDEventControl;
			if (eventBtn != null)
			{
				StartGame();
			}
		}
		#endregion
		#endregion
	}
}
