using System;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_ComboAttack : SystemData_Base
    {
        [SerializeField] public SDataComboAttack[] data;
    }

    /// <summary>
    /// One combo of a weapon type: the commands to press in order, at most eight.
    /// </summary>
    [Serializable]
    public class SDataComboAttack
    {
        [SerializeField] public ItemType WeaponType;
        [SerializeField] public Command[] Combo;

        /// <summary>
        /// The body is empty, so calling Clear resets no field.
        /// </summary>
        public void Clear()
        {
        }
    }
}
