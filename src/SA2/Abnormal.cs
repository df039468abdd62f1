/*
 * Tracks a build-up gauge for one abnormal status on its owner. OnDamage drains curValue by the
 * hit's abnormal damage for this type, and when the gauge reaches zero, Activate builds the
 * matching Affect, attaches it to the owner and refills the gauge. While an affect is held,
 * further damage is ignored until Deactivate or OnDie drops it.
 */
using UnityEngine;

namespace SA2
{
	public class Abnormal
	{
		float maxValue = 1000.0f;
		float curValue;

		SDataAffect affectData;

		MoveController owner;
		Affect curAffect;

		AbnormalType type = AbnormalType.None;

		public Abnormal(MoveController owner, AbnormalType type)
		{
			this.owner = owner;
			this.type = type;
		}

		public bool IsActivate
		{
			get
			{
				if( curAffect != null )
					return true;

				return false;
			}
		}

		/// <summary>
		/// curValue is left untouched and stays 0 until Reset, so without Reset the first hit would
		/// activate the status at once.
		/// </summary>
		public void Init(SDataAffect affect_data, float max_value)
		{
			affectData = affect_data;
			affectData.Init();

			maxValue = max_value;

			curAffect = null;
		}

		public void Reset()
		{
			Deactivate();

			curValue = maxValue;
		}

		public SDataAffect GetAffectData()
		{
			return affectData;
		}

		public void Activate(MoveController creator)
		{
			if( !owner.IsAlive )
				return;

			Affect affect = CreateAffect(creator, affectData);
		
			if( affect != null )
			{
				if( curAffect != null )
					owner.RemoveAffect(curAffect);

				curValue = maxValue;

				curAffect = affect;

				owner.AddAffect(affect);

				owner.SetAbnormalHPGauge(type);
			}
		}
		
		public void Deactivate()
		{
			curValue = maxValue;

			curAffect = null;

			owner.SetAbnormalHPGauge(AbnormalType.None);
		}

		/// <summary>
		/// Explosion is the only type whose affect is created with the attacker (creator) as
		/// source; the other types pass the owner for both roles. Null data or an unlisted type
		/// logs an error and returns null, which Activate treats as no change.
		/// </summary>
		Affect CreateAffect(MoveController creator, SDataAffect affect_data)
		{
			if( affect_data != null )
			{
				Affect ret = null;

				switch( type )
				{
					case AbnormalType.Stun:
						ret = new Affect_Stun();
						ret.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
					break;
					case AbnormalType.Weak:
						ret = new Affect_Weak();
						ret.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
					break;
					case AbnormalType.Poison:
						ret = new Affect_Poison();
						ret.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
					break;
					case AbnormalType.Explosion:
						ret = new Affect_Explosion();
						ret.Init(creator, owner, ActionType.None, affect_data, Vector3.zero);
					break;
					default:
						Debug.LogError( "unknown affect type " + affect_data.Type );
						return null;
				}

				return ret;
			}
			else
				Debug.LogError( "affect Data is null " + type );

			return null;
		}

		public void OnDamage(Affect_Damage affect)
		{
			if( !owner.IsAlive )
				return;

			if( IsActivate )
				return;

			// A max of 0 or less turns build-up off. With a max of 1000 and hits of 400, the gauge
			// goes 600, 200, -200 and activates on the third hit.
			if( maxValue > 0 )
			{
				curValue -= affect.GetAbnormalDamage(type);

				if( curValue <= 0.0f )
					Activate(affect.Creator);
			}
		}

		public void OnDie()
		{
			Deactivate();
		}
	}
}
