/*
 * Unity component holding an inspector-assigned array of ScriptableObject assets.
 */
using UnityEngine;

namespace SA2
{
    [System.Serializable]
    public class SystemData : MonoBehaviour
    {
        [SerializeField]
        public ScriptableObject[] scripts;
    }
}
