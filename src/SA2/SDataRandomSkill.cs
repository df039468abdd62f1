/*
 * Serializable records pairing an index and a skill type with a minimum and maximum skill point,
 * stored as an array on a SystemData_Base subclass.
 */
using System;
using UnityEngine;

namespace SA2
{
	#region SystemData_RandomSkill

	[Serializable]
	public class SystemData_RandomSkill : SystemData_Base 
	{
		[SerializeField]
		public SDataRandomSkill[]	data;
	};

	[Serializable]
	public class SDataRandomSkill
	{
		[SerializeField]
		public int			Index;
		[SerializeField]
		public SkillType	Type;
		[SerializeField]
		public int			MinSkillPoint;
		[SerializeField]
		public int			MaxSkillPoint;

		public void Clear()
		{
		}
	}

	#endregion
}
