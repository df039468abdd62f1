/*
 * Damage affect. On each tick, Act computes the hit's numbers and passes itself to the target's
 * ApplyDamage. CalculateDamage may stop early on a parry or an invincible target. Otherwise it
 * reduces attack and element power by defense and resistance, then applies guard, critical, super
 * combo, berserker and weak modifiers to the physical damage. It stops there when the hit is
 * guarded, and otherwise fills abnormal, stability and groggy damage. IsValid_Damage decides which
 * network peer should apply the result.
 */
using UnityEngine;

namespace SA2
{
    // 상대에게 피해를 입히는 Effect
    public class Affect_Damage : Affect
    {
        protected int tryGuard = 0; // 0:not guard, 1:high guard, 2:low guard
        protected int guardLevel;
        protected float physicalDamage;
        protected float groggyDamage;
        protected float stabilityDamage;
        /// <summary>
        /// Indexed by (int)AbnormalType. Only Stun, Explosion, Poison and Weak are written, so
        /// those enum values must stay below 4.
        /// </summary>
        protected float[] abnormalDamage = new float[4];
        protected bool isCritical = false;
        protected bool isSuperCombo = false;
        protected bool isEvaded = false;

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 trail_dir)
        {
            // All results are cleared before base.Init runs.
            tryGuard = 0;
            guardLevel = 0;
            physicalDamage = 0f;
            groggyDamage = 0f;
            stabilityDamage = 0f;
            for (int i = 0; i < abnormalDamage.Length; i++)
            {
                abnormalDamage[i] = 0f;
            }
            isCritical = false;
            isSuperCombo = false;
            isEvaded = false;
            base.Init(creator, target, action_type, affect_data, trail_dir);
        }

        protected virtual void CalculateDamage()
        {
            //  몬스터는 IsDot이 항상 false, 캐릭터는 전부 true.
            if (!IsDot)
            {
                //  몬스터는 평타에 패링됨.
                if (affectData.NumDot == 1 && affectData.Parryable && target.TryParry(GetAttackDir()))
                {
                    target.OnSuccessParry(creator);
                    return;
                }

                // Invincibility is checked only for non-dot hits and marks the hit as evaded.
                if (this.target.HP.IsInvincible == true)
                {
                    this.isEvaded = true;
                    return;
                }
            }

            this.isSuperCombo = creator.IsSuperCombo();

            // Rates scale by 0.0001; for example, attack power 1000 with AttackRate 15000 gives
            // 1500.
            float attackPower = creator.GetAttackPower() * (affectData.AttackRate * 0.0001f);

            float defensePower = 0;
            defensePower = this.target.GetDefensePower() * 0.0001f;

            // Defense removes between 10% and 95% of the damage. For example, defense 3000 gives
            // 0.3, so 1500 becomes 1050. Defense 0 still removes 10%.
            float decreaseRate = Mathf.Clamp(defensePower, 0.1f, 0.95f);
            float difAttackPower = attackPower * (1f - decreaseRate);

            float elementPower = creator.GetElementPower() * (affectData.ElementRate * 0.0001f);

            float elementResist = 0;
            elementResist = target.GetElementResist(creator.ElementType) * 0.0001f;

            // Element resistance uses the same clamp, so elemental damage is reduced by at least
            // 10% and at most 95%.
            float decreaseElementRate = Mathf.Clamp(elementResist, 0.1f, 0.95f);
            float difElementRate = elementPower * (1f - decreaseElementRate);

            tryGuard = 0; // 0:not guard, 1:high, 2:low 초기화
            if (this.affectData.Defensible == true)
            {
                tryGuard = target.TryGuard(GetAttackDir());

                if (tryGuard > 0)
                {
                    // Example: GuardAttackLevel 3 against a guard result of 1 gives level 2, so
                    // only 10% of the raw damage gets through. Level 0 or below blocks it fully.
                    this.guardLevel = affectData.GuardAttackLevel - tryGuard;
                    this.physicalDamage = (difAttackPower + difElementRate) * GetIntensity(this.guardLevel);
                }
            }
            
            //  가드에 실패하면 physical damage가 없을수 있다.
            if(tryGuard <= 0)
            {
                this.physicalDamage = difAttackPower + difElementRate;
            }

            // A critical hit adds 30%, so 1000 becomes 1300.
            if (Util.CheckProbability(creator.GetCriticalRate()) == true)
            {
                this.physicalDamage += this.physicalDamage * 0.3f;
                this.isCritical = true;
            }

            // Super combo adds 50% after the critical bonus, so 1300 becomes 1950.
            if (this.isSuperCombo == true)
            {
                this.physicalDamage += this.physicalDamage * 0.5f;
            }

            // Berserker power is a fraction added on top; 0.2 multiplies the damage by 1.2.
            this.physicalDamage += this.physicalDamage * creator.GetBerserkerPower();
                                      
            if (this.target.Status != null)
            {
                Abnormal abnormal = target.Status.GetAbnormal(AbnormalType.Weak);
                if (abnormal != null && abnormal.IsActivate == true)
                {
                    SDataAffect affect_data = abnormal.GetAffectData();
                    if (affect_data != null)
                    {
                        // WeakRate uses the same 0.0001 scale; 5000 adds 50% while the target's
                        // Weak abnormal is active.
                        this.physicalDamage += this.physicalDamage * (affect_data.WeakRate * 0.0001f);
                    }
                }
            }

            //  physical damage가 float임에도 소숫점은 버림.
            this.physicalDamage = Mathf.Floor(this.physicalDamage);

            //  가드에 성공하면 나머지 데미지가 없다.
            if (this.IsGuarded() == true)
            {
                return;
            }

            // Immunity above 1 is clamped so abnormal damage never turns negative. Example:
            // immunity 0.25, abnormal power 400 and AbnormalRate 5000 give 400 × 0.75 × 0.5 = 150.
            float abnormalImmuneRate = 1 - target.GetAbnormalImmune(creator.AbnormalType);
            abnormalImmuneRate = Mathf.Max(0, abnormalImmuneRate);


            float abnormalDamage = creator.GetAbnormalPower() * abnormalImmuneRate * (affectData.AbnormalRate * 0.0001f);

            // Any other abnormal type stores nothing.
            switch (creator.AbnormalType)
            {
                case AbnormalType.Stun:
                case AbnormalType.Explosion:
                case AbnormalType.Poison:
                case AbnormalType.Weak:
                    this.abnormalDamage[(int)creator.AbnormalType] = abnormalDamage;
                    break;
            }

            // Stability damage exists only when the data's Force is positive, and super combo
            // triples it. For example, force 10 plus 5 gives 15, which becomes 45.
            if (this.affectData.Force > 0)
            {
                this.stabilityDamage = this.creator.GetForce() + this.affectData.Force;
                if (this.isSuperCombo == true)
                {
                    this.stabilityDamage = this.stabilityDamage + (this.stabilityDamage * 2f);
                }
            }

            CalculateGroggy(this.physicalDamage);
        }

        protected void CalculateGroggy(float physical_damage)
        {
            // Direct actions deal no groggy damage; for all other actions groggy damage equals the
            // floored physical damage.
            if (this.actionType == ActionType.Direct)
            {
                return;
            }

            float groggy = physical_damage;
            this.groggyDamage = groggy;
        }

        /// <summary>
        /// Share of damage that passes a guard: level 0 or below gives 0, 1 gives 5%, 2 gives 10%,
        /// 3 to 9 give 20%, and 10 or above gives 50%.
        /// </summary>
        protected float GetIntensity(int level)
        {
            if (level <= 0)
            {
                return 0f;
            }
            else if (level == 1)
            {
                return 0.05f;
            }
            else if (level == 2)
            {
                return 0.1f;
            }
            else if (3 <= level && level <= 9)
            {
                return 0.2f;
            }
            return 0.5f;
        }

        public bool IsGuarded()
        {
            // TryGuard results 1 (high) and 2 (low) both count as guarded.
            return tryGuard > 0 ? true : false;
        }

        public int GetHitStep()
        {
            if (this.affectData != null)
            {
                return this.affectData.Hitanistep;
            }
            return 0;
        }

        public int GetRage()
        {
            if (this.affectData != null)
            {
                return this.affectData.Rage;
            }
            return 0;
        }

        protected override void Act()
        {
            this.CalculateDamage();
            this.target.ApplyDamage(this);
        }

        public float GetAbnormalDamage(AbnormalType type)
        {
            return abnormalDamage[(int)type];
        }

        public int GetGuardLevel()
        {
            return this.guardLevel;
        }

        public float GetPhysicalDamage()
        {
            return this.physicalDamage;
        }

        public bool IsCritical()
        {
            return this.isCritical;
        }

        public bool IsSuperCombo()
        {
            return this.isSuperCombo;
        }

        public bool IsEvaded()
        {
            return this.isEvaded;
        }

        public bool IsBigDamage()
        {
            bool isBigDamage = false;
            if (this.target != null && this.target.HP != null)
            {
                // Example: 600 damage against a maxHealth of 10000 gives 0.06, which is above
                // 0.05, so it counts as big damage.
                float rate = this.GetPhysicalDamage() / this.target.HP.maxHealth;

                if (rate > 0.05f)
                {
                    isBigDamage = true;
                }
            }

            return isBigDamage;
        }

        public float GetStabilityDamage()
        {
            return this.stabilityDamage;
        }

        public float GetGroggyDamage()
        {
            return this.groggyDamage;
        }

        public bool IsValid_Damage()
        {
            // NOTE: 오프라인 상황은 별개로 전부 로컬에서 처리한다.
            if (NetworkMgr.IsConnected() == false)
            {
                return true;
            }

            // The target's tag decides which peer applies the damage.
            string obj_tag = this.target.tag;
            switch (obj_tag)
            {
                case "Player":
                    {
                        // 내 캐릭터라면 로컬에서 처리
                        return true;
                    }
                case "NetPlayer":
                    {
                        // 다른 유저 캐릭터라면 주동자 쪽에서 처리하고 함께 싱크맞추기.
                        return false;
                    }
                case "Monster":
                    {
                        // 함께 공유하는 몬스터라면 주동기 쪽(시버 or Master User)에서 처리하고 함께 싱크맞추기.
                        if (NetworkMgr.IsMasterClient() == true)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
            }

            // Any other tag is not applied locally while connected.
            return false;
        }
    }
}
