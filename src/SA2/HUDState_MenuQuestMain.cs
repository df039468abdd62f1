/*
 * Runs the main quest menu, which adds a reward grid, a success marker and a start button to the
 * quest list. Picking a quest stores it through the base class, rebuilds the reward boxes from its
 * reward items, locks or unlocks the start button and shows the success widget. It also hides any
 * item description. Clicking a reward shows its localized name for two seconds. Start writes and
 * saves the current quest, fades out, and loads the quest's scene one second later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using InControl;

namespace SA2
{
	public class HUDState_MenuQuestMain : HUDState_MenuQuest
	{
		#region Reward Objects
		[Header("Reward Objects")]
		[Space(10)]
		public GameObject   m_resRewardBox;
		public UIWidget	    m_widgetReward;
		public UIGrid	    m_gridReward;
		public UIScrollView m_scrollReward;
		public UILabel		m_labelItemDescription;

		public UIWidget		m_widgetSuccess;

		public HUDEventControlButton m_btStart;
		#endregion

		/// <summary>
		/// Keyed by reward item index; a duplicate index within one quest's rewards makes Add
		/// throw.
		/// </summary>
		private Dictionary<int, UICom_RewardBox>	m_dicRewardBox	= new Dictionary<int, UICom_RewardBox>();

		private void Awake()
		{
			this.m_stateName = "MenuQuestMain";
		}

		public override void Destroy()
		{
			this.DestroyRewardBox();
			base.Destroy();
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

			// Must follow base.SelectQuest, which sets the m_dataQuest this method reads.
			this.CreateRewardBox();

			this.CheckLocked(index);
			this.CheckSucceeded(index);

			this.CloseRewardInfo();
        }

		/// <summary>
		/// Without a BoxCollider on the start button its state is left unchanged; when locked,
		/// alpha 0.25 and a disabled collider stop clicks.
		/// </summary>
		private void CheckLocked(int index)
		{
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

		private void CheckSucceeded(int index)
		{
			// The success widget is shown only when a record exists for the quest and is marked
			// succeeded.
			if (Player.Instance.QuestRecorder.ContainsKey(index))
			{
				if (Player.Instance.QuestRecorder[index].succeeded)
				{
					m_widgetSuccess.gameObject.SetActive(true);
				}
				else
				{
					m_widgetSuccess.gameObject.SetActive(false);
				}
			}
			else
			{
				m_widgetSuccess.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Stopping all coroutines cancels the previous close timer, so clicking reward A at 0s and
		/// B at 1.5s keeps B's text until 3.5s.
		/// </summary>
		private void SelectReward(int index)
        {
			// 기존 코루틴 정지
			this.StopAllCoroutines();

			// 보상 설명 표시
			this.m_labelItemDescription.gameObject.SetActive(true);

			// 정보 획득
			SDataItem dataInfo					= SystemDataMgr.Instance.ItemMgr.Find(index, false);
			this.m_labelItemDescription.text	= Util.LocalizedNameString(dataInfo.Localize);

			// 코루틴 스타트
			this.StartCoroutine(this.WaitForMethod(2f, CloseRewardInfo));
        }

		private void CloseRewardInfo()
		{
			// 보상 설명 닫기
			this.m_labelItemDescription.gameObject.SetActive(false);
		}

		#region OnEvents
		#region Select Event
		private void OnSelectReward(object args)
		{
			HUDEventControl eventBtn	= args as HUDEventControl;
			if (eventBtn != null)
			{
				this.SelectReward((int)eventBtn.data);
			}
		}
		#endregion

		#region Control Events
		/// <summary>
		/// Both start paths share this; nothing happens until a quest has been selected.
		/// </summary>
		private void StartGame()
		{
			if (this.m_dataQuest == null)
			{
				return;
			}

            Player.Instance.WriteCurrentQuestInfo(this.m_dataQuest.Index);
            Player.Instance.SaveData();

			m_hudMng.m_fsmFadeInOut.SendEvent("Event_Out");

			// LoadScene runs by name one second after the fade-out event, reading m_dataQuest at
			// that time.
			Invoke("LoadScene", 1f);
		}

		private void LoadScene()
		{
			SceneMgr.LoadAsyncAddScene("StageLoading", this.m_dataQuest.Scene);
		}

		private void OnStart(object args)
		{
			// A PlayerAction starts only on the frame it was pressed, a HUDEventControl always
			// starts, and any other argument is ignored.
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

		#region Utilitys
		/// <summary>
		/// Mirrors the quest-box build and returns early when no quest is selected.
		/// </summary>
		private void CreateRewardBox()
		{
			if (m_dataQuest == null)
			{
				return;
			}

			bool isActive = false;
			if (!m_widgetReward.gameObject.activeSelf)
			{
				m_widgetReward.gameObject.SetActive(true);

				isActive = true;
			}

			this.DestroyRewardBox();

			List<RewardItemInfo> listData = m_dataQuest.RewardItems.items;
			for (int i = 0; i < listData.Count; i++)
			{
				GameObject box = (GameObject)GameObject.Instantiate(this.m_resRewardBox, Vector3.zero, Quaternion.identity);
				box.transform.parent		= this.m_gridReward.transform;
				box.transform.localScale	= Vector3.one;
				box.transform.localRotation	= Quaternion.identity;

				UICom_RewardBox rewardBox               = box.GetComponent<UICom_RewardBox>();
				rewardBox.m_dragScroll.scrollView       = m_scrollReward;
				rewardBox.m_button.data		            = listData[i].index;
				rewardBox.m_button.OnEventClick         += OnSelectReward;

				this.m_dicRewardBox.Add(listData[i].index, rewardBox);

				rewardBox.Init(listData[i]);
			}

			this.ResetScrollView();

			if (isActive)
			{
				this.m_widgetReward.gameObject.SetActive(false);
			}
		}

		private void DestroyRewardBox()
		{
			this.m_dicRewardBox.Clear();

			if (this.m_gridReward == null) return;

			while (this.m_gridReward.transform.childCount != 0)
			{
				UICom_RewardBox rewardBox = this.m_gridReward.transform.GetChild(0).GetComponent<UICom_RewardBox>();
				rewardBox.m_button.OnEventClick  -= this.OnSelectReward;

				GameObject.DestroyImmediate(rewardBox.gameObject);
			}

			this.ResetScrollView();
		}

		/// <summary>
		/// Private, so calls in this class reset the reward grid while the base class's own calls
		/// still reset the quest grid.
		/// </summary>
		private void ResetScrollView()
		{
			m_gridReward.Reposition();
			m_scrollReward.ResetPosition();
			m_scrollReward.UpdateScrollbars(false);
		}
		#endregion
	}
}
