using UnityEngine;

namespace SA2
{
    /// <summary>
    /// A comrade that fights on the player's side. It has no Mother: each time the level is reset
    /// it goes back to its post and appears again.
    /// </summary>
    public class CompanionSpawner : ComradeSpawner
    {
        public override void Init()
        {
            friendly = true;

            base.Init();
        }

        public override void Reset()
        {
            base.Reset();

            Spawn();
        }
    }
}
