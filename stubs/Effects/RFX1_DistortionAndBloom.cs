// Stand-in for the Realistic Effects pack's RFX1_DistortionAndBloom: a camera component that keeps whether bloom is on; nothing is drawn.
using UnityEngine;

public class RFX1_DistortionAndBloom : MonoBehaviour
{
    public bool UseBloom = true;
}
