// Stand-in for the GPU warm-up script (the game's copy with Init): there is no GPU to upload to here, so Init keeps nothing.
using UnityEngine;

namespace SA2
{
    public class AssetGPULoader : MonoBehaviour
    {
        public void Init(Camera cam)
        {
        }
    }
}
