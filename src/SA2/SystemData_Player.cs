/*
 * Serializable per-level player stat data: SystemData_Player holds an array of SDataPlayer
 * records. Each record gives an experience range, HP and ST limits, four resistances, force and
 * stability values, level bounds for two matchmaking modes, a shard count and a reset cost.
 */
using System;
using UnityEngine;

namespace SA2
{
	[Serializable]
	public class SystemData_Player : SystemData_Base
	{
		[SerializeField]
		public SDataPlayer[] data;
	}




	[Serializable]
	public class SDataPlayer
	{
		[SerializeField]
		public int Level;

		/// <summary>
		/// Start_Exp and End_Exp are long rather than int, so experience thresholds above int's
		/// limit of 2,147,483,647 still fit.
		/// </summary>
		[SerializeField]
		public long Start_Exp;

		[SerializeField]
		public long End_Exp;

		[SerializeField]
		public int Max_HP;

		[SerializeField]
		public int Max_ST;

		[SerializeField]
		public int Max_ST_Recover;

		[SerializeField]
		public int StunResist;

		[SerializeField]
		public int WeakResist;

		[SerializeField]
		public int PoisonResist;

		[SerializeField]
		public int ExplosionResist;

		[SerializeField]
		public int Force;

		[SerializeField]
		public int Stability;

		[SerializeField]
		public int DecStability;

		[SerializeField]
		public int RoomMinLevel;

		[SerializeField]
		public int RoomMaxLevel;

		[SerializeField]
		public int QuickMinLevel;

		[SerializeField]
		public int QuickMaxLevel;

		[SerializeField]
		public int MemoryShard;

		[SerializeField]
		public int SkillResetGold;
		
		public void Clear()
		{
		}
	}
}
