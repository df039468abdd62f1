/*
 * Keeps a character's health between 0 and maxHealth and reacts to hits. OnDamage subtracts the
 * hit's physical damage unless the hit is invalid or the character is immortal, can spend a
 * one-time extra life, and then shows hit particles and a blink even when no health was lost.
 * Every health change goes through SetHealth, which clamps the value and makes the owner re-check
 * its berserker state, so Init must run before Reset or any damage. Init also sets up the optional
 * BlinkOnDamage and DecayOnDie components and registers the damage prefabs with Pools.
 */
using UnityEngine;

namespace SA2
{
	public class HP : MonoBehaviour
	{
		public float maxHealth = 1000;
		public float health;
		public bool immortal = false;

		bool invincible = false;

		public GameObject smallDamagePrefab;
		public GameObject bigDamagePrefab;

		public GameObject fireDamagePrefab;
		public GameObject windDamagePrefab;
		public GameObject electronicDamagePrefab;
		public GameObject darknessDamagePrefab;

		MoveController owner;
		BlinkOnDamage blinkOnDamage;
		DecayOnDie decay;

		float extraLife = 0.0f;

		public bool IsInvincible
		{
			get
			{
				return invincible;
			}
		}

		public bool IsAlive
		{
			get
			{
				if( health > 0.0f )
					return true;

				return false;
			}
		}

		public float NormalizedHP
		{
			get
			{
				return health / maxHealth;
			}
		}

		public DecayOnDie Decay
		{
			get
			{
				return decay;
			}
		}

		public void Init(MoveController move_controller)
		{
			owner = move_controller;

			blinkOnDamage = GetComponent<BlinkOnDamage>();
			if( blinkOnDamage != null )
				blinkOnDamage.Init();

			decay = GetComponent<DecayOnDie>();
			if( decay != null )
				decay.Init(owner);

			if( smallDamagePrefab != null )
				Pools.AddToPool(smallDamagePrefab);

			if( bigDamagePrefab != null )
				Pools.AddToPool(bigDamagePrefab);

			if( fireDamagePrefab != null )
				Pools.AddToPool(fireDamagePrefab);

			if( windDamagePrefab != null )
				Pools.AddToPool(windDamagePrefab);

			if( electronicDamagePrefab != null )
				Pools.AddToPool(electronicDamagePrefab);

			if( darknessDamagePrefab != null )
				Pools.AddToPool(darknessDamagePrefab);
		}

		void OnDestroy()
		{
			smallDamagePrefab = null;
			bigDamagePrefab = null;

			fireDamagePrefab = null;
			windDamagePrefab = null;
			electronicDamagePrefab = null;
			darknessDamagePrefab = null;
		}

		public void Reset()
		{
			SetHealth(maxHealth);

			UnInvincible();

			if( blinkOnDamage != null )
				blinkOnDamage.Reset();

			if( decay != null )
				decay.Reset();
		}

		public void OnDamage(Affect_Damage affect)
		{
			if (!IsAlive)
			{
				return;
			}

			float damage = affect.GetPhysicalDamage();

			if (damage > 0.0f)
			{
				float curHealth = health;

				bool valid = affect.IsValid_Damage();
				if (immortal)
				{
					valid = false;
				}

				if (valid)
				{
					curHealth -= damage;

					// A lethal hit is turned into survival here. With health 50, damage 80 and
					// extraLife 200, curHealth reaches -30 and is replaced by 200, which is then
					// clamped. Setting extraLife to -1 marks it as spent.
					if (curHealth <= 0.0f && extraLife > 0.0f)
					{
						Debug.Log("Use ExtraLife " + extraLife, this);

						curHealth = extraLife;
						extraLife = -1.0f;

						owner.UseExtraLife();
					}

					SetHealth(curHealth);
				}

				ShowDamageEffect(affect);
			}
		}

		void ShowDamageEffect(Affect_Damage affect)
		{
			// Effects appear only for unguarded hits (guard level 0 or less) that are not Direct
			// actions.
			if (affect.GetGuardLevel() <= 0 && affect.GetActionType() != ActionType.Direct) {
				bool isBigDamage = affect.IsBigDamage();

				if (isBigDamage)
				{
					if (bigDamagePrefab != null)
						owner.CreateParticle(bigDamagePrefab, "Center", false);
				}
				else
				{
					if (smallDamagePrefab != null)
						owner.CreateParticle(smallDamagePrefab, "Center", false);
				}

				if (affect.GetActionType() != ActionType.None)
				{
					GameObject element_effect = null;

					// The element particle is suppressed once the matching resist reaches 3000,
					// and it is always shown when the owner has no Ability.
					float maxResist = 3000.0f;
					switch (affect.Creator.ElementType)
					{
						case ElementType.Fire:
							if (owner.Ability == null || owner.Ability.FireResist < maxResist)
							{
								element_effect = fireDamagePrefab;
							}
							break;
						case ElementType.Wind:
							if (owner.Ability == null || owner.Ability.WindResist < maxResist)
							{
								element_effect = windDamagePrefab;
							}
							break;
						case ElementType.Electronic:
							if (owner.Ability == null || owner.Ability.ElectronicResist < maxResist)
							{
								element_effect = electronicDamagePrefab;
							}
							break;
						case ElementType.Darkness:
							if (owner.Ability == null || owner.Ability.DarknessResist < maxResist)
							{
								element_effect = darknessDamagePrefab;
							}
							break;
					}

					if (element_effect != null)
					{
						owner.CreateParticle(element_effect, "Center", true);
					}
				}

				if (blinkOnDamage != null)
				{
					blinkOnDamage.OnDamage();
				}
			}
		}

		public void Invincible(float delay)
		{
			if( IsAlive == false )
				return;

			// A second call while the timer is pending neither extends nor restarts it.
			if( IsInvoking("UnInvincible") == false )
			{
				invincible = true;

				Invoke("UnInvincible", delay);
			}
		}

		void UnInvincible()
		{
			CancelInvoke("UnInvincible");

			invincible = false;
		}

		public void AddHP(float add)
		{
			if( IsAlive == false )
				return;

			float curHealth = health;
			curHealth += add;

			SetHealth(curHealth);
		}

		public void SetHealth(float value)
		{
			health = value;
			health = Mathf.Clamp(health, 0.0f, maxHealth);

			owner.CheckIfBerserker();
		}

		/// <summary>
		/// A value is stored only while extraLife is exactly 0. A pending extra life is not
		/// replaced, and after use it stays at -1, which Reset does not clear, so no further extra
		/// life can be set.
		/// </summary>
		public void SetExtraLife(float extra_life)
		{
			if (extra_life <= 0)
			{
				return;
			}

			if (extraLife == 0.0f) // 한번에 한 번만 사용 可
			{
				extraLife = extra_life;
			}
		}

		public void OnDie(Affect_Damage affect)
		{
			// Health is forced to 0 here even when immortal is set.
			SetHealth(0.0f);

			UnInvincible();
		}

		public void StartDecay()
		{
			if (decay != null) {
				decay.StartDecay();
			}
		}
	}
}
