/*
 * Heals the target through a detached orb effect, with the heal total and orb count taken from the
 * affect data. Act hands both values to the HPOrbs component, and Stop clears the base tick
 * counters before the base stop runs.
 */
using UnityEngine;

namespace SA2
{
    public class Affect_HPRecover : Affect
    {
        public Affect_HPRecover()
        {
        }

        public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            base.Init(creator, target, action_type, affect_data, attack_dir);
        }

        protected override void Act()
        {
            if (effect != null)
            {
                // Unparenting leaves the orbs at their world position, so they no longer move with
                // the object they were spawned under.
                effect.transform.parent = null;
                HPOrbs orbEffect = effect.GetComponent<HPOrbs>();
                if (orbEffect != null)
                {
                    // AttackRate is in hundredths of a percent. A rate of 2500 gives 0.25, so a
                    // target with 400 max health recovers 100 in total, spread over ceil(0.25 *
                    // 10) = 3 orbs.
                    float recoverRate = (float)affectData.AttackRate * 0.0001f;
                    float recoverAmount = target.HP.maxHealth * recoverRate;

                    int orbCount = Mathf.CeilToInt(recoverRate * 10);

                    orbEffect.Init(target, orbCount, recoverAmount);
                }
                else
                {
                    Debug.LogError("cant find hp orbs");
                }
            }
        }

        public override void Stop()
        {
            // The base class's dotCount, remainTime and hold_TimePerDot are set to -1, 0 and 0
            // first, so base.Stop runs with them already cleared.
            dotCount = -1;
            remainTime = 0;
            hold_TimePerDot = 0;
            base.Stop();
            
        }
    }
}
