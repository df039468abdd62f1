/*
 * Applies base orb pickup handling, then passes amount_per_orb to the target controller as HP.
 */
using UnityEngine;


namespace SA2
{
    public class HPOrbs : Orbs
    {
        public override void OnPickup(Orb orb)
        {
            base.OnPickup(orb);

            if (targetController != null)
            {
                targetController.OnHPOrbPickup(amount_per_orb);
            }
        }
    }
}
