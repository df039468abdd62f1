// Stand-in for Camera Shake's CameraShake: the enabled components the game asks to shake; no camera moves.
using System.Collections.Generic;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        private static readonly List<CameraShake> enabledShakes = new List<CameraShake>();

        public float distance;

        // Every enabled CameraShake.
        public static CameraShake[] GetComponents()
        {
            return enabledShakes.ToArray();
        }

        public void Shake()
        {
        }

        private void OnEnable()
        {
            enabledShakes.Add(this);
        }

        private void OnDisable()
        {
            enabledShakes.Remove(this);
        }
    }
}
