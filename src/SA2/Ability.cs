/*
 * Holds one set of combat stats (seventeen skill values, attack, element, abnormal and defense
 * powers, integer force, stability, stability-resist and critical fields, four element resists and
 * parry) and combines such sets by copying, scaling, zeroing, adding and subtracting. Every method
 * walks the same seventeen SkillValues slots that the constructor allocates, so each Ability
 * passed in must carry an array at least that long. Add and Remove apply the same fields with
 * opposite sign, so adding a set and then removing it unchanged returns the integer fields to
 * where they were.
 */
using UnityEngine;
using System;

namespace SA2
{
	[System.Serializable]
	public class Ability
	{
		[SerializeField]
		public float[] SkillValues;
		// attack power of general attact;
		[SerializeField]
		public float AttackPower;
		/// <summary>
		/// element attack power of fire, win, darkness, electronics;
		/// </summary>
		[SerializeField]
		public float ElementPower;
		/// <summary>
		/// attack power of abnormal (poison, stun, weak);
		/// </summary>
		[SerializeField]
		
		public float AbnormalPower;
		/// <summary>
		/// defense power of defender.
		/// </summary>
		[SerializeField]
		
		public float DefensePower;
		/// <summary>
		/// force of affect;
		/// </summary>
		[SerializeField]
		
		public int Force;
		/// <summary>
		/// stability of attacker;
		/// </summary>
		[SerializeField]
		
		public int Stability;
		/// <summary>
		/// resist stability's decreasing.
		/// </summary>
		[SerializeField]
		
		public int DecStability;
		/// <summary>
		/// critical damage rate (%) .
		/// </summary>
		[SerializeField]
		
		public int CriticalRate;
		[SerializeField]
		
		public float FireResist;
		[SerializeField]
		
		public float WindResist;
		[SerializeField]
		
		public float ElectronicResist;
		[SerializeField]
		
		public float DarknessResist;
		[SerializeField]
		
		public float Parry;

		public Ability()
		{
			// The length is fixed at seventeen here, and Init, Clear, Add and Remove all loop to
			// 17 and index this array directly.
			SkillValues = new float[17];
		}

		public void Init(Ability info)
		{
			for (int i = 0; i < 17; i++)
			{
				SkillValues[i] = info.SkillValues[i];
			}

			AttackPower			= info.AttackPower;
			ElementPower	= info.ElementPower;
			AbnormalPower	= info.AbnormalPower;
			DefensePower	= info.DefensePower;
			Force			= info.Force;
			Stability		= info.Stability;
			DecStability	= info.DecStability;
			CriticalRate	= info.CriticalRate;

			FireResist		= info.FireResist;
			WindResist		= info.WindResist;
			ElectronicResist = info.ElectronicResist;
			DarknessResist	= info.DarknessResist;
			Parry			= info.Parry;
		}

		/// <summary>
		/// Copies info with every scalar stat raised by the fraction per and rounded up, while
		/// SkillValues are copied unscaled. For example, per 0.25 and AttackPower 10 give 10 * 1.25
		/// = 12.5, which is stored as 13.
		/// </summary>
		public void Init(Ability info, float per)
		{
			// per is a fractional increase, so 0 keeps the values apart from rounding, and a
			// negative value shrinks them.
			per = 1.0f + per;

			for (int i = 0; i < 17; i++)
			{
				SkillValues[i] = info.SkillValues[i];
			}

			// Float fields are rounded up to whole numbers too, so a fractional source value such
			// as 2.1 becomes 3 even when per is 0.
			AttackPower			= Mathf.CeilToInt(info.AttackPower * per);
			ElementPower	= Mathf.CeilToInt(info.ElementPower * per);
			AbnormalPower	= Mathf.CeilToInt(info.AbnormalPower * per);
			DefensePower	= Mathf.CeilToInt(info.DefensePower * per);
			Force			= Mathf.CeilToInt(info.Force * per);
			Stability		= Mathf.CeilToInt(info.Stability * per);
			DecStability	= Mathf.CeilToInt(info.DecStability * per);
			CriticalRate	= Mathf.CeilToInt(info.CriticalRate * per);

			FireResist		= Mathf.CeilToInt(info.FireResist * per);
			WindResist		= Mathf.CeilToInt(info.WindResist * per);
			ElectronicResist = Mathf.CeilToInt(info.ElectronicResist * per);
			DarknessResist	= Mathf.CeilToInt(info.DarknessResist * per);
			Parry			= Mathf.CeilToInt(info.Parry * per);
		}

		/// <summary>
		/// Zeroes every stat in place and keeps the same SkillValues array.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < 17; i++)
			{
				SkillValues[i] = 0.0f;
			}

			AttackPower			= 0.0f;
			ElementPower	= 0.0f;
			AbnormalPower	= 0.0f;
			DefensePower	= 0.0f;
			Force			= 0;
			Stability		= 0;
			DecStability	= 0;
			CriticalRate	= 0;

			FireResist		= 0.0f;
			WindResist		= 0.0f;
			ElectronicResist = 0.0f;
			DarknessResist	= 0.0f;
			Parry			= 0.0f;
		}

		public void Add(Ability info)
		{
			for (int i = 0; i < 17; i++)
			{
				SkillValues[i] += info.SkillValues[i];
			}
			AttackPower			+= info.AttackPower;
			ElementPower	+= info.ElementPower;
			AbnormalPower	+= info.AbnormalPower;
			DefensePower	+= info.DefensePower;
			Force			+= info.Force;
			Stability		+= info.Stability;
			DecStability	+= info.DecStability;
			CriticalRate	+= info.CriticalRate;
			
			FireResist		+= info.FireResist;
			WindResist		+= info.WindResist;
			ElectronicResist += info.ElectronicResist;
			DarknessResist	+= info.DarknessResist;
			Parry			+= info.Parry;
		}

		/// <summary>
		/// Subtracts field by field, so results go negative if info was never added.
		/// </summary>
		public void Remove(Ability info)
		{
			for (int i = 0; i < 17; i++)
			{
				SkillValues[i] -= info.SkillValues[i];
			}
			AttackPower			-= info.AttackPower;
			ElementPower	-= info.ElementPower;
			AbnormalPower	-= info.AbnormalPower;
			DefensePower	-= info.DefensePower;
			Force			-= info.Force;
			Stability		-= info.Stability;
			DecStability	-= info.DecStability;
			CriticalRate	-= info.CriticalRate;

			FireResist		-= info.FireResist;
			WindResist		-= info.WindResist;
			ElectronicResist -= info.ElectronicResist;
			DarknessResist	-= info.DarknessResist;
			Parry			-= info.Parry;
		}

		public float GetSkillValue(SkillType type)
		{
			// The enum's integer value is used as the index, so it must lie in 0..16 or the access
			// throws.
			return SkillValues[(int)type];
		}
	}
}
