// Stand-in for Camera Shake's CameraShake: keeps the shake requests made on each enabled component; no camera moves.
using System.Collections.Generic;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        private static readonly List<CameraShake> enabledShakes = new List<CameraShake>();

        public float distance;
        public int shakeCount;

        // Every enabled CameraShake.
        public static CameraShake[] GetComponents()
        {
            return enabledShakes.ToArray();
        }

        public void Shake()
        {
            shakeCount++;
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
