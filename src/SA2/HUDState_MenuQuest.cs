/*
 * Runs the quest-list menu screen: each time the state is enabled it clears the selected quest,
 * then rebuilds one box per quest from the quest manager's list. That list is filtered by the
 * player's play-round count and the inherited m_tabQuest. Each box's button carries its quest
 * index and routes clicks through OnSelectQuest into the virtual SelectQuest, which records
 * m_dataQuest for subclasses to extend. m_dicQuestBox and the grid's children are rebuilt together
 * and torn down together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using InControl;

namespace SA2
{
	public class HUDState_MenuQuest : HUDState_MainMenuQuestFade
	{
		#region Resources
		[Header("Resources")]
		[Space(10)]
		public GameObject   m_resQuestBox;
		#endregion

		#region Quests
		[Header("Quests")]
		[Space(10)]
		public UIWidget	    m_widgetQuest;
		public UIGrid	    m_gridQuest;
		public UIScrollView m_scrollQuest;
		#endregion

		#region FSMs
		[Header("FSMs")]
		[Space(10)]
		public PlayMakerFSM	m_fsmSelectorQuest;
		#endregion

		protected SDataQuest						m_dataQuest;
		/// <summary>
		/// Keyed by quest index; Dictionary.Add throws if two listed quests share an index.
		/// </summary>
		private Dictionary<int, UICom_QuestBox>		m_dicQuestBox = new Dictionary<int, UICom_QuestBox>();

		private void Awake()
		{
			this.m_stateName = "MenuQuest";
		}

		private void CreateQuestBox()
		{
			// The widget is shown while boxes are built and laid out, and hidden again at the end
			// only if it was hidden on entry.
			bool isActive = false;
			if (!m_widgetQuest.gameObject.activeSelf)
			{
				m_widgetQuest.gameObject.SetActive(true);

				isActive = true;
			}

			this.DestroyQuestBox();

			List<SDataQuest> listData = SystemDataMgr.Instance.QuestMgr.FindQuestLevelList(Player.Instance.PlayRounds, this.m_tabQuest);
			for (int i = 0; i < listData.Count; i++)
			{
				GameObject box = (GameObject)GameObject.Instantiate(this.m_resQuestBox, Vector3.zero, Quaternion.identity);
				box.transform.parent		= this.m_gridQuest.transform;
				box.transform.localScale	= Vector3.one;
				box.transform.localRotation	= Quaternion.identity;

				UICom_QuestBox questBox   = box.GetComponent<UICom_QuestBox>();
				questBox.m_dragScroll.scrollView    = m_scrollQuest;
				questBox.m_button.data		        = listData[i].Index;
				questBox.m_button.OnEventClick      += OnSelectQuest;

				this.m_dicQuestBox.Add(listData[i].Index, questBox);

				// The box gets the quest data and whether the player's contents currently lock
				// that quest.
				questBox.Init(listData[i], Player.Instance.ManagerContents.IsLockedQuest(listData[i].Index));
			}

			this.ResetScrollView();

			if (isActive)
			{
				this.m_widgetQuest.gameObject.SetActive(false);
			}
		}

		private void DestroyQuestBox()
		{
			// Cleared before the null check so the map is empty even when no grid is assigned.
			this.m_dicQuestBox.Clear();

			if (this.m_gridQuest == null) return;

			// DestroyImmediate drops childCount on every pass, which is what ends this loop; the
			// click handler is detached before each box goes.
			while (this.m_gridQuest.transform.childCount != 0)
			{
				UICom_QuestBox questBox = this.m_gridQuest.transform.GetChild(0).GetComponent<UICom_QuestBox>();
				questBox.m_button.OnEventClick  -= this.OnSelectQuest;

				GameObject.DestroyImmediate(questBox.gameObject);
			}

			this.ResetScrollView();
		}

		private void ResetScrollView()
		{
			m_gridQuest.Reposition();
			m_scrollQuest.ResetPosition();
			m_scrollQuest.UpdateScrollbars(false);
		}

		/// <summary>
		/// Needs at least one quest box, since child 0 of the grid becomes the FSM's prevBox and
		/// the only selected box.
		/// </summary>
		private void InitSelector()
		{
			m_fsmSelectorQuest.SendEvent("Event_Init");

			this.m_fsmSelectorQuest.FsmVariables.GetFsmGameObject("prevBox").Value	= this.m_gridQuest.transform.GetChild(0).gameObject;

			Dictionary<int, UICom_QuestBox>.ValueCollection enumVal = this.m_dicQuestBox.Values;
			IEnumerator<UICom_QuestBox> enumerator = enumVal.GetEnumerator();

			while (enumerator.MoveNext())
			{
				enumerator.Current.SetSelect(false);
			}

			UICom_QuestBox selectedBox = this.m_gridQuest.transform.GetChild(0).GetComponent<UICom_QuestBox>();
			selectedBox.SetSelect(true);
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			base.Initialize(hudMng, state);
		}

		public override void StateEnable()
		{
			// Cleared before rebuilding so no selection carries over from a previous visit; start
			// actions return early while this is null.
			this.m_dataQuest = null;

			base.StateEnable();

			CreateQuestBox();
		}

		public override void StateDisable()
		{
			this.m_dataQuest = null;

			base.StateDisable();
		}

		public override void Destroy()
		{
			this.DestroyQuestBox();
			base.Destroy();
		}

		protected virtual void SelectQuest(int index)
        {
			this.m_dataQuest = SystemDataMgr.Instance.QuestMgr.Find(index);
        }

		#region OnEvents
		#region Select Event
		private void OnSelectQuest(object args)
		{
			// Only HUDEventControl senders are handled; their data holds the quest index set when
			// the box was built.
			HUDEventControl eventBtn	= args as HUDEventControl;
			if (eventBtn != null)
			{
				this.SelectQuest((int)eventBtn.data);
			}
		}
		#endregion
		#endregion
	}
}
