// Stand-in for Final IK's GrounderIK: a component the game finds and switches on or off; no IK is solved here.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class GrounderIK : MonoBehaviour
    {
    }
}
