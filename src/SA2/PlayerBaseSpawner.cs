using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Base of the spawners that build a player character: the item index of each equipped part
    /// and the combiner that dresses the body in them.
    /// </summary>
    public class PlayerBaseSpawner : Spawner
    {
        // Item indexes of the equipped parts, 0 for an empty slot. The inspector values are the
        // look used when no equipment list is given.
        [SerializeField] protected int weapon;
        [SerializeField] protected int head;
        [SerializeField] protected int upper;
        [SerializeField] protected int lower;
        [SerializeField] protected int gloves;
        [SerializeField] protected int boots;

        protected CombineCharacter character = new CombineCharacter();
    }
}
