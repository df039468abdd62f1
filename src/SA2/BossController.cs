using UnityEngine;

namespace SA2
{
    /// <summary>
    /// A monster driven by the monster table that HUD and pools treat as a boss: it gets the
    /// stability bar and name on its gauge, and its own special fatal attack animation.
    /// </summary>
    public class BossController : MonsterController
    {
        /// <summary>
        /// Which Special_Fatal_Attack state (1 to 6) a fatal on this boss plays; 0 for none.
        /// </summary>
        public int specialAniIndex = 0;
    }
}
