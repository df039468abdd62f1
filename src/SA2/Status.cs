/*
 * Tracks one character's combat status: a groggy meter, a stability meter that decides when a hit
 * staggers, a super combo gauge and a set of Abnormal states. OnDamage and GetHitStep feed the
 * meters from incoming damage, while Update refills the gauge and drains stability over time. Init
 * must run first because it stores the owner that every other method calls into. SetGroggyAffect
 * must supply data before groggy can start.
 */
using UnityEngine;
using System.Collections.Generic;
using SA2;

namespace SA2
{
	public class Status : MonoBehaviour
	{
		private float maxGroggy;

		private SDataAffect groggyAffectData;
		private float groggy;


		private Affect affectGroggy;

		private float maxStability;

		public float stability;

		private float maxDecStabilityPerSec;

		private float decStabilityPerSec;

		private float decStabilityDelay = 2.0f;

		/// <summary>
		/// Gauge cap. Reset sets the passive refill to a thirtieth of this per second, so an empty
		/// gauge of 100 fills in 30 seconds at about 3.33 per second.
		/// </summary>
		private float maxSuperCombo = 100;

		private float add_SuperCombo;
		private float superCombo;

		private Dictionary<AbnormalType, Abnormal> abnormals = new Dictionary<AbnormalType, Abnormal>();

		private MoveController owner;

		#region public functions

		public float MaxGroggy
		{
			get { return maxGroggy; }
			set { maxGroggy = value; }
		}

		/// <summary>
		/// Uses float division, so a maxGroggy of 0 gives NaN or infinity rather than an exception;
		/// NormalizeStability behaves the same way.
		/// </summary>
		public float NormalizeGroggy
		{
			get { return groggy / maxGroggy; }
		}

		public bool IsGroggy
		{
			get { return affectGroggy != null; }
		}


		public float MaxStability
		{
			get { return maxStability; }

			set { maxStability = value; }
		}

		public float NormalizeStability
		{
			get { return stability / maxStability; }
		}

		public float MaxDecStabilityPerSec
		{
			set { maxDecStabilityPerSec = value; }
		}

		public float NormalizeSuperCombo
		{
			get { return superCombo / maxSuperCombo; }
		}

		#endregion

		/// <summary>
		/// Creates one Abnormal for each AbnormalType value 0 to 3. Dictionary.Add throws on a
		/// duplicate key, so Init can run only once per component; Reset is the call for reuse.
		/// </summary>
		public void Init( MoveController move_controller )
		{
			owner = move_controller;

			ClearSuperComboGauge();

			for (int i = 0; i < 4; ++i)
			{
				AbnormalType type = (AbnormalType)i;
				abnormals.Add( type, new Abnormal(owner, type) );
			}
		
		}

		public void Reset()
		{
			EndGroggy();

			stability = 0;
			add_SuperCombo = maxSuperCombo / 30.0f;

			StopStabilityDec();

			
			foreach (Abnormal abnormal in abnormals.Values)
			{
				abnormal.Reset();
			}
		}

		void Update()
		{
			if (owner == null || !owner.IsAlive)
			{
				return;
			}

			if (owner.IsSuperCombo())   // 슈퍼콤보 중일때는 없음. 궁 어뷰징 막기위해 함.
			{
				return;
			}

			// The gauge refills before the untouchable, groggy and explosion checks, so it still
			// rises in those states; only stability decay stops.
			AddSuperComboGauge(add_SuperCombo * Time.deltaTime, false);



			if (owner.CharacterAnimation.IsUntouchable())
			{
				return;
			}

			if (IsGroggy)
			{
				return;
			}

			if (IsAbnormalActivate(AbnormalType.Explosion))
			{
				return;
			}
			
			if (stability > 0)
			{
				// Drains at the rate StartStabilityDec set. That rate stays 0 until two seconds
				// pass without a hit, and reaching 0 clamps stability and clears the rate.
				stability -= decStabilityPerSec * Time.deltaTime;
				if (stability <= 0)
				{
					stability = 0;
					StopStabilityDec();
				}
			}
		}

		public void SetGroggyAffect(SDataAffect affect)
		{
			groggyAffectData = affect;
		}

		/// <summary>
		/// Needs groggyAffectData from SetGroggyAffect. The new affect is attached to the owner and
		/// kept in affectGroggy, which alone makes IsGroggy true until EndGroggy clears it.
		/// </summary>
		public void StartGroggy()
		{
			if (IsGroggy)
			{
				return;
			}

			Affect affect = new Affect_Groggy();
			if (affect != null)
			{
				affect.Init(owner, owner, ActionType.None, groggyAffectData, Vector3.zero);
				owner.AddAffect(affect);
			
				affectGroggy = affect;

				groggy = 0;
			}
			else
			{
				Debug.LogError("fail to crete affect " + groggyAffectData.Name, this);
			}
		}

		public void EndGroggy()
		{
			groggy = 0;
			affectGroggy = null;
		
			// Also turns off every BreakablePart under this object, including those
			// ShowBreakablePart switched on.
			BreakablePart[] breaks = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, n = breaks.Length; i < n; ++i)
			{
				breaks[i].Off();
			}
		}

		//---------------------------------------------------------------
		//- Hurt
		//---------------------------------------------------------------

		public void OnDamage( Affect_Damage affect)
		{
			if (!owner.IsAlive)
			{
				return;
			}
		


			if (IsGroggy)
			{
				return;
			}
		

			// Defence rewards: an evade made while the evading animation plays adds 20. A guard
			// adds by level: 0 or less gives 3, 1 gives 5, 2 gives 7, 3 to 9 gives 10, and 10 or
			// more gives 15. One hit can earn both rewards.
			if (affect.IsEvaded()) 
			{
				if (owner.CharacterAnimation.IsEvading())
				{
					AddSuperComboGauge(20, true);
				}
			}
			
			if (affect.IsGuarded())
			{
				int guardLevel = affect.GetGuardLevel();
				if (guardLevel <= 0) 
				{
					AddSuperComboGauge(3, true);
				}
				else if (guardLevel == 1)
				{
					AddSuperComboGauge(5, true);
				}
				else if (guardLevel == 2)
				{
					AddSuperComboGauge(7, true);
				}
				else if (3 <= guardLevel && guardLevel <= 9)
				{
					AddSuperComboGauge(10, true);
				}
				else
				{
					AddSuperComboGauge(15, true);
				}
			}


			if (maxGroggy > 0)		// maxGroggy
			{
				groggy += affect.GetGroggyDamage();
			}

			// Strictly greater: with maxGroggy 100, a total of exactly 100 does not trigger. A hit
			// that triggers groggy is not passed to the abnormals.
			if (groggy > maxGroggy)
			{
				groggy = 0;
				StartGroggy();
			}
			else
			{
				foreach (Abnormal abnormal in abnormals.Values)
				{
					abnormal.OnDamage(affect);
				}
			}
		}

		public bool IsAbnormalActivate( AbnormalType type )
		{
			Abnormal abnormal = GetAbnormal(type);
			if (abnormal != null && abnormal.IsActivate)
			{
				return true;
			}

			return false;
		}

		public void ShowBreakablePart( BreakParts part_type )
		{
			BreakablePart[] breaks = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, n = breaks.Length; i < n; ++i)
			{
				var breakPart = breaks[i];
				if (breakPart.part == part_type)
				{
					breaks[i].On( true );
				}
			}
		}

		public BreakablePart GetBreakablePart( BreakParts part_type )
		{
			BreakablePart[] breaks = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, n = breaks.Length; i < n; ++i)
			{
				var breakPart = breaks[i];
				if (breakPart.part == part_type)
				{
					return breaks[i];
				}
			}

			return null;
		}


		public Abnormal GetAbnormal( AbnormalType type )
		{
			Abnormal abnormal = null;
			if (!abnormals.TryGetValue( type, out abnormal ))
			{
				Debug.LogError( "not exist abnormal type " + type );
			}

			return abnormal;
		}

		/// <summary>
		/// Adds the hit's stability damage and returns the affect's hit step once stability reaches
		/// maxStability, otherwise 0. Knockdown, groggy or stun return 0 before any stability is
		/// added. With maxStability 0, every other hit returns its step.
		/// </summary>
		public int GetHitStep( Affect_Damage affect )
		{
			if (owner.CharacterAnimation.IsKnockdown())
			{
				return 0;
			}

			// groggy, stun은 여기서 스턴이 이미 걸린 상태에서는 무를 또 때리지 않는다.
			if (IsGroggy || IsAbnormalActivate( AbnormalType.Stun ))
			{
				return 0;
			}

			if (maxStability > 0)	// maxStability
			{
				stability += affect.GetStabilityDamage();
			}
		
			StopStabilityDec();
			// Invoke finds the method by name, so renaming StartStabilityDec breaks the delayed
			// drain. Each hit cancels the pending call first, which restarts the two-second wait.
			Invoke( "StartStabilityDec", decStabilityDelay );
		
			if (stability >= maxStability)
			{
				int hitStep = affect.GetHitStep();
			
				// Step 1 leaves 40% of the maximum, step 2 leaves 20% and step 3 leaves none; with
				// maxStability 50 and step 1, stability becomes 20. Any other step keeps stability
				// at or above the maximum, so the next hit triggers again.
				switch (hitStep)
				{
				case 1: stability = maxStability * 0.4f; break;
				case 2: stability = maxStability * 0.2f; break;
				case 3: stability = 0; break;
				}

				return hitStep;
			}

			return 0;
		}

		void StopStabilityDec()
		{
			if (IsInvoking( "StartStabilityDec" ))
			{
				CancelInvoke( "StartStabilityDec" );
			}

			decStabilityPerSec = 0;
		}

		void StartStabilityDec()
		{
			if (stability <= 0)
			{
				decStabilityPerSec = 0;
				return;
			}

			decStabilityPerSec = maxDecStabilityPerSec;
		}

		public void OnDie()
		{
			foreach (Abnormal abnormal in abnormals.Values)
			{
				abnormal.OnDie();
			}
		}

		/// <summary>
		/// Once the gauge is full this does nothing, not even notifying the owner. Otherwise it
		/// adds, clamps to the maximum and sends the normalised value with is_add to the owner.
		/// </summary>
		private void AddSuperComboGauge(float add, bool is_add)
		{
			if (superCombo >= maxSuperCombo)
			{
				return;
			}

			superCombo += add;

			if (superCombo >= maxSuperCombo)
			{
				superCombo = maxSuperCombo;
			}

			owner.SetSuperComboGauge( NormalizeSuperCombo, is_add);
		}

		/// <summary>
		/// Only the top end is clamped, so a negative normalize is stored as a negative gauge.
		/// </summary>
		public void SetSuperComboGauge( float normalize )
		{
			superCombo = maxSuperCombo * normalize;

			if (superCombo >= maxSuperCombo)
			{
				superCombo = maxSuperCombo;
			}

			owner.SetSuperComboGauge(NormalizeSuperCombo, false);
		}

		public void ClearSuperComboGauge()
		{
			superCombo = 0;

			owner.SetSuperComboGauge(NormalizeSuperCombo, false);
		}
	}
}
