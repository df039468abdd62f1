// Stand-in for the GPU warm-up script (the game's copy with Init): keeps the camera it is given; there is no GPU to upload to here.
using UnityEngine;

namespace SA2
{
    public class AssetGPULoader : MonoBehaviour
    {
        public Camera cam;

        public void Init(Camera cam)
        {
            this.cam = cam;
        }
    }
}
