using System;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_BoxDrop : SystemData_Base
    {
        [SerializeField] public SDataBoxDrop[] data;
    }

    /// <summary>
    /// One entry of a drop box: the inclusive roll range within 1 to 9999 and the item it gives.
    /// A RewardIndex of -1 gives nothing.
    /// </summary>
    [Serializable]
    public class SDataBoxDrop
    {
        [SerializeField] public int BoxIndex;
        [SerializeField] public int ProbabilityStart;
        [SerializeField] public int ProbabilityEnd;
        [SerializeField] public int RewardIndex;
        [SerializeField] public int RewardAmount;

        /// <summary>
        /// The body is empty, so calling Clear resets no field.
        /// </summary>
        public void Clear()
        {
        }
    }
}
