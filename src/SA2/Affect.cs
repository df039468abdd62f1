/*
 * Abstract timed effect that an action places on a MoveController. Init stores creator, target and
 * data, splits HoldTime into NumDot equal ticks, and attaches a pooled effect to the target or to
 * a named dummy child. Apply, called repeatedly, runs Act once per tick and returns true when the
 * ticks are used up or the target has died. Stop ends the countdown and releases the effect. The
 * getters expose data fields with fallbacks for missing data.
 */
using System;
using UnityEngine;

namespace SA2
{
    // Action에 부여되는 효과
    public abstract class Affect
    {
        protected MoveController creator; // 시전자
        protected MoveController target;

        protected SDataAffect affectData;

        /// <summary>
        /// Ticks still to run; set to -1 by Stop.
        /// </summary>
        protected int dotCount;
        /// <summary>
        /// Seconds between ticks, or 0 when the data has no hold time.
        /// </summary>
        protected float hold_TimePerDot;
        /// <summary>
        /// Countdown to the next tick; 0 means a tick is due on the next Apply.
        /// </summary>
        protected float remainTime;
        protected GameObject effect;

        protected ActionType actionType = ActionType.None;
        // 이펙트에 사용되는 방향 정보 (예:궤적)
        private Vector3 trailDir = Vector3.zero;

        // 실제 작용.
        protected abstract void Act();

        public MoveController Creator { get { return this.creator; } }

        //{ Data정보.
        public string Name
        {
            get
            {
                if (this.affectData != null)
                {
                    return affectData.Name;
                }
                return string.Empty;
            }    
        }

        /// <summary>
        /// More than one tick counts as damage over time; a NumDot of 0 or 1 does not.
        /// </summary>
        public bool IsDot
        {
            get
            {
                if (affectData.NumDot > 1)
                {
                    return true;
                }
                return false;
            }
        }

        public virtual void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 trail_dir)
        {
            this.creator = creator;
            this.target = target;
            this.affectData = affect_data;
            this.actionType = action_type;
            trailDir = trail_dir;

            // Example: HoldTime 1.5 with NumDot 3 gives 0.5 s per tick. With no hold time the
            // affect runs exactly once.
            if (this.affectData.HoldTime > 0)
            {
                dotCount = this.affectData.NumDot;
                hold_TimePerDot = this.affectData.HoldTime / dotCount;
            }
            else
            {
                dotCount = 1;
                hold_TimePerDot = 0f;
            }

            GameObject prefab = this.affectData.GetEffectPrefab();
            if (prefab != null)
            {
                // The effect anchors to the target's transform by default, or to a named dummy
                // when one is given and found. A missing dummy falls back to the target with an
                // error log.
                Transform dummy = this.target.CachedTransform;
                if (this.affectData.EffectDummyName != string.Empty && this.target.CharacterAnimation != null)
                {
                    GameObject dummyObject = this.target.CharacterAnimation.GetDummyObject(this.affectData.EffectDummyName);
                    if (dummyObject != null)
                    {
                        dummy = dummyObject.transform;
                    }
                    else
                    {
                        Debug.LogError(this.target.name + " cant find dummy " + this.affectData.EffectDummyName);
                    }
                }

                this.effect = Pools.Acquire(prefab, dummy.position, dummy.rotation);
                if (this.effect != null)
                {
                    Transform t = this.effect.transform;
                    // Parenting and zeroing the local pose makes the effect follow the anchor
                    // exactly.
                    t.parent = dummy;
                    t.localPosition = Vector3.zero;
                    t.localRotation = Quaternion.identity;
                    this.effect.SetActive(true);
                }
                else
                {
                    Debug.LogError("fail to create effect " + this.affectData.EffectName);
                }
            }
        }

        // 부여자동.
        // 반환값은 종료 여부를 알린다.
        public virtual bool Apply()
        {
            // Trace for NumDot 2 and HoldTime 1. The first call ticks (dotCount 1, remainTime 0.5)
            // and returns false. After 0.5 s of deltaTime it ticks again (dotCount 0). After
            // another 0.5 s the else branch returns true. With HoldTime 0, the single tick returns
            // true at once.
            if (remainTime <= 0f)
            {
                //  남에게 부여하는 경우 횟수 제한이 있다.
                if (dotCount > 0)
                {
                    dotCount--;
                    Act();
                    remainTime = hold_TimePerDot;
                    if (remainTime <= 0 && dotCount <= 0)
                    {
                        return true;
                    }

                    // A target that died from this tick ends the affect immediately.
                    if (this.target.IsAlive == false)
                    {
                        return true;
                    }
                }
                else
                {
                    // 수명 끝을 알림.
                    return true;
                }
            }
            else
            {
                // A tick fires on the call after the countdown drops to zero or below.
                remainTime -= Time.deltaTime;
            }
            return false;
        }

        // 부여중지.
        public virtual void Stop()
        {
            // dotCount -1 with remainTime 0 makes any later Apply return true on its first call.
            dotCount = -1;
            remainTime = 0f;
            hold_TimePerDot = 0f;

            if ( this.effect != null )
            {
                Pools.Release(this.effect);
                this.effect = null;
            }
        }

        public AffectType GetAffectType()
        {
            if (this.affectData != null)
            {
                return this.affectData.Type;
            }
            return AffectType.None;
        }

        public ActionType GetActionType()
        {
            return this.actionType;
        }

        public DestructionType GetDestructionType()
        {
            if (this.affectData != null)
            {
                return this.affectData.DestructionType;
            }
            return DestructionType.None;
        }

        public virtual Vector3 GetAttackDir()
        {
            // A self-targeted affect has no attack direction.
            if (this.creator != this.target)
            {
                return Util.GetFlatDirection(this.creator.CachedTransform.position, this.target.CachedTransform.position);
            }
            return Vector3.zero;
        }

        public bool IsFatal()
        {
            if(this.affectData != null)
            {
                return this.affectData.Fatal;
            }
            return false;
        }

        public Vector3 GetTrailDir()
        {
            return trailDir;
        }
    }
}
