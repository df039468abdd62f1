/*
 * Serializable containers for NPC definitions. SystemData_NPC holds an array of SDataNPC records.
 * Each record has an index, a level, a name, six int fields named for equipment, an upgrade value,
 * a skill list and a localization string. NPC_Skills wraps a list of type/value pairs. Clear has
 * an empty body and changes no fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
	[Serializable]
	public class SystemData_NPC : SystemData_Base
	{
		[SerializeField]
		public SDataNPC[] data;
	}




	[Serializable]
	public class NPC_SkillInfo
	{
		/// <summary>
		/// The skill kind is stored as text and paired with its int value, so the meaning of each
		/// value depends on this string.
		/// </summary>
		public String type;
		public int value;
	}

	[Serializable]
	public class NPC_Skills
	{
		public List<NPC_SkillInfo> skills;
	}

	[Serializable]
	public class SDataNPC
	{
		[SerializeField]
		public int Index;

		[SerializeField]
		public int Level;

		[SerializeField]
		public String Name;

		[SerializeField]
		public int Weapon;

		[SerializeField]
		public int Head;

		[SerializeField]
		public int Upper;

		[SerializeField]
		public int Lower;

		[SerializeField]
		public int Gloves;

		[SerializeField]
		public int Boots;

		[SerializeField]
		public int EquipmentsUpgrade;

		[SerializeField]
		public NPC_Skills Skills;
		
		[SerializeField]
		public String Localize;
		
		public void Clear()
		{
		}
	}
}
