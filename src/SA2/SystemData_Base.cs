using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Base of every design table asset. Each table adds its own serialized data array.
    /// </summary>
    [System.Serializable]
    public class SystemData_Base : ScriptableObject
    {
    }
}
