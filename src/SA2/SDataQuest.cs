/*
 * Serializable quest records, each with level, type, unlock count, time limit, rewards, scene,
 * target name, localization key and an event flow made of a list of event entries, stored as an
 * array on a SystemData_Base subclass.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SA2
{
	#region SystemData_Quest

	[Serializable]
	public class SystemData_Quest : SystemData_Base 
	{
		[SerializeField]
		public SDataQuest[]	data;
	};

	[Serializable]
	public class SDataQuest
	{
		[Serializable]
		public class EventInfo
		{
			public int			index;
			public string		local; 
			public string		name;
			public string 		sprite;
			public int			time;
			public int			next;
		}

		[Serializable]
		public class EventFlowInfo 
		{
			public List<EventInfo> list;
		}

		[SerializeField]
		public int			Index;
		[SerializeField]
		public string		Name;
		[SerializeField]
		public int			QuestLevel;
		[SerializeField]
		public QuestType	QuestType;
		[SerializeField]
		public int			UnlockCount;
		[SerializeField]
		public int			LimitTime;
		[SerializeField]
		public RewardInfo	RewardItems;
		[SerializeField]
		public int			RecoveryPotion;
		[SerializeField]
		public string		Scene;
		[SerializeField]
		public string		HuntedName;
		[SerializeField]
		public EventFlowInfo		EventFlow;
		[SerializeField]
		public string		Localize;

		/// <summary>
		/// Each list is emptied before its holder is set to null, so other code still holding the
		/// same RewardInfo or EventFlowInfo sees empty lists too; the scalar and string fields keep
		/// their values.
		/// </summary>
		public void Clear()
		{
			if (RewardItems != null) { 
				RewardItems.items.Clear(); 
				RewardItems.contents.Clear(); 
				RewardItems = null; 
			}
			if (EventFlow != null) { EventFlow.list.Clear(); EventFlow = null; }
		}
	}

	#endregion
}
